/*
 * Lets a custom options view receive its view model as data context.
 */
namespace MelmeNix.Application.OEMInterfaces.CustomOptions
{
    public interface ICustomOptionsView
    {
        void SetDataContext(ICustomOptionsViewModel viewModel);
    }
}
