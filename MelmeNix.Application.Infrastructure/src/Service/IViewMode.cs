using System.ComponentModel;
using SensorStudio2.Interfaces.ViewMode;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// The application's current view mode, observable by bindings.
    /// </summary>
    public interface IViewMode : INotifyPropertyChanged
    {
        ViewModes Mode { get; set; }
    }
}
