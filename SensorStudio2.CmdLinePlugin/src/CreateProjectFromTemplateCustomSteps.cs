using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces.Project;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using SensorStudio2.CmdLinePlugin.Helpers;
using SensorStudio2.Interfaces.ViewMode;
using CommonServiceLocator;
using SensorStudio2.CmdLinePlugin.Wizard;

namespace SensorStudio2.CmdLinePlugin
{
    /// <summary>
    /// Exported through MEF as the hook for projects created from a template; its two services come
    /// in through the importing constructor.
    /// </summary>
    [Export(typeof(ICreateProjectFromTemplateCustomSteps))]
    public class CreateProjectFromTemplateCustomSteps : ICreateProjectFromTemplateCustomSteps
    {
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IViewModeController _viewModeController;

        [ImportingConstructor]
        public CreateProjectFromTemplateCustomSteps(IDesktopFrameManager desktopFrameManager, IViewModeController viewModeController)
        {
            _desktopFrameManager = desktopFrameManager;
            _viewModeController = viewModeController;
        }

        #region Implementation of ICreateProjectFromTemplateCustomSteps

        /// <summary>
        /// This method will be called after project is created based on template else it will not be called.
        /// </summary>
        public void RunCustomStepsAfterCreatedFromTemplate()
        {
            // The root nodes are read before the wizard runs, so the wizard data describes the
            // template as it was created.
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            var rootNodes = projectService.RootNodes;

            // Restore cursor to normal state
            ServiceLocator.Current.GetInstance<ICursorStateService>()?.RestoreCursorState();

            ServiceLocator.Current.GetInstance<IFDTCONTAINERService>();
            // The main window stays hidden while the modal wizard runs. It is shown again only
            // after expert mode has been initialized.
            _desktopFrameManager.MainWindow.Window.Hide();

            var wizardData = CreateWizardData(rootNodes);
            var action = new InvokeStartupWizardAction();
            action.Execute(wizardData);

            //Start in Expert mode
            ServiceLocator.Current.GetInstance<IViewModeController>().Initialize(ViewModes.Expert);
            _desktopFrameManager.MainWindow.Window.Show();
        }

        #endregion

        /// <summary>
        /// Creates the wizard data.
        /// </summary>
        /// <param name="projectNodes">The project nodes.</param>
        /// <returns></returns>
        private static WizardData CreateWizardData(IProjectNode[] projectNodes)
        {
            // Maps the template layout to a wizard mode. No root node gives EmptyTemplate, and
            // more than one root gives the multiple comm DTM mode. A root with more than one child
            // gives the multiple device DTM mode. Only a single root with at most one child
            // carries its DTMs into the wizard, and only if both pass the Ixmerix check.
            WizardData wizardData = null;

            var rootList = projectNodes?.ToList();
            if (rootList == null || !rootList.Any())
            {
                wizardData = new WizardData(StartWizardModes.EmptyTemplate);
            }
            else if (rootList.Count > 1)
            {
                wizardData = new WizardData(StartWizardModes.InvalidTemplateWithMultipleCommDtm);
            }
            else
            {
                var commDtmNode = rootList[0];
                if (commDtmNode.Children.Length > 1)
                {
                    wizardData = new WizardData(StartWizardModes.InvalidTemplateWithMultipleDeviceDtm);
                }
                else
                {
                    // A root with no children leaves the device node null. The null-conditional
                    // reads below then yield null type info, so a template with only a
                    // communication DTM still passes.
                    var deviceDtmNode = commDtmNode.Children.FirstOrDefault();
                    var commDtmItem = commDtmNode?.ListItem;
                    var deviceDtmItem = deviceDtmNode?.ListItem;
                    var commDtmTypeInfo = commDtmItem?.DTMTypeInfo as ITypeInfoProviderFdt1;
                    var deviceDtmTypeInfo = deviceDtmItem?.DTMTypeInfo as ITypeInfoProviderFdt1;

                    // Missing type info counts as Ixmerix, so it never sends the template to the
                    // non-Ixmerix mode.
                    var isCommDtmTypeInfoIxmerix = commDtmTypeInfo == null || IxmerixDtmIdentificater.IsIxmerixDtm(commDtmTypeInfo);
                    var isDeviceDtmTypeInfoIxmerix = deviceDtmTypeInfo == null || IxmerixDtmIdentificater.IsIxmerixDtm(deviceDtmTypeInfo);

                    if (isCommDtmTypeInfoIxmerix && isDeviceDtmTypeInfoIxmerix)
                    {
                        wizardData = new WizardData(
                            commDtmItem?.DTMTypeInfo as ITypeInfoProviderFdt1, deviceDtmItem?.DTMTypeInfo as ITypeInfoProviderFdt1)
                        {
                            CommunicationDtmId = commDtmItem?.DTMID,
                            DeviceDtmId = deviceDtmItem?.DTMID
                        };
                    }
                    else
                    {
                        wizardData = new WizardData(StartWizardModes.InvalidTemplateWithNonIxmerixDtm);
                    }
                }
            }

            return wizardData;
        }
    }
}
