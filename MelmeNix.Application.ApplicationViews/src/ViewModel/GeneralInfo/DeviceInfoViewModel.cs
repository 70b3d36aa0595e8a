/*
 * Backs a WPF general-information panel with bindable device details, which are filled in one of
 * two ways. RefreshData reads the project's active network node together with its extended DTM
 * info. LoadDeviceInformation reads a device catalogue entry and switches the panel from the
 * network layout to the device layout. Both paths pick an icon size through GetPreferIconSize,
 * which also sets the stretch mode as a side effect, and both rebuild the device identification
 * list. Editing the tag name and then pressing Enter or leaving the text box goes through
 * SetTagName to the injected rename action, and OpenInfo shows the extended info text in a dialog
 * resolved by contract name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.ApplicationViews.View.GeneralInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    /// <summary>
    /// Exported to MEF under the contract name DeviceInfoViewModel as IGeneralInfo; NonShared
    /// creation gives each importer its own instance, so the fields below hold one panel's state.
    /// </summary>
    [Export("DeviceInfoViewModel", typeof(IGeneralInfo))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceInfoViewModel : Cinch.ViewModelBase, IGeneralInfo
    {
        /// <summary>
        /// Full resource key given to the localize service to build the title of the extended-info
        /// dialog in OpenInfo.
        /// </summary>
        private const string DeviceTypeInfoTitleResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:DeviceTypeInfo_Text_Title";
        private readonly IFdtProject _fdtProject;
        private readonly IProjectService _projectService;
        private readonly IBaseApplicationActions _baseApplicationActions;
        private readonly IDialogService _dialogService;
        private readonly IDtmInfoService _dtmInfoService;
        private readonly ILocalizeService _localizeService;
        private readonly IDtmIconProvider _dtmIconProvider;
        /// <summary>
        /// The constructor sets the two layout flags; _isDtmNotInstalled and _showDeviceIdentInfos
        /// start at the enum default, Visible, until a refresh or load assigns them.
        /// </summary>
        private Visibility _isOperatingNetworkView;
        private Visibility _isOperatingDeviceVisible;
        private Visibility _isDtmNotInstalled;
        /// <summary>
        /// Change-notification arguments are built once per instance from property expressions, and
        /// each setter passes its matching one to NotifyPropertyChanged.
        /// </summary>
        private readonly PropertyChangedEventArgs _deviceIconArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.DeviceIcon);
        private readonly PropertyChangedEventArgs _deviceIconStretchModeArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.DeviceIconStretchMode);
        private readonly PropertyChangedEventArgs _tagNameArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.TagName);
        private readonly PropertyChangedEventArgs _deviceArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.DeviceName);
        private readonly PropertyChangedEventArgs _vendorArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Vendor);
        private readonly PropertyChangedEventArgs _versionArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Version);
        private readonly PropertyChangedEventArgs _stateArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.State);
        private readonly PropertyChangedEventArgs _categoryArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Category);
        private readonly PropertyChangedEventArgs _classificationsArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Classifications);
        private readonly PropertyChangedEventArgs _protocolsArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Protocols);
        private readonly PropertyChangedEventArgs _channelArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Channel);
        private readonly PropertyChangedEventArgs _addressArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Address);
        private readonly PropertyChangedEventArgs _systemTagArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.SystemTag);
        private readonly PropertyChangedEventArgs _infoArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.Info);
        private readonly PropertyChangedEventArgs _canOpenInfoArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.CanOpenInfo);
        private readonly PropertyChangedEventArgs _isReadonlyModeArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.IsReadOnlyMode);
        private readonly PropertyChangedEventArgs _isDtmNotInstalledArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.IsDtmNotInstalled);
        private readonly PropertyChangedEventArgs _deviceIdentInfosArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.DeviceIdentInfos);
        private readonly PropertyChangedEventArgs _showDeviceIdentInfosArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(args => args.ShowDeviceIdentInfos);
        private ImageSource _deviceIcon;
        private Stretch _deviceIconStretchMode;
        private string _tagName;
        private string _device;
        private string _vendor;
        private string _version;
        private string _state;
        private string _category;
        private string _classifications;
        private string _protocols;
        private string _channel;
        private string _address;
        private string _systemTag;
        private string _info;
        private bool _canOpenInfo;
        private bool _isReadOnlyMode;
        /// <summary>
        /// Starts as an empty collection so bindings and Any() see no items before the first load;
        /// both load paths replace it with a new collection instead of editing this one.
        /// </summary>
        private ObservableCollection<DeviceIdentInfoViewModel> _deviceIdentInfos = new ObservableCollection<DeviceIdentInfoViewModel>();
        private Visibility _showDeviceIdentInfos; 

        /// <summary>
        /// The network node that RefreshData and its helpers read most values from; they
        /// dereference it directly, so it must be set before RefreshData is called.
        /// </summary>
        public INetworkInfo ActiveNode { get; set; }
        public ICommand TagNameLostFocusCommand { get; set; }
        public ICommand EnterKeyCommand { get; set; }
        public ICommand OpenInfoCommand { get; set; }
        public ICommand RenameCommand { get; set; }

        
        [ImportingConstructor]
        public DeviceInfoViewModel(IBaseApplicationActions baseApplicationActions, IFdtProject fdtProject, IProjectService projectService, IDialogService dialogService, 
            IDtmInfoService dtmInfoService, ILocalizeService localizeService, IDtmIconProvider dtmIconProvider)
        {
            _baseApplicationActions = baseApplicationActions;
            _fdtProject = fdtProject;
            _projectService = projectService;
            _dialogService = dialogService;
            _dtmInfoService = dtmInfoService;
            _localizeService = localizeService;
            _dtmIconProvider = dtmIconProvider;
            // Wraps the application's RenameDevice action; SetTagName executes it with a
            // RenameActionEventArgs that carries the new tag and the active node.
            RenameCommand = new ActionWrapperWithEvent<RenameActionEventArgs>(_baseApplicationActions.RenameDevice).Command;
            // The lost-focus and Enter-key commands both expect the edited TextBox as their
            // parameter and both end in SetTagName.
            TagNameLostFocusCommand = new Cinch.SimpleCommand<object, object>(ExecuteWhenLostFocus);
            EnterKeyCommand = new Cinch.SimpleCommand<object, object>(PressEnterKey);
            OpenInfoCommand = new DelegateCommand(OpenInfo);
            // Start in the network layout; LoadDeviceInformation flips these two flags to show the
            // catalogue-device layout, and RefreshData leaves them as they are.
            _isOperatingNetworkView = Visibility.Visible;
            _isOperatingDeviceVisible = Visibility.Collapsed;
        }

        public bool IsReadOnlyMode
        {
            get { return _isReadOnlyMode; }
            set
            {
                if (_isReadOnlyMode != value)
                {
                    _isReadOnlyMode = value;
                    NotifyPropertyChanged(_isReadonlyModeArgs);
                }
            }
        }

        public bool IsOperatingNetworkView { get; set; }

        public Visibility IsOperatingNetworkViewVisible
        {
            get { return _isOperatingNetworkView; }
            // Unlike the other setters, this one raises change notification on every assignment,
            // even when the value is unchanged.
            set
            {
                _isOperatingNetworkView = value;
                // Uses the static args declared at the end of the class.
                NotifyPropertyChanged(_isOperatingNetworkViewArgs);
            }
        }

        public Visibility IsOperatingDeviceViewVisible
        {
            get { return _isOperatingDeviceVisible; }
            set
            {
                if (_isOperatingDeviceVisible != value)
                {
                    _isOperatingDeviceVisible = value;
                    NotifyPropertyChanged(_isOperatingDeviceViewArgs);
                }
            }
        }

        public Visibility IsDtmNotInstalled
        {
            get { return _isDtmNotInstalled; }
            set
            {
                if (_isDtmNotInstalled != value)
                {
                    _isDtmNotInstalled = value;
                    NotifyPropertyChanged(_isDtmNotInstalledArgs);
                }
            }
        }

        /// <summary>
        /// GetPreferIconSize, RefreshData and UpdateDeviceIcon all write this during a load, so its
        /// final value depends on the order of those calls.
        /// </summary>
        public Stretch DeviceIconStretchMode
        {
            get { return _deviceIconStretchMode; }
            set
            {
                _deviceIconStretchMode = value;
                NotifyPropertyChanged(_deviceIconStretchModeArgs);
            }
        }

        public ImageSource DeviceIcon
        {
            get { return _deviceIcon; }
            set
            {
                // Object.Equals handles a null current or new icon without throwing and skips
                // notification when the same image is assigned again.
                if(!Object.Equals(_deviceIcon,value))
                {
                    _deviceIcon = value;
                    NotifyPropertyChanged(_deviceIconArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the device's TagName
        /// </summary>
        public string TagName
        {
            get { return _tagName; }
            set
            {
                if (_tagName != value)
                {
                    _tagName = value;
                    NotifyPropertyChanged(_tagNameArgs);
                }
            }
        }

        public string DeviceName
        {
            get { return _device; }
            set
            {
                if (_device != value)
                {
                    _device = value;
                    NotifyPropertyChanged(_deviceArgs);
                }
            }
        }

        public string Vendor
        {
            get { return _vendor; }
            set
            {
                if (_vendor != value)
                {
                    _vendor = value;
                    NotifyPropertyChanged(_vendorArgs);
                }
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    NotifyPropertyChanged(_versionArgs);
                }
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    NotifyPropertyChanged(_stateArgs);
                }
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                if (_category != value)
                {
                    _category = value;
                    NotifyPropertyChanged(_categoryArgs);
                }
            }
        }

        public string Classifications
        {
            get { return _classifications; }
            set
            {
                if (_classifications != value)
                {
                    _classifications = value;
                    NotifyPropertyChanged(_classificationsArgs);
                }
            }
        }

        public string Protocols
        {
            get { return _protocols; }
            set
            {
                if (_protocols != value)
                {
                    _protocols = value;
                    NotifyPropertyChanged(_protocolsArgs);
                }
            }
        }

        public string Channel
        {
            get { return _channel; }
            set
            {
                if (_channel != value)
                {
                    _channel = value;
                    NotifyPropertyChanged(_channelArgs);
                }
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    NotifyPropertyChanged(_addressArgs);
                }
            }
        }

        public string SystemTag
        {
            get { return _systemTag; }
            set
            {
                if (_systemTag != value)
                {
                    _systemTag = value;
                    NotifyPropertyChanged(_systemTagArgs);
                }
            }
        }

        public string Info
        {
            get { return _info; }
            set
            {
                if (_info != value)
                {
                    _info = value;
                    NotifyPropertyChanged(_infoArgs);
                }
            }
        }

        public bool CanOpenInfo
        {
            get { return _canOpenInfo; }
            set
            {
                if (_canOpenInfo != value)
                {
                    _canOpenInfo = value;
                    NotifyPropertyChanged(_canOpenInfoArgs);
                }
            }
        }

        public ObservableCollection<DeviceIdentInfoViewModel> DeviceIdentInfos
        {
            get { return _deviceIdentInfos; }
            set
            {
                if (_deviceIdentInfos != value)
                {
                    _deviceIdentInfos = value;
                    NotifyPropertyChanged(_deviceIdentInfosArgs);
                }
            }
        }

        public Visibility ShowDeviceIdentInfos
        {
            get { return _showDeviceIdentInfos; }
            set
            {
                if (_showDeviceIdentInfos != value)
                {
                    _showDeviceIdentInfos = value;
                    NotifyPropertyChanged(_showDeviceIdentInfosArgs);
                }
            }
        }

        private void PressEnterKey(object parameter)
        {
            SetTagName(parameter);
        }

        private void ExecuteWhenLostFocus(object parameter)
        {
            SetTagName(parameter);
        }

        /// <summary>
        /// Commits the typed tag: it stops for a null or non-TextBox parameter and for a box whose
        /// binding reports a validation error, then renames only when TagName is not blank.
        /// </summary>
        private void SetTagName(object obj)
        {
            if (obj == null)
                return;
            var theInput = obj as TextBox;
            if (theInput == null)
                return;
            if (Validation.GetHasError(theInput))
                return;
                             
            if (NewTagNameHasValue)
            {
                // The new name is the view-model's TagName, not theInput.Text, and the rename
                // targets the project service's active node.
                var eventArgs = new RenameActionEventArgs(TagName, _projectService.ActiveNode);
                RenameCommand.Execute(eventArgs);
                theInput.SelectionStart = theInput.Text.Length;
                theInput.SelectionLength = 0; // move the cursor to the end
            }
        }

        private void OpenInfo()
        {
            // Resolves the dialog view model exported under the DeviceTypeExtendedInfoDialog
            // contract, which DeviceTypeExtendedInfoWindowViewModel declares.
            var currentDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("DeviceTypeExtendedInfoDialog");
            var localizedTitle = _localizeService.GetLocalizedStringByFullKey(DeviceTypeInfoTitleResourceKey);
            // For example, a localized title T and device name X give the title "T - X".
            currentDialog.Title = localizedTitle + " - " + DeviceName;
            // The dialog's Initialize stores its first argument's ToString() as the text to show,
            // so Info must be non-null here; CanOpenInfo reports whether it is non-empty.
            currentDialog.Initialize(Info);
            _dialogService.ShowDialog(currentDialog);
        }
        /// <summary>
        /// True when TagName has at least one non-whitespace character; for example "  " gives
        /// false and " A1 " gives true.
        /// </summary>
        public bool NewTagNameHasValue
        {
            get
            {
                if(string.IsNullOrEmpty(TagName)|| string.IsNullOrWhiteSpace(TagName))
                     return false;
                return true;
            }
        }
        /// <summary>
        /// Updates the DataContext of the device's properties.
        /// </summary>
        public void RefreshData(ImageSource deviceIcon)
        {
            // With no active node on the project service, or a node without a list item, nothing
            // is refreshed and all bound values keep their previous contents.
            if (_projectService.ActiveNode == null || _projectService.ActiveNode.ListItem == null)
                return;

            // Extended info comes from the FDT project's active node, while most other fields come
            // from ActiveNode.
            var extendedDtmInfo = _dtmInfoService.GetExtendedDtmInfo(_fdtProject.ActiveNode.DtmInfo);
            IsDtmNotInstalled = GetIsDtmNotInstalled();
            // Editing is locked when the project is read-only or the node's DTM is not installed.
            IsReadOnlyMode = _projectService.IsReadonly || ActiveNode.IsDtmNotInstalled;
            // Reset to None first so that a stretch mode from the previous node does not carry
            // over; when no icon is passed in, GetDeviceIcon may change it through
            // GetPreferIconSize.
            DeviceIconStretchMode = Stretch.None;
            // A caller-supplied icon takes precedence; otherwise the icon is chosen from the
            // node's DTM info, falling back to its large icon.
            DeviceIcon = deviceIcon ?? GetDeviceIcon(ActiveNode);
            // Must run after DeviceIcon is assigned, because it reads the image's size to decide
            // whether to switch to Uniform.
            UpdateDeviceIcon();
            TagName = ActiveNode.Tag;
            Channel = ActiveNode.Channel;
            DeviceName = extendedDtmInfo.DeviceName;
            Vendor = GetVenderName();
            Version = GetDeviceVersion(extendedDtmInfo);
            State = ActiveNode.DtmState;
            Category = extendedDtmInfo.DtmCategoryName;
            Classifications = extendedDtmInfo.Classifications;
            Protocols = ActiveNode.Protocol;
            Address = ActiveNode.Address;
            SystemTag = ActiveNode.DtmId;
            Info = extendedDtmInfo.ExtendedInfo;
            CanOpenInfo = GetCanOpenDeviceInfo();
            DeviceIdentInfos = GetDeviceIdentInfos(extendedDtmInfo.TypeInfoEntry);
            // Hidden, not Collapsed, keeps the list's layout space when there are no
            // identifications.
            ShowDeviceIdentInfos = DeviceIdentInfos.Any()? Visibility.Visible: Visibility.Hidden;
        }

        /// <summary>
        /// Uses the DTM info's icon at a size chosen by GetPreferIconSize; a missing DtmInfo or
        /// icon makes it return the node's DtmLargeIcon instead.
        /// </summary>
        private ImageSource GetDeviceIcon(INetworkInfo activeNode)
        {
            var icon = ActiveNode.DtmInfo?.DeviceIcon;
            if (icon == null)
                return activeNode.DtmLargeIcon; 
            DtmIconSizes preferSize = GetPreferIconSize(icon);
            return _dtmIconProvider.GetDtmIconFromResource(icon, activeNode.DtmInfo.DtmCategory, preferSize);
        }

        private void UpdateDeviceIcon()
        {
            if (DeviceIcon == null)
                return;
            // Only sizes above 128 trigger the switch: a 256x256 image becomes Uniform, while
            // 128x64 keeps the current mode.
            if (DeviceIcon.Width > 128 || DeviceIcon.Height > 128)
                DeviceIconStretchMode = Stretch.Uniform;
        }

        /// <summary>
        /// Determines if the DTM is installed or uninstalled. 
        /// </summary>
        /// <returns></returns>
        private Visibility GetIsDtmNotInstalled()
        {
            // Visible shows the not-installed indicator; a null ActiveNode counts as installed and
            // gives Collapsed.
            return ActiveNode != null && ActiveNode.IsDtmNotInstalled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Determines if the DTM is installed or uninstalled.  If it is uninstalled, will read the DTM from the project node; otherwise, it will
        /// query the DTM.
        /// </summary>
        string GetVenderName()
        {
            // Reads the project service's active node list item, which RefreshData has already
            // checked for null before calling this.
            if (ActiveNode.IsDtmNotInstalled)
                return _projectService.ActiveNode.ListItem.DTMTypeInfo.Vendor;
            return ActiveNode.DeviceVendor;
        }

        string GetDeviceVersion(IDtmInfo dtmInfo)
        {
            // Example: version 1.2 with date D gives "1.2 / D"; a null or empty date gives just
            // the version.
            return (string.IsNullOrEmpty(dtmInfo.DeviceDate)) ? dtmInfo.DeviceVersion : dtmInfo.DeviceVersion + " / " + dtmInfo.DeviceDate;
        }

        private bool GetCanOpenDeviceInfo()
        {
            // Reads the Info property, so both load paths call it only after Info has been
            // assigned.
            return !string.IsNullOrEmpty(Info);
        }

        public void LoadDeviceInformation(IDeviceCatalogue currentDevice)
        {
            // Switches to the catalogue-device layout and always hides the not-installed
            // indicator.
            IsOperatingNetworkViewVisible = Visibility.Collapsed;
            IsOperatingDeviceViewVisible = Visibility.Visible;
            IsDtmNotInstalled = Visibility.Collapsed;
            DeviceIcon = GetDeviceIcon(currentDevice);
            // Tag name, channel, address, state and system tag are not assigned here, so they keep
            // any values from an earlier refresh.
            DeviceName = currentDevice.DeviceName;
            Vendor = currentDevice.DeviceVendor;
            Version = GetDeviceVersion(currentDevice);
            Category = currentDevice.Category;
            Classifications = currentDevice.Classification;
            Protocols = currentDevice.Protocol;

            // Info is set only when TypeInfo exists; it becomes null if DtmInfo is not an
            // IDtmExtendedInfo, and otherwise keeps its previous value.
            if (currentDevice.TypeInfo != null)
            {
                var extendedInfo = currentDevice.DtmInfo as IDtmExtendedInfo;
                Info = extendedInfo?.ExtendedInfo;
            }

            CanOpenInfo = GetCanOpenDeviceInfo();
            DeviceIdentInfos = GetDeviceIdentInfos(currentDevice.DeviceInfoEntry);
            ShowDeviceIdentInfos = DeviceIdentInfos.Any() ? Visibility.Visible : Visibility.Hidden;
        }

        private ObservableCollection<DeviceIdentInfoViewModel> GetDeviceIdentInfos(IDeviceTypeInfoEntry deviceTypeInfo)
        {
            // A null entry or a null identification list gives an empty collection, which makes
            // both callers hide the list.
            var deviceDevices = deviceTypeInfo?.DeviceIdentifications;
            if (deviceDevices == null)
                return new ObservableCollection<DeviceIdentInfoViewModel>();

            // Builds one row per identification; each null ID, null DeviceTypes or null vendor
            // becomes an empty string.
            return new ObservableCollection<DeviceIdentInfoViewModel>(deviceDevices.Select(deviceIdent =>
            {
                return new DeviceIdentInfoViewModel
                {
                    ProtocolId = deviceIdent.ProtocolID == null ? string.Empty : deviceIdent.ProtocolID.ToString(),
                    ManufactureId = deviceIdent.ManufacturerId == null ? string.Empty : deviceIdent.ManufacturerId.ToString(),
                    DeviceTypeId = deviceIdent.DeviceTypeId == null ? string.Empty : deviceIdent.DeviceTypeId.ToString(),
                    DeviceTypeVersion = deviceIdent.DeviceTypes == null ? string.Empty : deviceIdent.DeviceTypes.Version,
                    DeviceTypeName = deviceIdent.DeviceTypes == null ? string.Empty : deviceIdent.DeviceTypes.Name,
                    VendorName = deviceIdent.DeviceTypes?.Vendor == null ? string.Empty : deviceIdent.DeviceTypes.Vendor.Name
                };
            }));
        }

        /// <summary>
        /// Unlike the network-node overload, this has no fallback: a null device or a null icon
        /// returns null, which leaves DeviceIcon empty.
        /// </summary>
        private ImageSource GetDeviceIcon(IDeviceCatalogue currentDevice)
        {
            if (currentDevice == null)
                return null;
            if (currentDevice.DeviceIcon == null)
                return null;
            var deviceIcon = currentDevice.DeviceIcon;
            DtmIconSizes preferSize = GetPreferIconSize(deviceIcon);
            return _dtmIconProvider.GetDtmIconFromResource(deviceIcon, currentDevice.DtmCategory, preferSize);
        }

        /// <summary>
        /// Picks a size tier from the icon's longer side (128 and up, 96, 64, 48, otherwise 32) and
        /// sets DeviceIconStretchMode to match. Example: 100x40 gives length 100, so 96X96 with
        /// None; 200x150 gives 128X128 with Uniform; 16x16 falls through to 32X32.
        /// </summary>
        private DtmIconSizes GetPreferIconSize(System.Drawing.Icon deviceIcon)
        {
            var deviceIconSize = deviceIcon.Size;
            var height = deviceIconSize.Height;
            var width = deviceIconSize.Width;
            int length = width;
            if (height > width)
                length = height;
            if (length >= 128)
            {
                DeviceIconStretchMode = Stretch.Uniform;
                return DtmIconSizes._128X128;
            }
            if (length >= 96)
            {
                DeviceIconStretchMode = Stretch.None;
                return DtmIconSizes._96X96;
            }
            if (length >= 64)
            {
                DeviceIconStretchMode = Stretch.None;
                return DtmIconSizes._64X64;
            }
            if (length >= 48)
            {
                DeviceIconStretchMode = Stretch.None;
                return DtmIconSizes._48X48;
            }
            DeviceIconStretchMode = Stretch.None;
            return DtmIconSizes._32X32;
        }

        /// <summary>
        /// Gets the device's version.  If the date is not empty, then the version and date are concatenated; otherwise, the device version is returned.
        /// </summary>
        /// <param name="deviceInfo">Current IDeviceCatalogue.</param>
        /// <returns></returns>
        string GetDeviceVersion(IDeviceCatalogue deviceInfo)
        {
            // With no date, DeviceVersion.ToString() is called, so DeviceVersion must not be null
            // in that case.
            return (string.IsNullOrEmpty(deviceInfo.DeviceDate)) ? deviceInfo.DeviceVersion.ToString() : deviceInfo.DeviceVersion + " / " + deviceInfo.DeviceDate;
        }

        /// <summary>
        /// Static notification args for the two layout visibility properties, shared by all
        /// instances.
        /// </summary>
        private static readonly PropertyChangedEventArgs _isOperatingDeviceViewArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(@_ => @_.IsOperatingDeviceViewVisible);
        private static readonly PropertyChangedEventArgs _isOperatingNetworkViewArgs = Cinch.ObservableHelper.CreateArgs<DeviceInfoViewModel>(@_ => @_.IsOperatingNetworkViewVisible);
    }
}
