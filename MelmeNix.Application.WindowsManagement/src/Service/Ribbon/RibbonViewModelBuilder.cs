/*
 * Builds the ribbon view model in two steps: the built-in builder creates it, then the customizer
 * applies every imported ribbon plugin to that same instance. MEF supplies all three dependencies
 * through the importing constructor.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn;
using MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon
{
    [Export(typeof (IRibbonViewModelBuilder))]
    public class RibbonViewModelBuilder : IRibbonViewModelBuilder
    {
        /// <summary>
        /// Filled by ImportMany with every exported IRibbonPlugin, so it is an empty sequence when
        /// the container has none.
        /// </summary>
        private readonly IEnumerable<IRibbonPlugin> _ribbonPlugins;
        private readonly IRibbonViewModelCustomizer _ribbonViewModelCustomizer;
        private readonly IBuildInRibbonViewModelBuilder _buildInRibbonViewModelBuilder;

        [ImportingConstructor]
        public RibbonViewModelBuilder([ImportMany] IEnumerable<IRibbonPlugin> ribbonPlugins,
            IBuildInRibbonViewModelBuilder buildInRibbonViewModelBuilder,
            IRibbonViewModelCustomizer ribbonViewModelCustomizer)
        {
            _ribbonPlugins = ribbonPlugins;
            _ribbonViewModelCustomizer = ribbonViewModelCustomizer;
            _buildInRibbonViewModelBuilder = buildInRibbonViewModelBuilder;
        }

        public RibbonControlViewModel CreateRibbonViewModel()
        {
            RibbonControlViewModel ribbonViewModel = _buildInRibbonViewModelBuilder.Build();
            // Update receives the built-in model and the same reference is returned afterwards, so
            // any plugin customization must change this object in place.
            _ribbonViewModelCustomizer.Update(ribbonViewModel, _ribbonPlugins);
            
            return ribbonViewModel;
        }
    }
}
