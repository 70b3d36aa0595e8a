/*
 * Runs a dialog in which the user picks a device type from a catalogue for a scanned tree node and
 * compares, row by row, the node's hardware identification with the chosen type's identification
 * attributes. Initialize receives the node and an AssignedDeviceInfo, then fills the catalogue
 * list either from the node's scan results or from the whole DTM catalogue, depending on the
 * checkbox, and sorts it by device name. Selecting a catalogue entry writes the choice straight
 * into that AssignedDeviceInfo and rebuilds the assignment rows: seven fixed rows, addressed by
 * index 0 to 6, followed by any device-specific ident rows. Double-clicking a row backed by a
 * regular expression opens a second dialog, and OK sets DialogResult to true before closing.
 * Initialize must run before any command, because every handler reads the node and assignment
 * fields it sets.
 */
#region Using declarations

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Extensions;
using Cinch;
using Fdt.Dtm;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

#endregion

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("ChangeAssignmentDialog", typeof (IDialogViewModel))]
    [DialogViewModel(DialogType = typeof (ChangeAssignmentDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ChangeAssignmentDialogViewModel : DialogViewModelBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Stores the services, reads the runtime configuration XML once to fix the Hart
        /// interoperability setting, wires each command to a private handler and seeds the seven
        /// label rows. XmlDocument.LoadXml throws if the configuration string is not well-formed
        /// XML, so construction fails in that case.
        /// </summary>
        [ImportingConstructor]
        public ChangeAssignmentDialogViewModel(IDialogService dialogService,
            IDtmCatalogueService dtmCatalogueService,
            IOnlineHelpManager onlineHelpManager,
            IBaseAppServiceRegister baseAppServiceRegister)
            : base(dialogService)
        {
            _dialogService = dialogService;
            _onlineHelpManager = onlineHelpManager;
            _dtmCatalogueService = dtmCatalogueService;

            string runtimeConfig = baseAppServiceRegister.GetRuntimeConfiguration(false);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(runtimeConfig);

            // The setting is a nullable bool, and InitialiseWithWholeCatalog tests it with ==
            // true, so only an explicit true enables the combined Hart path; null and false both
            // take the ordinary protocol filter.
            _hartBasicAndFskInteroperabilityEnabled = HartBasicAndFskInteroperabilityResolver.GetInteroperabilityEnabledSettingFromXmlDocument(doc);
            OkCommand = new SimpleCommand<object, object>(HandleEventControlClickButtonOk);
            CloseCommand = new SimpleCommand<object, object>(HandleEventControlClickButtonCancel);
            CheckDeviceCommand = new SimpleCommand<object, object>(ShowAllDevicesCheckedChanged);
            DeviceCatalogSelectedCommand = new SimpleCommand<object, object>(HandleEventListViewSelectedIndexChanged);
            DeviceAssignmentDoubleClickCommand = new SimpleCommand<object, object>(HandleEventListViewDoubleClickListViewDeviceAssignment);
            SortByColumnNameCommand = new SimpleCommand<object, object>(HandleEventListViewColumnClick);

            #region Initialize row elements

            // The rows created here are later addressed by fixed indices 0 to 6 when the hardware
            // and device-type columns are filled, so their count and order must stay in step with
            // those methods.
            AddListViewDescription();

            #endregion
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each command is bound by the view, and the object parameter it passes reaches the
        /// handler; only the column-sort handler actually uses it.
        /// </summary>
        public ICommand OkCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand CheckDeviceCommand { get; set; }
        public ICommand DeviceCatalogSelectedCommand { get; set; }
        public ICommand DeviceAssignmentDoubleClickCommand { get; set; }
        public ICommand SortByColumnNameCommand { get; set; }

        /// <summary>
        /// Created lazily and never replaced afterwards; every rebuild uses Clear and Add on this
        /// same instance, so a view bound to it keeps observing one collection.
        /// </summary>
        public ObservableCollection<DeviceAssignmentItem> DeviceAssignmentItems
        {
            get
            {
                if (_deviceAssignmentItems == null)
                {
                    _deviceAssignmentItems = new ObservableCollection<DeviceAssignmentItem>();
                }

                return _deviceAssignmentItems;
            }
        }

        /// <summary>
        /// Same lazy single instance as the assignment rows; sorting and refilling also clear and
        /// re-add into it rather than assigning a new collection.
        /// </summary>
        public ObservableCollection<DeviceCatalogItem> DeviceCatalogItems
        {
            get
            {
                if (_deviceCatalogItems == null)
                {
                    _deviceCatalogItems = new ObservableCollection<DeviceCatalogItem>();
                }

                return _deviceCatalogItems;
            }
        }


        /// <summary>
        /// Never assigned in this class; the double-click handler reads it and does nothing while
        /// it is null.
        /// </summary>
        public DeviceAssignmentItem ActiveDeviceAssignmentItem
        {
            get;
            set;
        }

        /// <summary>
        /// Read by the selection handler, which casts its Tag to IDeviceTypeInfoEntry, the object
        /// CreateListViewItem stores there.
        /// </summary>
        public DeviceCatalogItem ActiveDeviceCatalogItem
        {
            get;
            set;
        }

        public bool IsHelpVisible
        {
            get
            {
                return _onlineHelpManager.IsHelpAvailable;
            }
        }

        public string CheckBoxText
        {
            get
            {
                return ResourceKeys.ScanResourceManager.GetString("checkBoxShowAllDevices_Text");
            }
        }

        public string CheckBoxWarning
        {
            get
            {
                return ResourceKeys.ScanResourceManager.GetString("checkBoxShowAllDevices_Warning");
            }
        }

        public string SupportLevel
        {
            get
            {
                return ResourceKeys.ScanResourceManager.GetString("SupportLevel");
            }
        }

        /// <summary>
        /// Only the four width properties and SupportLevelEnabled are announced through
        /// NotifyPropertyChanged, in AdjustDeviceCatalogColumnWidth; the other auto-properties here
        /// raise no change event when assigned.
        /// </summary>
        public int SupportLevelWidth { get; set; }
        public int DeviceNameWidth { get; set; }
        public int DeviceVendorWidth { get; set; }
        public int VersionWidth { get; set; }
        public string DeviceNameCaption { get; set; }
        public string DeviceVendorCaption { get; set; }
        public string VersionCaption { get; set; }
        public string HardwareCaption { get; set; }
        public string DeviceTypeCaption { get; set; }
        public string HelpText { get; set; }
        public Visibility UnsupportedInterfaceLabelVisible { get; set; }
        public Visibility OkIsVisible { get; set; }
        public bool SupportLevelEnabled { get; set; }
        /// <summary>
        /// Read by PopulateDataForDeviceCatalog to choose the list source: true queries the
        /// catalogue, false (the default) lists scan results only.
        /// </summary>
        public Boolean AllDevicesIsChecked { get; set; }

        #endregion

        #region Public Overrides

        /// <summary>
        /// Expects at least two parameters, the tree node first and the AssignedDeviceInfo second;
        /// both are cast with as, so a wrong type leaves the field null instead of throwing. The
        /// AssignedDeviceInfo is a reference type that is modified in place on each selection, so
        /// the caller sees the chosen type through its own reference.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            _info = parameters[0] as TreeNodeInfoBase;
            _assignedDevice = parameters[1] as AssignedDeviceInfo;

            // The label bound to UnsupportedInterfaceLabelVisible is shown exactly when the same
            // skip decision that drops FDT 2.x and 3.x types while filling the catalogue is true.
            var skipFdt2And3Devices = GetWhetherToSkipFdt2AndFdt3DeviceTypes();
            UnsupportedInterfaceLabelVisible = skipFdt2And3Devices ? Visibility.Visible : Visibility.Hidden;
            HelpText = HelpTopic.ChangeAssignmentDialog.ToString();
            DeviceNameCaption = ResourceKeys.ScanResourceManager.GetString("ChangeAssignmentDeviceCaption");
            DeviceVendorCaption = ResourceKeys.ScanResourceManager.GetString("ChangeAssignmentVendorCaption");
            VersionCaption = ResourceKeys.ScanResourceManager.GetString("ChangeAssignmentVersionCaption");
            HardwareCaption = ResourceKeys.ScanResourceManager.GetString(ResourceKeys.HardwareInfo);
            DeviceTypeCaption = ResourceKeys.ScanResourceManager.GetString(ResourceKeys.AssignedDeviceType);
            Title = ResourceKeys.ScanResourceManager.GetString(ResourceKeys.ChangeDeviceTypeDailogCaption);

            // Has to come after _info is assigned, since both fill paths read the node's protocol
            // and identifications.
            PopulateDataForDeviceCatalog();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates a list view item used in filling up the DeviceCatalog of this changeassignment dialog.
        /// This list, whenever a different device is assigned to one of the nodes, will be filled once 
        /// from init and therefore should not depend on results from the scanning procedure.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static DeviceCatalogItem CreateListViewItem(IDeviceTypeInfoEntry info)
        {
            // Set DeviceType Info as tag
            var item = new DeviceCatalogItem
            {
                Tag = info,
                DeviceName = info.Name,
                DeviceVendor = info.Vendor.Name,
                Version = info.Version
            };


            // Only the first identification's support level is displayed; a type with no
            // identifications leaves SupportLevel at the item's default.
            if (info.DeviceIdentifications.Length > 0)
            {
                item.SupportLevel = info.DeviceIdentifications[0].SupportLevel.Value;
            }

            return item;

        }

        /// <summary>
        /// Intitializes the DeviceCatalog with the whole catalog, showing all possible 
        /// devices with the needed busprotocol
        /// </summary>
        private void InitialiseWithWholeCatalog()
        {
            // The node's protocol id is turned into a Guid so it can be compared with catalogue
            // protocol ids; input that Guid cannot accept makes this line throw.
            var busProtocol = new Guid(_info.GetProtocolId());

            // Add items
            if (_hartBasicAndFskInteroperabilityEnabled == true && HartOperations.IsHartBasicOrFsk(busProtocol)
                 && _dtmCatalogueService != null)
            {
                // Special treatment for the different Hart protocols.
                // Hart Basic can have "Hart Basic" devices but also "Hart Fsk" devices. 
                // The same goes the other way around with adding figures for Hart FSK.

                using (var cat = _dtmCatalogueService.Catalogue)
                {

                    DeviceCatalogItems.Clear();
                    AdjustDeviceCatalogColumnWidth(false);
                    // The query is made with two empty strings, and the result is then filtered
                    // locally by required protocol.
                    IDeviceTypeInfoEntry[] dt = cat.DeviceTypeQuery(string.Empty, string.Empty);

                    var addedDeviceTypes = new List<IDeviceTypeInfoEntry>();
                    // Hart Basic types are added first and remembered, then Hart FSK types are
                    // taken only from what is left. For example, a type whose required protocols
                    // include both Basic and FSK is added in the first pass and excluded from the
                    // second, so it appears once in the list.
                    AddAllDevicesWithNeededProtocol(dt, HartOperations.HartBasic, addedDeviceTypes);

                    // Both arrays come from the same query result, so Contains finds the very
                    // instances recorded by the first pass.
                    IDeviceTypeInfoEntry[] remainingDeviceTypes = dt.Where(deviceType => !addedDeviceTypes.Contains(deviceType)).ToArray();
                    AddAllDevicesWithNeededProtocol(remainingDeviceTypes, HartOperations.HartFsk);
                }

                // The Ident filter runs here because the return below skips the filter at the end
                // of the method, so it is applied exactly once on this path.
                FilterOutItemsWithIdentSupportLevel();

                return;
            }

            // When the node carries scan identifications, devices come from the first
            // identification's device type: its required protocol entry matching the bus protocol
            // supplies the device list, with no catalogue query.
            if (_info.DeviceIdentifications != null)
            {
                // initialized with results (sub scan)
                var skipFdt2And3Devices = GetWhetherToSkipFdt2AndFdt3DeviceTypes();
                DeviceCatalogItems.Clear();
                AdjustDeviceCatalogColumnWidth(false);
                IProtocolEntry[] requiredProtocols = _info.DeviceIdentifications[0].DeviceTypes.RequiredProtocols;


                // Linear search for the matching protocol entry. Example: required protocols [P1,
                // P2, P3] with bus protocol P2 stops with counter 1; with no match, counter ends
                // at 3, equal to the length, and the empty array below is used.
                int counter = 0;
                foreach (IProtocolEntry protocolEntry in requiredProtocols)
                {
                    if (protocolEntry.ProtocolId.Equals(busProtocol))
                    {
                        break;
                    }

                    counter++;
                }

                // With no matching required protocol, an empty array is used, so the list stays empty
                // rather than indexing into nothing.
                IDeviceTypeInfoEntry[] deviceTypeInfoEntries = counter >= requiredProtocols.Length ?
                    new IDeviceTypeInfoEntry[] { } :
                    requiredProtocols[counter].DevicesRequiringProtocol;

                foreach (IDeviceTypeInfoEntry info in deviceTypeInfoEntries)
                {
                    // Same FDT version filter as in AddAllDevicesWithNeededProtocol: FDT 2.x and
                    // 3.x entries are dropped only when the skip decision is true.
                    var fdtVersion = new FDTVersion(info.FdtVersion);
                    if (skipFdt2And3Devices && (fdtVersion.IsFdt2X || fdtVersion.IsFdt3X))
                    {
                        continue;
                    }

                    DeviceCatalogItem item = CreateListViewItem(info);
                    DeviceCatalogItems.Add(item);
                }
            }
            else if (_dtmCatalogueService != null)
            {
                // initialized with whole catalog
                using (IDTMCatalog cat = _dtmCatalogueService.Catalogue)
                {

                    // Whole-catalogue path: every queried type that requires the node's bus
                    // protocol is listed. The using block disposes the catalogue once the query is
                    // done.
                    DeviceCatalogItems.Clear();
                    AdjustDeviceCatalogColumnWidth(false);

                    IDeviceTypeInfoEntry[] dt = cat.DeviceTypeQuery(string.Empty, string.Empty);
                    AddAllDevicesWithNeededProtocol(dt, busProtocol);
                }
            }
            else
            {
                // Without a catalogue service, the method returns before any Clear, so the list
                // keeps its previous items and no Ident filtering happens.
                return;
            }

            // Applies to both the scan-result and the whole-catalogue branch above.
            FilterOutItemsWithIdentSupportLevel();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", MessageId = "System.String.Equals(System.String,System.String,System.StringComparison)", Justification = "The string value of supportLevel is exposed in FCC in InvariantCulture mode")]
        private void FilterOutItemsWithIdentSupportLevel()
        {
            // Compares the item's support level text, ignoring case, with the enum member's
            // invariant name, so "Ident" and "IDENT" are both removed; items whose SupportLevel
            // was never set do not match that name and stay.
            DeviceCatalogItems.RemoveAll(x => (
                string.Equals(x.SupportLevel,
                    DeviceSupportLevel.Ident.ToString(CultureInfo.InvariantCulture),
                    StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Adds each device type at most once: the inner loop breaks after the first required
        /// protocol equal to busProtocol. A type dropped by the FDT filter moves on to its
        /// remaining protocols, which only add it if busProtocol is listed twice. When
        /// addedDeviceTypes is given, it receives exactly the types that were added, so dropped
        /// types are not recorded.
        /// </summary>
        private void AddAllDevicesWithNeededProtocol(IDeviceTypeInfoEntry[] deviceTypes, Guid busProtocol, IList<IDeviceTypeInfoEntry> addedDeviceTypes = null)
        {
            // The skip decision is computed once per call and reused for every device type.
            var skipFdt2And3Devices = GetWhetherToSkipFdt2AndFdt3DeviceTypes();

            foreach (var deviceType in deviceTypes)
            {
                foreach (var protocol in deviceType.RequiredProtocols)
                {
                    if (!protocol.ProtocolId.Equals(busProtocol))
                    {
                        continue;
                    }

                    var fdtVersion = new FDTVersion(deviceType.FdtVersion);
                    if (skipFdt2And3Devices && (fdtVersion.IsFdt2X || fdtVersion.IsFdt3X))
                    {
                        continue;
                    }

                    DeviceCatalogItem item = CreateListViewItem(deviceType);
                    DeviceCatalogItems.Add(item);

                    if (addedDeviceTypes != null)
                    {
                        addedDeviceTypes.Add(deviceType);
                    }

                    // Stops after the first matching protocol, so a type listing the bus protocol
                    // twice is still added only once.
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes the device catalog with all possible results.
        /// This includes FDT2.x and FDT3.x device types
        /// </summary>
        private void InitializeWithResultsOnly()
        {
            // Results-only mode lists one row per scan identification, with no protocol, FDT or
            // Ident filtering, and enables the support-level column. If the node has no
            // identifications, the list simply stays empty.
            DeviceCatalogItems.Clear();
            AdjustDeviceCatalogColumnWidth(true);

            if (_info.DeviceIdentifications != null)
            {
                foreach (IDeviceIdentificationEntry deviceIdentification in _info.DeviceIdentifications)
                {
                    DeviceCatalogItem item = CreateListViewItem(deviceIdentification.DeviceTypes);
                    DeviceCatalogItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles the column width to form the header above the device catalog and column dependencies
        /// </summary>
        /// <param name="mode">shows if the device catalog is used to select another device pr to filter for the ident device.</param>
        private void AdjustDeviceCatalogColumnWidth(Boolean mode)
        {
            // Two fixed layouts. Results mode shows support level at 128 with the other columns at
            // 215, 215 and 190; catalogue mode hides support level with width 0 and gives 244, 243
            // and 243 to the rest.
            if (mode) // Initialized with results mode
            {
                SupportLevelWidth = 128;
                DeviceNameWidth = 215;
                DeviceVendorWidth = 215;
                VersionWidth = 190;
                SupportLevelEnabled = true;
            }
            else // Initialized with whole DTM catalog
            {
                SupportLevelWidth = 0;
                DeviceNameWidth = 244;
                DeviceVendorWidth = 243;
                VersionWidth = 243;
                SupportLevelEnabled = false;
            }
            // Needed because these are plain auto-properties; without these events the bound
            // column widths and the enabled state would not follow a toggle of the checkbox.
            NotifyPropertyChanged(_supportLevelWidthArgs);
            NotifyPropertyChanged(_deviceNameWidthArgs);
            NotifyPropertyChanged(_deviceVendorWidthArgs);
            NotifyPropertyChanged(_versionWidthArgs);
            NotifyPropertyChanged(_supportLevelEnabledArgs);
        }

        /// <summary>
        /// sets the first columm of the listview
        /// </summary>
        private void AddListViewDescription()
        {
            // Label rows start with this brush; later steps recolour rows that are backed by a
            // regular expression or marked not applicable.
            var identDeviceTypeLeft = new SolidColorBrush(Color.FromRgb(0, 0, 0));

            // Clearing and re-adding resets the Hardware, DeviceType, Tag and colour left by the
            // previous selection and drops its custom ident rows. The order Manufacturer, Type,
            // bus protocol version, identification profile, software revision, hardware revision,
            // serial number fixes the meaning of indices 0 to 6.
            DeviceAssignmentItems.Clear();
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("Manufacturer"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("Type"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("BusProtocolVersion"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("ProtocolIdentificationProfile"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("SoftwareRevision"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("HardwareRevision"), NoApplicationGray = identDeviceTypeLeft });
            DeviceAssignmentItems.Add(new DeviceAssignmentItem { DeviceCatalog = ResourceKeys.ScanResourceManager.GetString("SerialNumber"), NoApplicationGray = identDeviceTypeLeft });
        }

        /// <summary>
        ///  Sets the checkbox interactive, if no results should be displayed
        /// </summary>
        /// <param name="obj"></param>
        private void ShowAllDevicesCheckedChanged(object obj)
        {
            // The command parameter is ignored; the new checkbox state is read from
            // AllDevicesIsChecked inside the rebuild.
            PopulateDataForDeviceCatalog();
        }

        /// <summary>
        /// Rebuilds from the selected source, then sorts ascending by DeviceName. Because
        /// forceAscending is true, _sortDescription is left untouched by this sort.
        /// </summary>
        private void PopulateDataForDeviceCatalog()
        {
            // Checkbox to show the whole devicecatalog or only devices with results.
            if (AllDevicesIsChecked)
            {
                InitialiseWithWholeCatalog();
            }
            else
            {
                InitializeWithResultsOnly();
            }

            // Sorting
            SortDeviceCatalogItems("DeviceName", true);
        }

        /// <summary>
        /// sorts the DeviceCatalog
        /// </summary>
        /// <param name="obj"></param>
        private void HandleEventListViewColumnClick(object obj)
        {
            // The command parameter is the column's property name handed to the comparer; a null
            // parameter would throw on ToString.
            SortDeviceCatalogItems(obj, false);
        }

        /// <summary>
        /// A column click toggles direction through _sortDescription, which starts with a null name
        /// and Ascending. Example: the first click on "Version" records Version ascending and keeps
        /// the ascending order; a second click finds Version ascending, reverses the list and
        /// records Descending; a third click records ascending again.
        /// </summary>
        private void SortDeviceCatalogItems(object obj, bool forceAscending)
        {
            // Sorts a copy and then refills the bound collection, because ObservableCollection has
            // no in-place sort.
            List<DeviceCatalogItem> list = DeviceCatalogItems.ToList();
            list.Sort(new ChangeAssignmentColumnStringComparer(obj.ToString()));

            // reverses output when the column is clicked twice
            if (!forceAscending)
            {
                if (String.CompareOrdinal(_sortDescription.PropertyName, obj.ToString()) == 0 &&
                    _sortDescription.Direction == ListSortDirection.Ascending)
                {
                    list.Reverse();
                    _sortDescription.Direction = ListSortDirection.Descending;
                }
                else
                {
                    _sortDescription = new SortDescription(obj.ToString(), ListSortDirection.Ascending);
                }
            }

            // Clearing and re-adding makes the view see the new order through the collection's
            // change notifications.
            DeviceCatalogItems.Clear();
            list.ForEach(item => DeviceCatalogItems.Add(item));
        }


        /// <summary>
        /// Chooses which identification of a device type applies to the node. Zero identifications
        /// give null; exactly one is returned without checking its protocol; with several, the
        /// first whose ProtocolID equals the node's protocol wins, and null is returned if none
        /// match.
        /// </summary>
        private IDeviceIdentificationEntry GetCorrectDeviceIdentification(
            IDeviceTypeInfoEntry devInfo,
            TreeNodeInfoBase treeInfo)
        {
            int deviceIdentificationCount = devInfo.DeviceIdentifications.Length;
            if (deviceIdentificationCount == 0)
            {
                return null;
            }
            if (deviceIdentificationCount == 1)
            {
                return devInfo.DeviceIdentifications[0];
            }
            var protocolId = new Guid(treeInfo.GetProtocolId());

            foreach (IDeviceIdentificationEntry deviceTypeInfoEntry in devInfo.DeviceIdentifications)
            {
                var id = new Guid(deviceTypeInfoEntry.ProtocolID.Value);
                if (!id.Equals(protocolId))
                {
                    continue;
                }

                return deviceTypeInfoEntry;
            }

            return null;
        }

        /// <summary>
        /// Handles the check of the selected item of the available device catalog list.
        /// </summary>
        /// <param name="obj"></param>
        private void HandleEventListViewSelectedIndexChanged(object obj)
        {
            // With no selection nothing changes, so the previous assignment and rows remain.
            if (ActiveDeviceCatalogItem == null)
            {
                return;
            }

            // Relies on the Tag set in CreateListViewItem; any other Tag type would throw
            // InvalidCastException here.
            var devType =
                (IDeviceTypeInfoEntry)ActiveDeviceCatalogItem.Tag;
            // The shared AssignedDeviceInfo is updated on every selection, before OK is pressed;
            // Cancel only closes the dialog and does not restore earlier values, so the caller has
            // to tell OK from Cancel by DialogResult.
            _assignedDevice.DeviceTypeInfo = devType;
            _assignedDevice.DeviceIdentification = GetCorrectDeviceIdentification(devType, _info);
            _assignedDevice.AssignedDeviceAddress = _info.AssignedDeviceAddress;
            _assignedDevice.Proxy = _info.ChannelProxy;
            _assignedDevice.ProtocolId = new Guid(_info.GetProtocolId());

            // Order matters: the rows are reset first, then the hardware column adds the custom
            // ident rows, and the device-type step walks those rows from index 7 onwards, so it
            // must come last.
            AddListViewDescription();
            AddHardwareIdentificationToListview();
            AddAssignedDeviceTypeToListview(_assignedDevice.DeviceTypeInfo);
        }

        /// <summary>
        /// sets the hardware identification in the selected device catalog item.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private void AddHardwareIdentificationToListview()
        {
            // The indices follow the row order set up by AddListViewDescription.
            DeviceAssignmentItems[0].Hardware = _info.GetManufacturer();
            DeviceAssignmentItems[1].Hardware = _info.GetTypeId();
            DeviceAssignmentItems[2].Hardware = _info.GetBusProtocolVersion();
            DeviceAssignmentItems[3].Hardware = _info.GetProtocolIdentificationProfile();
            DeviceAssignmentItems[4].Hardware = _info.GetSoftwareRevision();
            DeviceAssignmentItems[5].Hardware = _info.GetHardwareRevision();
            DeviceAssignmentItems[6].Hardware = _info.GetSerialNumber();

            // Each new selection would otherwise add another line in the multistate lv.
            // therefore hardcoded for now
            while (DeviceAssignmentItems.Count > 7)
            {
                // Keeps only the seven fixed rows before the node's custom idents are appended, so
                // repeated calls do not pile up rows.
                DeviceAssignmentItems.RemoveAt(7);
            }

            // Add all custom entries
            foreach (DeviceSpecificIdent ident in _info.GetDeviceSpecificIdents())
            {
                // Custom rows store the ident name in DeviceCatalog; AddAllDeviceTypeAttributes
                // later matches that name against ProtocolSpecificName.
                var deviceAssignment = new DeviceAssignmentItem();
                deviceAssignment.DeviceCatalog = ident.Name;
                deviceAssignment.Hardware = ident.Value;
                DeviceAssignmentItems.Add(deviceAssignment);
            }

            // Retouched devicetype strings: changed to lower case and underscores to spaces - exception: NA 
            // was already uppercase
            for (int i = 0; i < DeviceAssignmentItems.Count; i++)
            {
                // The comparison is ordinal and case-sensitive, so only the exact marker is
                // rewritten, and a value already turned into lower case is not matched again.
                if (!string.Equals(DeviceAssignmentItems[i].DeviceType, "NOT_APPLICABLE"))
                {
                    continue;
                }

                DeviceAssignmentItems[i].DeviceType = DeviceAssignmentItems[i].DeviceType.Replace("_", " ")
                                                          .ToLowerInvariant();
                DeviceAssignmentItems[i].NoApplicationGray = SystemColors.ControlDarkBrush;
            }
        }

        /// <summary>
        /// sets the assigned device type in the selected device catalog item 
        /// </summary>
        /// <param name="devInfo"></param>
        private void AddAssignedDeviceTypeToListview(IDeviceTypeInfoEntry devInfo)
        {
            // OK becomes visible whenever a device type is given, including when no matching
            // identification is found below; it is hidden only when devInfo is null.
            OkIsVisible = Visibility.Visible;
            if (devInfo == null)
            {
                // Devicetype has not yet been assigned.
                // remove all previously inserted devicetypes
                for (int i = 0; i < DeviceAssignmentItems.Count; i++)
                {
                    // Replaces the DeviceCatalog text of every row, custom rows included, with the
                    // NAString resource.
                    DeviceAssignmentItems[i].DeviceCatalog =
                        ResourceKeys.ScanResourceManager.GetString("NAString");
                }
                OkIsVisible = Visibility.Hidden;
                return;
            }

            // To get to the right device identification one needs to iterate over
            // the IDeviceIdentificationEntries and compare it to the protocol type
            IDeviceIdentificationEntry info = GetCorrectDeviceIdentification(devInfo, _info);

            // No identification fits the node's protocol, so every row gets the NAString text and
            // the attribute columns are left unfilled.
            if (info == null)
            {
                for (int i = 0; i < DeviceAssignmentItems.Count; i++)
                {
                    DeviceAssignmentItems[i].DeviceCatalog = ResourceKeys.ScanResourceManager.GetString(
                        "NAString");
                }
                return;
            }

            // Otherwise, continue as planned
            AddAllDeviceTypeAttributes(info);
        }

        /// <summary>
        /// Fills the device-type column for a chosen identification. For each of rows 0 to 5, a
        /// regular-expression attribute shows the Regex resource, is kept in Tag for the
        /// double-click dialog and is coloured; otherwise the plain value is shown, or
        /// NOT_APPLICABLE when it is null or empty. Row 6 is always NOT_APPLICABLE, custom rows are
        /// matched by name, and the final pass greys and lower-cases the markers.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private void AddAllDeviceTypeAttributes(IDeviceIdentificationEntry info)
        {
            // The brush that marks rows whose value comes from a regular expression.
            var regexColor = new SolidColorBrush(Color.FromRgb(0, 102, 205));

            IdentAttribute attr = info.ManufacturerId;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[0];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[0].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            attr = info.DeviceTypeId;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[1];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[1].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            attr = info.BusProtocolVersion;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[2];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[2].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            attr = info.ProtocolIdentificationProfile;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[3];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[3].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            attr = info.SoftwareRevision;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[4];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[4].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            attr = info.HardwareRevision;
            if (attr is RegExpIdentAttribute)
            {
                DeviceAssignmentItem identDevItem = DeviceAssignmentItems[5];
                identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                identDevItem.Tag = attr;
                identDevItem.NoApplicationGray = regexColor;
            }
            else
            {
                DeviceAssignmentItems[5].DeviceType = string.IsNullOrEmpty(attr.Value) ? "NOT_APPLICABLE" : attr.Value;
            }

            // there is no serial number in the dtm catalog --> always n/a (it seems)
            DeviceAssignmentItems[6].DeviceType = "NOT_APPLICABLE";
            // Custom attributes are optional; without them the custom rows keep an empty
            // device-type cell.
            if (info.CustomIdentAttributes != null)
            {
                // Each custom row is compared with every custom attribute, so if several
                // attributes share its name, the last one wins. Unlike the fixed rows, a plain
                // value here is copied as-is, even when empty, without being turned into
                // NOT_APPLICABLE.
                for (int i = 7; i < DeviceAssignmentItems.Count; i++)
                {
                    string protocolSpecificName = DeviceAssignmentItems[i].DeviceCatalog;

                    foreach (CustomIdentValue entry in info.CustomIdentAttributes)
                    {
                        if (entry.ProtocolSpecificName != protocolSpecificName)
                        {
                            continue;
                        }

                        // Regular-expression attributes take precedence over the plain Value when
                        // both are present.
                        if (entry.RegexAttributes != null)
                        {
                            DeviceAssignmentItem identDevItem = DeviceAssignmentItems[i];
                            identDevItem.DeviceType = ResourceKeys.ScanResourceManager.GetString("Regex");
                            identDevItem.Tag = entry.RegexAttributes;
                            identDevItem.NoApplicationGray = regexColor;
                        }
                        else
                        {
                            DeviceAssignmentItems[i].DeviceType = entry.Value;
                        }
                    }
                }
            }

            // Retouched devicetype strings: changed to lower case and underscores to spaces - exception: NA 
            // was already uppercase
            for (int i = 0; i < DeviceAssignmentItems.Count; i++)
            {
                // Example: the serial-number row's "NOT_APPLICABLE" becomes "not applicable" and
                // is drawn with the system's dark control brush; every other value is left as it
                // is.
                if (!string.Equals(DeviceAssignmentItems[i].DeviceType, "NOT_APPLICABLE"))
                {
                    continue;
                }

                DeviceAssignmentItems[i].DeviceType =
                    DeviceAssignmentItems[i].DeviceType.Replace("_", " ").ToLowerInvariant();
                DeviceAssignmentItems[i].NoApplicationGray = SystemColors.ControlDarkBrush;
            }
        }

        /// <summary>
        /// opens the selected devicetype in a new window
        /// </summary>
        /// <param name="e"></param>
        private void HandleEventListViewDoubleClickListViewDeviceAssignment(object e)
        {
            // Only a row whose Tag is a RegExpIdentAttribute opens a dialog; rows with no Tag, or
            // with a Tag of any other type, do nothing.
            if (ActiveDeviceAssignmentItem == null)
            {
                return;
            }

            if (ActiveDeviceAssignmentItem.Tag == null)
            {
                return;
            }

            var expr = ActiveDeviceAssignmentItem.Tag as RegExpIdentAttribute;
            if (expr != null)
            {
                // The regular expression dialog view model is resolved by its export name and
                // receives the expressions together with the row's label text.
                IDialogViewModel vm = ServiceLocator.Current.GetInstance<IDialogViewModel>("RegularExpressionDialog");
                vm.Initialize(expr.RegularExpressions, ActiveDeviceAssignmentItem.DeviceCatalog);
                _dialogService.ShowDialog(vm);
            }
        }

        /// <summary>
        /// The only place DialogResult is set to true; Cancel closes the dialog without setting it.
        /// </summary>
        private void HandleEventControlClickButtonOk(object obj)
        {
            DialogResult = true;
            CloseDialog();
        }

        private void HandleEventControlClickButtonCancel(object obj)
        {
            CloseDialog();
        }
        #endregion Private Methods

        #region Private static readonly
        /// <summary>
        /// The event args are created once for the type and reused on every column-width
        /// notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs _supportLevelWidthArgs = ObservableHelper.CreateArgs<ChangeAssignmentDialogViewModel>(args => args.SupportLevelWidth);
        private static readonly PropertyChangedEventArgs _deviceNameWidthArgs = ObservableHelper.CreateArgs<ChangeAssignmentDialogViewModel>(args => args.DeviceNameWidth);
        private static readonly PropertyChangedEventArgs _deviceVendorWidthArgs = ObservableHelper.CreateArgs<ChangeAssignmentDialogViewModel>(args => args.DeviceVendorWidth);
        private static readonly PropertyChangedEventArgs _versionWidthArgs = ObservableHelper.CreateArgs<ChangeAssignmentDialogViewModel>(args => args.VersionWidth);
        private static readonly PropertyChangedEventArgs _supportLevelEnabledArgs = ObservableHelper.CreateArgs<ChangeAssignmentDialogViewModel>(args => args.SupportLevelEnabled);
        #endregion

        #region Private Variables

        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly IDialogService _dialogService;
        private readonly IOnlineHelpManager _onlineHelpManager;
        /// <summary>
        /// Both are assigned in Initialize and stay null until then; the handlers dereference them
        /// without checks.
        /// </summary>
        private TreeNodeInfoBase _info;
        private AssignedDeviceInfo _assignedDevice;
        /// <summary>
        /// The default value has a null property name and Ascending direction, so the first click
        /// on any column sorts it ascending.
        /// </summary>
        private SortDescription _sortDescription;
        private ObservableCollection<DeviceAssignmentItem> _deviceAssignmentItems;
        private ObservableCollection<DeviceCatalogItem> _deviceCatalogItems;
        /// <summary>
        /// Nullable because only an explicit true from the configuration enables the combined Hart
        /// Basic and FSK listing.
        /// </summary>
        private readonly bool? _hartBasicAndFskInteroperabilityEnabled;
        #endregion Private Variables
    }
}
