namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Exceptions;
    using SensorStudio2.CmdLinePlugin.Helpers;
    using System;
    using Fdt.Dtm;
    using CommonServiceLocator;

    /// <summary>
    /// Last page. On Finish it opens the default GUIs of both added DTMs unless an error is
    /// pending.
    /// </summary>
    internal class FinalPageViewModel : PageViewModel
    {
        public FinalPageViewModel(WizardData wizardData, IWizardFrameViewModel wizardFrame)
            : base(typeof(FinalPage), wizardData, wizardFrame)
        {
            // Next stays disabled because this page ends the wizard.
            CanNext = false;
        }

        protected override string PageTitleResourceKey => "FinalPageTitle";

        public bool GoOnline
        {
            get => _goOnline;

            set
            {
                _goOnline = value;
                OnPropertyChanged(nameof(GoOnline));
            }
        }

        private bool _goOnline;

        public override void PageControlUnloaded()
        {
        }

        /// <summary>
        /// An error set by the previous page, such as no matching communication DTM, skips opening
        /// any GUI.
        /// </summary>
        public override void OnFinish()
        {
            // Open GUI of device DTM directly instead of GUI of communication DTM
            if (!HasError)
            {
                OpenDefaultGuis();
            }
        }

        /// <summary>
        /// Restores the normal title, which the device selection page replaces with an error title.
        /// </summary>
        protected override void ResetError()
        {
            base.ResetError();
            Title = LocalizationHelper.GetString(PageTitleResourceKey);
        }

        /// <summary>
        /// Requires CommunicationDtmId and DeviceDtmId to be set. The communication DTM is opened
        /// first and the device DTM last, and only the device DTM may go online.
        /// </summary>
        private void OpenDefaultGuis()
        {
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();

            // Select device DTM because with communication dtm it will not be possible to go online in case of multiple projects exist!
            var commDtmProjectNode = projectService.GetProjectNode(WizardData.CommunicationDtmId);
            var deviceDtmProjectNode = projectService.GetProjectNode(WizardData.DeviceDtmId);

            OpenDefaultGuidOfDtm(commDtmProjectNode, projectService, false);
            OpenDefaultGuidOfDtm(deviceDtmProjectNode, projectService, true);

            // After opening both DTMs, SensorStudio will assign the second one again to the ActiveNode, so the second one needs to be re-selected!
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // Queued with InvokeAsync so it runs after the calls above have returned.
                projectService.ActiveNode = deviceDtmProjectNode;
            });
        }

        /// <summary>
        /// Makes the node active, opens its DTM, goes online if asked, then runs the default
        /// function; the proxy is disposed afterwards. Failures go into Error rather than being
        /// thrown, so the second call still runs if the first fails.
        /// </summary>
        private void OpenDefaultGuidOfDtm(IProjectNode dtmNode, IProjectService projectService, bool needGoOnline)
        {
            // Bring the selected project to foreground by making it active in Sensor Studio
            projectService.ActiveNode = dtmNode;
            var listItem = dtmNode.ListItem;
            try
            {
                using (var dtmProxy = listItem.OpenDTM())
                {
                    // Going online needs both the caller's flag and the user's GoOnline choice.
                    if (needGoOnline && GoOnline)
                    {
                        dtmProxy.GoOnline(ConnectMode.Online);
                    }

                    dtmProxy.ExecuteDefaultFunction();
                }
            }
            catch (DTMOnlineRequestException ex)
            {
                // The online-request catch must stay before the general one so these failures get
                // their own message.
                HasError = true;
                Error = string.Format(LocalizationHelper.GetString("DTM_GoOnline_Failed_Message"), listItem.DTMID, ex.Message);
            }
            catch (Exception ex)
            {
                HasError = true;
                Error = string.Format(LocalizationHelper.GetString("Open_DTM_Failed_Message"), listItem.DTMID, ex.Message);
            }
        }
    }
}
