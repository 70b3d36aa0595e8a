using System.Collections.Generic;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.OEMInterfaces;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom
{
    /// <summary>
    /// Changes a ribbon view model as the ribbon plug-ins' configurations ask.
    /// </summary>
    public interface IRibbonViewModelCustomizer
    {
        /// <summary>
        /// Applies each plug-in's ribbon configuration and command bindings to the ribbon view model.
        /// </summary>
        void Update(RibbonControlViewModel ribbonControlViewModel, IEnumerable<IRibbonPlugin> ribbonPlugins);
    }
}
