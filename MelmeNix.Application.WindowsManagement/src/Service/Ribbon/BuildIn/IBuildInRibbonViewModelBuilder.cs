using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    /// <summary>
    /// Builds the ribbon's built-in tabs.
    /// </summary>
    public interface IBuildInRibbonViewModelBuilder
    {
        /// <summary>
        /// Returns a new ribbon view model holding the built-in tabs.
        /// </summary>
        RibbonControlViewModel Build();
    }
}
