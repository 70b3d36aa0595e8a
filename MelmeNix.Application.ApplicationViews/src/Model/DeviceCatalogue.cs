/*
 * Represents one device type entry in a DTM catalogue, built once from an IDtmInfo and a shared
 * IDeviceCommands. The constructor takes the type info entry and, where available, the extended
 * info from the DTM info. Names, vendors, versions and protocols are filled in afterwards through
 * public setters. Adding a device goes through the shared AddDevice command: its CanExecute, asked
 * with this entry, decides both the add button state and whether AddDeviceCommand can run, and
 * executing it passes TypeInfo. DeviceInfoEntry and IsContextMenuVisible raise change
 * notifications, and Copy builds a new entry with the same values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using Cinch;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Runtime;
using Fdt.Dtm;
using DevExpress.Xpf.Mvvm;

namespace MelmeNix.Application.ApplicationViews.Model
{
    public class DeviceCatalogue : NotifyPropertyChangedBase, IDeviceCatalogue
    {
        #region Fields

        private IDeviceTypeInfoEntry _deviceEntry;
        private readonly IDeviceCommands _deviceCommands;
        private bool _isContextMenuVisible;
        private ITypeInfoProvider _typeInfo;

        /// <summary>
        /// These event args are built once per instance from a property expression and reused for
        /// every notification of that property.
        /// </summary>
        private readonly PropertyChangedEventArgs _isContextMenuVisibleArgs =
            ObservableHelper.CreateArgs<DeviceCatalogue>(args => args.IsContextMenuVisible);
        private readonly PropertyChangedEventArgs _deviceEntryArgs =
            ObservableHelper.CreateArgs<DeviceCatalogue>(args => args.DeviceInfoEntry);

        #endregion // Fields

        #region Ctor

        /// <summary>
        /// deviceCommands may hold a null AddDevice command, which the add-button and can-execute
        /// checks both treat as disabled; dtmInfo must not be null, since its TypeInfoEntry is read
        /// at once.
        /// </summary>
        public DeviceCatalogue(IDeviceCommands deviceCommands, IDtmInfo dtmInfo)
        {
            _deviceCommands = deviceCommands;
            AddDeviceCommand = new DelegateCommand(AddDevice, CanAddDevice);

            DtmInfo = dtmInfo;
            // Stays null when the DTM info does not implement IDtmExtendedInfo.
            DtmExtendedInfo = dtmInfo as IDtmExtendedInfo;

            // Assigned through the property rather than the field, so the change notification
            // already fires during construction.
            DeviceInfoEntry = dtmInfo.TypeInfoEntry;
        }

        #endregion // Ctor

        /// <summary>
        /// This is a stateful rather then stateless catalogue entry, so the DtmInfo is set once the CatalogueEntry is created.
        /// The inner data is never updated!
        /// </summary>
        public IDtmInfo DtmInfo { get; private set; }

        public IDtmExtendedInfo DtmExtendedInfo { get; private set; }

        public string AutomationId { get; set; }

        /// <summary>
        /// Visible only when AddDevice exists and its CanExecute accepts this entry; a missing
        /// command and a refused one both give InVisible. The value is recomputed on every read.
        /// </summary>
        public AddButtonState AddButtonState => _deviceCommands.AddDevice == null ? AddButtonState.InVisible :
                                                _deviceCommands.AddDevice.CanExecute(this) ? AddButtonState.Visible : AddButtonState.InVisible;

        public ICommand AddDeviceCommand { get; set; }

        public string Category { get; set; }

        public string DeviceDate { get; set; }

        public Icon DeviceIcon { get; set; }

        public string DeviceName { get; set; }

        public string DeviceVendor { get; set; }

        public CustomVersion DeviceVersion { get; set; }
      
        public string DtmDate { get; set; }

        public string DtmName { get; set; }

        public string DtmVendor { get; set; }

        public CustomVersion DtmVersion { get; set; }

        public CustomVersion FdtVersion { get; set; }

        public string Classification { get; set; }

        public string Protocol { get; set; }

        public IReadOnlyCollection<BusProtocol> RequiredProtocols { get; set; }

        public IReadOnlyCollection<BusProtocol> SupportedProtocols { get; set; }

        public DtmCategory DtmCategory { get; set; }
        public ITypeInfoProvider TypeInfo
        {
            get
            {
                return _typeInfo;
            }

            set
            {
                _typeInfo = value;
            }
        }

        public bool IsContextMenuVisible
        {
            // Reports whether a TypeInfo provider is set, e.g. an entry without a type info
            // provider shows no context menu.
            get
            {
                return TypeInfo != null;
            }

            set
            {
                if (_isContextMenuVisible != value)
                {
                    _isContextMenuVisible = value;
                    NotifyPropertyChanged(_isContextMenuVisibleArgs);
                }
            }
        }

        /// <summary>
        /// Protocol specific information about the DTM
        /// </summary>
        public IDeviceTypeInfoEntry DeviceInfoEntry
        {
            get
            {
                return _deviceEntry;
            }

            set
            {
                // Notifies only when the reference changes, so assigning the same entry twice
                // raises a single notification.
                if (_deviceEntry != value)
                {
                    _deviceEntry = value;
                    NotifyPropertyChanged(_deviceEntryArgs);
                }
            }
        }

        /// <summary>
        /// Returns a Copy of the current Object
        /// </summary>
        public IDeviceCatalogue Copy()
        {
            // The new entry shares this entry's command set and DtmInfo and the same icon,
            // TypeInfo and protocol collection references; the constructor first sets
            // DeviceInfoEntry from DtmInfo.TypeInfoEntry, and the initializer then overwrites it
            // with this entry's value.
            return new DeviceCatalogue(_deviceCommands, DtmInfo)
            {
                AutomationId = AutomationId,
                DeviceName = DeviceName,
                DeviceVendor = DeviceVendor,
                DeviceVersion = DeviceVersion,
                DtmDate = DtmDate,
                DtmName = DtmName,
                DtmVendor = DtmVendor,
                DtmVersion = DtmVersion,
                FdtVersion = FdtVersion,
                Category = Category,
                DeviceDate = DeviceDate,
                Protocol = Protocol,
                DtmCategory = DtmCategory,
                TypeInfo = TypeInfo,
                RequiredProtocols = RequiredProtocols,
                SupportedProtocols = SupportedProtocols,
                Classification = Classification,
                DeviceIcon = DeviceIcon,
                IsContextMenuVisible = IsContextMenuVisible,
                DeviceInfoEntry = DeviceInfoEntry
            };
        }

        private void AddDevice()
        {
            // Runs the shared command with TypeInfo as its parameter, while the can-execute checks
            // pass this entry instead.
            _deviceCommands.AddDevice.Execute(TypeInfo);
        }

        private bool CanAddDevice()
        {
            // Uses the same rule as AddButtonState, so the button state and the command's enabled
            // state agree.
            return _deviceCommands.AddDevice == null ? false : _deviceCommands.AddDevice.CanExecute(this);
        }
        /// <summary>
        /// String representation of the DTM.
        /// </summary>
        /// <returns>The device name of the DTM.</returns>
        public override string ToString()
        {
            // Returns null when DeviceName was never set.
            return DeviceName;
        }
    }
}
