/*
 * Exposes the currently active view model as a property-change source.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System.ComponentModel;

    public interface IActiveViewModelManager
    {
        INotifyPropertyChanged ActiveViewModel { get; }
    }
}
