/*
 * Shows descriptive details of a DTM, such as name, vendor, version, FDT version, executable path
 * and ProgId, as notifying properties for a general-info panel. LoadDeviceInformation first resets
 * the fields and then fills them from the catalogue entry's extended info. RefreshData instead
 * looks up extended info for the project's active node through IDtmInfoService. Both routes end in
 * UpdateData, which maps the fields, hides an empty ProgId and appends the date to the version.
 * The ActiveNode property is read only when resetting the FDT version, while RefreshData reads the
 * project's own active node.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Cinch;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    [Export("DtmInfoViewModel", typeof(IGeneralInfo))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DtmInfoViewModel : ViewModelBase, IGeneralInfo
    {
        private readonly IDtmInfoService _dtmInfoService;
        private readonly IFdtProject _fdtProject;

        /// <summary>
        /// Static change arguments, one per property, shared by all instances so that each
        /// notification reuses the same object.
        /// </summary>
        private static readonly PropertyChangedEventArgs _executablePathArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.ExecutablePath);
        private static readonly PropertyChangedEventArgs _fdtVersionArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.FdtVersion);
        private static readonly PropertyChangedEventArgs _isOperatingNetworkViewArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.IsOperatingNetworkView);
        private static readonly PropertyChangedEventArgs _dtmNameArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.DtmName);
        private static readonly PropertyChangedEventArgs _progIdArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.ProgId);
        private static readonly PropertyChangedEventArgs _progIdVisibilityArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.ProgIdVisibility);
        private static readonly PropertyChangedEventArgs _vendorArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.Vendor);
        private static readonly PropertyChangedEventArgs _versionArgs = ObservableHelper.CreateArgs<DtmInfoViewModel>(_ => _.Version);

        private string _executablePath;
        private string _fdtVersion;
        private string _progId;
        private Visibility _progIdVisibility;
        private string _vendor;
        private string _version;
        private bool _isOperatingNetworkView;
        private string _dtmName;

        [ImportingConstructor]
        public DtmInfoViewModel(IDtmInfoService dtmInfoService, IFdtProject fdtProject)
        {
            _dtmInfoService = dtmInfoService;
            _fdtProject = fdtProject;
        }

        public Services.INetworkInfo ActiveNode { get; set; }

        /// <summary>
        /// Every setter notifies unconditionally, even when the value has not changed.
        /// </summary>
        public string ExecutablePath
        {
            get
            {
                return _executablePath;
            }

            set
            {
                _executablePath = value;
                NotifyPropertyChanged(_executablePathArgs);
            }
        }

        public string FdtVersion
        {
            get
            {
                return _fdtVersion;
            }

            set
            {
                _fdtVersion = value;
                NotifyPropertyChanged(_fdtVersionArgs);
            }
        }

        public string ProgId
        {
            get
            {
                return _progId;
            }

            set
            {
                _progId = value;
                NotifyPropertyChanged(_progIdArgs);
            }
        }

        public Visibility ProgIdVisibility
        {
            get
            {
                return _progIdVisibility;
            }

            set
            {
                _progIdVisibility = value;
                NotifyPropertyChanged(_progIdVisibilityArgs);
            }
        }

        public string Vendor
        {
            get
            {
                return _vendor;
            }

            set
            {
                _vendor = value;
                NotifyPropertyChanged(_vendorArgs);
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
                NotifyPropertyChanged(_versionArgs);
            }
        }

        public bool IsOperatingNetworkView
        {
            get
            {
                return _isOperatingNetworkView;
            }

            set
            {
                _isOperatingNetworkView = value;
                NotifyPropertyChanged(_isOperatingNetworkViewArgs);
            }
        }

        public string DtmName
        {
            get
            {
                return _dtmName;
            }

            set
            {
                _dtmName = value;
                NotifyPropertyChanged(_dtmNameArgs);
            }
        }

        /// <summary>
        /// Fields are reset before the null check, so a null device leaves the cleared values on
        /// screen.
        /// </summary>
        public void LoadDeviceInformation(IDeviceCatalogue currentDevice)
        {
            ResetData();
            if (currentDevice == null)
            {
                return;
            }

            UpdateData(currentDevice.DtmExtendedInfo);
        }

        /// <summary>
        /// Ignores deviceIcon and uses the project's active node, not the ActiveNode property. If
        /// there is no node or it has no DtmInfo, the current values stay unchanged.
        /// </summary>
        public void RefreshData(ImageSource deviceIcon)
        {
            var activeNode = _fdtProject.ActiveNode;
            if (activeNode == null || activeNode.DtmInfo == null)
            {
                return;
            }

            var extendedDtmInfo = _dtmInfoService.GetExtendedDtmInfo(activeNode.DtmInfo);
            UpdateData(extendedDtmInfo);
        }

        /// <summary>
        /// DtmName is not touched here, so it keeps its previous value. Hidden still reserves
        /// layout space for the ProgId row, whereas UpdateData uses Collapsed for an empty ProgId.
        /// </summary>
        private void ResetData()
        {
            Vendor = string.Empty;
            FdtVersion = GetFdtVersion();
            Version = string.Empty;
            ProgId = string.Empty;
            ExecutablePath = string.Empty;
            ProgIdVisibility = Visibility.Hidden;
        }

        private void UpdateData(IDtmExtendedInfo dtmInfo)
        {
            // Null extended info leaves every property as it was, including the values ResetData
            // set.
            if (dtmInfo == null)
            {
                return;
            }

            DtmName = dtmInfo.DtmName;
            Vendor = dtmInfo.DtmVendor;
            Version = dtmInfo.DtmVersion;
            FdtVersion = dtmInfo.FdtVersion;
            ExecutablePath = dtmInfo.DtmExecutablePath;
            ProgId = dtmInfo.DtmProgId;
            // Must follow the ProgId assignment because it reads the property that was just set.
            ProgIdVisibility = string.IsNullOrEmpty(ProgId) ? Visibility.Collapsed : Visibility.Visible;

            var date = dtmInfo.DtmDate;
            if (!string.IsNullOrEmpty(date))
            {
                // Version is set twice when a date exists, so the view sees two notifications: a
                // version "1.2" with a non-empty date becomes "1.2 / " followed by the date text.
                Version += " / " + date;
            }
        }

        private string GetFdtVersion()
        {
            // A version is reported only for a node whose DTM is marked as not installed; in every
            // other case, including when ActiveNode is null, the result is empty.
            if (ActiveNode != null && ActiveNode.IsDtmNotInstalled)
            {
                return ActiveNode.FdtVersion.ToString();
            }

            return string.Empty;
        }
    }
}
