using System.Collections.Generic;
using System.Collections.ObjectModel;
using SensorStudio2.CmdLinePlugin.Helpers;
using MelmeNix.Runtime;

namespace SensorStudio2.CmdLinePlugin.Wizard
{
    /// <summary>
    /// View model of the communication DTM selection page.
    /// </summary>
    internal class CommDtmSelectionPageViewModel : PageViewModel
    {
        private DeviceTypeItemViewModel _selectedDeviceType;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommDtmSelectionPageViewModel" /> class.
        /// </summary>
        public CommDtmSelectionPageViewModel(WizardData wizardData, IWizardFrameViewModel wizardFrame)
            : base(typeof(CommDtmSelectionPage), wizardData, wizardFrame)
        {
            // Starts empty until SetPossibleDtms fills it. In this class, CanNext is set to true
            // only by the SelectedDeviceType setter.
            DeviceTypes = new ObservableCollection<DeviceTypeItemViewModel>();
        }

        /// <summary>
        /// This method will be called once the Page control is loaded, this is where Page related operations should be performed.
        /// </summary>
        protected override void OnPageControlLoaded()
        {
        }

        /// <summary>
        /// Resource key of Page title in resource file 
        /// </summary>
        protected override string PageTitleResourceKey
        {
            get { return "CommDtmSelectionPageTitle"; }
        }

        /// <summary>
        /// This method will be called once the Page has been Closed, this is where Page related cleanup operations can be performed.
        /// </summary>
        public override void PageControlUnloaded()
        {
        }
        
        /// <summary>
        /// Gets the device types.
        /// </summary>
        public ObservableCollection<DeviceTypeItemViewModel> DeviceTypes { get; }

        /// <summary>
        /// Gets or sets the type of the selected device.
        /// </summary>
        /// <value>The type of the selected device.</value>
        public DeviceTypeItemViewModel SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                // Clearing the selection keeps the comm DTM already stored in WizardData and
                // leaves CanNext unchanged.
                if (_selectedDeviceType != value)
                {
                    _selectedDeviceType = value;
                    if (_selectedDeviceType != null)
                    {
                        WizardData.SelectedCommDtm = _selectedDeviceType.TypeInfoProvider;
                        CanNext = true;
                    }
                    OnPropertyChanged(nameof(SelectedDeviceType));
                }
            }
        }

        /// <summary>
        /// Gets all the possible DTMs to be listed.
        /// </summary>
        internal void SetPossibleDtms(List<ITypeInfoProviderFdt1> possibleCommunicationDtms)
        {
            // Replaces the whole list. Null entries are skipped, and an empty input leaves the
            // grid empty.
            DeviceTypes.Clear();

            foreach (var communicationDtm in possibleCommunicationDtms)
            {
                if (communicationDtm != null)
                {
                    DeviceTypes.Add(new DeviceTypeItemViewModel(communicationDtm));
                }
            }
        }
        
        /// <summary>
        /// Called when the Next button is clicked this methods performs specific actions before navigating to target page.
        /// </summary>
        public override void OnNext()
        {
            // Without a selection, the topology is left unchanged and navigation still goes on.
            // Otherwise the communication DTM is added before the device DTM, and both before base
            // navigation.
            if (SelectedDeviceType != null)
            {
                TopologyHelper.AddCommunicationDtm(WizardData);
                TopologyHelper.AddDeviceDtm(WizardData);
            }

            base.OnNext();
        }
    }
}
