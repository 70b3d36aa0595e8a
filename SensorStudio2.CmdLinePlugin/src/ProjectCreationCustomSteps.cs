/*
 * One MEF part exported under four project custom-step contracts. Its callback for each of new,
 * imported, opened project and opened template does the same thing: it switches the view to Expert
 * mode through the injected view-mode controller.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces.ExternalUiHost;
using MelmeNix.Application.OEMInterfaces.Project;
using MelmeNix.Application.OEMInterfaces.Services.ExternalUiHost;
using MelmeNix.Application.Services;
using SensorStudio2.Interfaces.ViewMode;
using CommonServiceLocator;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Xml;
using Fdt.Dtm.Functions;
using SensorStudio2.CmdLinePlugin.Helpers;

namespace SensorStudio2.CmdLinePlugin
{
    [Export(typeof(IOpenProjectCustomSteps))]
    [Export(typeof(INewProjectCustomSteps))]
    [Export(typeof(IImportProjectCustomSteps))]
    [Export(typeof(IOpenProjectTemplateCustomSteps))]
    public class ProjectCreationCustomSteps : IImportProjectCustomSteps, INewProjectCustomSteps, IOpenProjectCustomSteps, IOpenProjectTemplateCustomSteps
    {
        private readonly IViewModeController _viewModeController;

        [ImportingConstructor]
        public ProjectCreationCustomSteps(IViewModeController viewModeController)
        {
            _viewModeController = viewModeController;
        }

        #region Implementation of INewProjectCustomSteps

        /// <summary>
        /// This method will be called after project has been created.
        /// </summary>
        public void RunCustomStepsAfterCreated()
        {
            SwitchToExpertMode();
        }

        #endregion

        #region Implementation of IImportProjectCustomSteps

        /// <summary>
        /// This method will be called after project has been imported .
        /// </summary>
        public void RunCustomStepsAfterImported()
        {
            SwitchToExpertMode();
        }

        #endregion

        #region Implementation of IOpenProjectCustomSteps

        /// <summary>
        /// This method will be called after project has been opened.
        /// </summary>
        public void RunCustomStepsAfterOpened()
        {
            SwitchToExpertMode();
        }

        #endregion

        #region Implementation of IOpenProjectTemplateCustomSteps

        public void RunCustomStepsAfterTemplateOpened()
        {
            SwitchToExpertMode();
        }

        #endregion

        /// <summary>
        /// Shared by all four callbacks. It does nothing when no controller was supplied.
        /// </summary>
        private void SwitchToExpertMode()
        {
            if (_viewModeController != null)
            {
                _viewModeController.SwitchToExpertMode();
            }
        }
    }
}
