/*
 * Lists the device DTMs a user can pick in the wizard and decides which page follows. On first
 * load, Initialize queries the DTM catalogue, narrowed by the protocols of a communication DTM
 * already held in WizardData if there is one. It keeps FDT 1 Device-category entries that the
 * Ixmerix check accepts. Picking an item writes its type info provider to
 * WizardData.SelectedDeviceDtm and enables Next. OnNext then searches for FDT 1 gateway DTMs
 * sharing a protocol with that device and routes to configuration, to a communication DTM choice
 * page, or to the final page with an error.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;
    using SensorStudio2.CmdLinePlugin.Helpers;
    using CommonServiceLocator;

    internal class DeviceDtmSelectionPageViewModel : PageViewModel
    {
        /// <summary>
        /// Supplied by the constructor and used to turn catalogue entries into FDT 1 type info
        /// providers, both for the device list and for the gateway search.
        /// </summary>
        private readonly IFDTCONTAINERService _fdtCONTAINERService;

        public DeviceDtmSelectionPageViewModel(WizardData wizardData, IWizardFrameViewModel wizardFrame, IFDTCONTAINERService fdtCONTAINERService) 
            : base(typeof(DeviceDtmSelectionPage), wizardData, wizardFrame)
        {
            // Created once for the page's lifetime so bindings stay attached; Initialize clears
            // and refills it rather than replacing it.
            DeviceTypes = new ObservableCollection<DeviceTypeItemViewModel>();

            // Note: Since it is imported by the MEF container of wizard it will not be resolved with the ServiceLocator.
            _fdtCONTAINERService = fdtCONTAINERService;
        }

        /// <summary>
        /// Reached through the base PageControlLoaded, which skips it once a load has finished
        /// without an error.
        /// </summary>
        protected override void OnPageControlLoaded()
        {
            Initialize();
        }

        protected override string PageTitleResourceKey => "DeviceDtmSelectionPageTitle";

        public override void PageControlUnloaded()
        {
        }

        public ObservableCollection<DeviceTypeItemViewModel> DeviceTypes { get; }

        /// <summary>
        /// The choice is also stored in WizardData, where OnNext and later pages read it. CanNext
        /// follows the selection and is lowered when the selection is cleared to null.
        /// </summary>
        public DeviceTypeItemViewModel SelectedDeviceType
        {
            get => _selectedDeviceType;

            set
            {
                if (_selectedDeviceType != value)
                {
                    _selectedDeviceType = value;
                    // The null-conditional also clears WizardData.SelectedDeviceDtm when the
                    // selection is set to null.
                    WizardData.SelectedDeviceDtm = _selectedDeviceType?.TypeInfoProvider;

                    CanNext = _selectedDeviceType != null;

                    OnPropertyChanged(nameof(SelectedDeviceType));
                }
            }
        }

        private DeviceTypeItemViewModel _selectedDeviceType;

        private void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            // Clear existing items
            DeviceTypes.Clear();

            var dtmCatalogueService = ServiceLocator.Current.GetInstance<IDtmCatalogueService>();

            var possibleDeviceDtms = new List<IDeviceTypeInfoEntry>();
            // Without a communication DTM the catalogue query carries no protocol; with one, each
            // supported protocol is queried in turn and the results are appended without removing
            // duplicates.
            if (WizardData.SelectedCommDtm == null)
            {
                possibleDeviceDtms.AddRange(dtmCatalogueService.QueryForDeviceType(string.Empty, string.Empty));

                // An empty result sets the error and returns while HasError is true, so the base
                // never marks the page initialized, the viewer shows the error page, and the next
                // load tries again.
                if (!possibleDeviceDtms.Any())
                {
                    HasError = true;
                    Error = LocalizationHelper.GetString("No_Device_DTM_Found_Error_Message");
                    return;
                }
            }
            else
            {
                foreach (var protocol in WizardData.SelectedCommDtm.SupportedProtocols)
                {
                    // Each protocol is wrapped in a bus category so the catalogue returns device
                    // DTMs that require that protocol.
                    var category = new Fdt.BusCategory(protocol.ProtocolId, protocol.ProtocolName);
                    possibleDeviceDtms.AddRange(dtmCatalogueService.QueryForDeviceTypeRequiringProtocol(category));
                }

                if (!possibleDeviceDtms.Any())
                {
                    HasError = true;
                    Error = LocalizationHelper.GetString("No_Relevant_Device_DTM_Found_Error_Message");
                    return;
                }
            }

            foreach (var deviceTypeInfo in possibleDeviceDtms)
            {
                // An entry is kept only if all three hold: it yields an FDT 1 type info provider,
                // it is of the Device category, and it passes the Ixmerix check.
                var typeInfoProvider = _fdtCONTAINERService.RuntimeFactory.CreateTypeInfoProvider(deviceTypeInfo) as ITypeInfoProviderFdt1;
                if (typeInfoProvider != null && 
                    deviceTypeInfo.DTMType == Fdt.Dtm.DtmCategory.Device &&
                    IxmerixDtmIdentificater.IsIxmerixDtm(typeInfoProvider))
                {
                    DeviceTypes.Add(new DeviceTypeItemViewModel(typeInfoProvider));
                }
            }

            // Clears an error left by an earlier load that found no DTMs.
            HasError = false;
            Error = string.Empty;
        }

        /// <summary>
        /// Relies on SelectedDeviceDtm in WizardData, which the selection setter fills before Next
        /// is enabled. The branches only set NextPage, plus topology for a single gateway. The
        /// final base.OnNext call is what moves the frame to that page.
        /// </summary>
        public override void OnNext()
        {
            var possibleCommDtms = GetPossibleCommunicationDtms();
            // Example: one matching gateway is taken directly, both DTMs are added to the
            // topology, and the wizard goes straight to configuration. Two or more go through the
            // selection page, which is chained to the configuration page and given the candidates.
            if (possibleCommDtms.Count == 1)
            {
                WizardData.SelectedCommDtm = possibleCommDtms[0];

                var configDtmPage = WizardFrame.Pages.FirstOrDefault(p => p.GetType() == typeof(CommDtmConfigPageViewModel));
                SetNextPage(configDtmPage);
                // SelectedCommDtm is assigned first, so the WizardData passed to TopologyHelper
                // already carries it. The communication DTM is added before the device DTM.
                TopologyHelper.AddCommunicationDtm(WizardData);
                TopologyHelper.AddDeviceDtm(WizardData);
            }
            else if (possibleCommDtms.Count > 0)
            {
                var commDtmSelectionPage = WizardFrame.Pages.FirstOrDefault(p => p.GetType() == typeof(CommDtmSelectionPageViewModel)) as CommDtmSelectionPageViewModel;
                var configDtmPage = WizardFrame.Pages.FirstOrDefault(p => p.GetType() == typeof(CommDtmConfigPageViewModel));
                if (commDtmSelectionPage != null)
                {
                    SetNextPage(commDtmSelectionPage);
                    commDtmSelectionPage.SetNextPage(configDtmPage);
                    commDtmSelectionPage.SetPossibleDtms(possibleCommDtms);
                }
            }
            else
            {
                // With no matching gateway, the final page gets an error and an error title before
                // becoming the next page, so its OnFinish opens no GUIs.
                var finalPage = WizardFrame.Pages.FirstOrDefault(p => p.GetType() == typeof(FinalPageViewModel)) as FinalPageViewModel;
                if (finalPage != null)
                {
                    finalPage.HasError = true;
                    finalPage.Error = LocalizationHelper.GetString("No_Relevant_Comm_DTM_Found_Error_Message");
                    finalPage.Title = LocalizationHelper.GetString("FinalPageWithErrorTitle");

                    SetNextPage(finalPage);
                }
            }

            base.OnNext();
        }

        private List<ITypeInfoProviderFdt1> GetPossibleCommunicationDtms()
        {
            var commDtms = new List<ITypeInfoProviderFdt1>();
            var dtmCatalogueService = ServiceLocator.Current.GetInstance<IDtmCatalogueService>();
            // Requires a non-null SelectedDeviceDtm; its RequiredProtocols are compared by
            // ProtocolId only.
            var requiredProtocols = WizardData.SelectedDeviceDtm.RequiredProtocols;
            var availableCommDtms = dtmCatalogueService.QueryForDeviceType(string.Empty, string.Empty);
            foreach (var entry in availableCommDtms)
            {
                // A gateway qualifies when its FDT version has major number 1 and any of its
                // supported protocol IDs appears among the device's required ones. For example, a
                // device requiring one protocol ID matches a gateway that lists that ID among
                // several.
                if (entry.DTMType == Fdt.Dtm.DtmCategory.Gateway &&
                    new FDTVersion(entry.FdtVersion).Major == 1 &&
                    entry.SupportedProtocols.Any(sp => requiredProtocols.Any(rp => rp.ProtocolId == sp.ProtocolId)))
                {
                    var commDtmTypeInfoProvider = _fdtCONTAINERService.RuntimeFactory.CreateTypeInfoProvider(entry) as ITypeInfoProviderFdt1;
                    if (commDtmTypeInfoProvider != null)
                    {
                        commDtms.Add(commDtmTypeInfoProvider);
                    }
                }
            }

            return commDtms;
        }
    }
}
