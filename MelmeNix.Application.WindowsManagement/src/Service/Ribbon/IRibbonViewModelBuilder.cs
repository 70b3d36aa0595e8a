using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon
{
    /// <summary>
    /// Creates the view model of the shell's ribbon.
    /// </summary>
    public interface IRibbonViewModelBuilder
    {
        /// <summary>
        /// Builds the ribbon with its built-in tabs and the changes of the ribbon plug-ins.
        /// </summary>
        RibbonControlViewModel CreateRibbonViewModel();
    }
}
