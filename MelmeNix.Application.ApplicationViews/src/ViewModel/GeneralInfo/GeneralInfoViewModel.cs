/*
 * Drives a panel that shows device, driver and notes details for the active project node through
 * three child view models imported by name. When the view runs LoadedCommand, it subscribes to the
 * driver-opened event and to project open, create and close events. It then sets the panel and the
 * no-project placeholder to opposite visibilities, passes the active node to the children and
 * opens that node's driver; UnloadedCommand removes the same four subscriptions. On each DtmOpened
 * event it builds a device icon from the opened driver's bitmap data, then, on the UI thread,
 * gives the node to the children and refreshes them. With IsLoadedInDialog set, the panel shows
 * the device selected in the catalogue instead and skips those refreshes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Cinch;
using Fdt.Dtm;
using MEFedMVVM.ViewModelLocator;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Runtime;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    [ExportViewModel("GeneralInfoViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GeneralInfoViewModel : ViewModelBase, IGeneralInfoViewModel
    {
        /// <summary>
        /// Event args are built once per type and reused by the setters below. The setters don't
        /// compare old and new values, so every assignment raises a notification, even when the
        /// value is unchanged.
        /// </summary>
        private static readonly PropertyChangedEventArgs _generalInfoVisibilityArgs = ObservableHelper.CreateArgs<GeneralInfoViewModel>(x => x.GeneralInfoVisibility);
        private static readonly PropertyChangedEventArgs _noProjectIndicationVisibilityArgs = ObservableHelper.CreateArgs<GeneralInfoViewModel>(x => x.NoProjectIndicationVisibility);
        private static readonly PropertyChangedEventArgs _isDeviceInfoAndDtmInfoVisibleArgs = ObservableHelper.CreateArgs<GeneralInfoViewModel>(x => x.IsDeviceInfoAndDtmInfoVisible);
        private static readonly PropertyChangedEventArgs _isNotesVisibleArgs = ObservableHelper.CreateArgs<GeneralInfoViewModel>(x => x.IsNotesVisible);
        private static readonly PropertyChangedEventArgs _controlMarginArgs = ObservableHelper.CreateArgs<GeneralInfoViewModel>(x => x.ControlMargin);

        /// <summary>
        /// Read only in the dialog branch of OnLoaded, as the source of the device to show.
        /// </summary>
        private readonly IDeviceCatalogueSelection _deviceCatalogueSelection;
        /// <summary>
        /// Supplies the active node that OnLoaded and OnDtmOpened pass to the children.
        /// </summary>
        private readonly IFdtProject _fdtProject;

        private Visibility _generalInfoVisibility;
        private bool _isDeviceInfoAndDtmInfoVisible;
        private Visibility _noProjectIndicationVisibility;
        private bool _isNotesVisible;
        private Thickness _controlMargin;
        /// <summary>
        /// Used in OnDtmOpened to run the property and child updates on the UI thread.
        /// </summary>
        private readonly IMarshal _marshal;

        /// <summary>
        /// The three IGeneralInfo children are told apart only by their import contract names.
        /// Because they share one interface, the parent drives all of them the same way through
        /// ActiveNode, LoadDeviceInformation and RefreshData.
        /// </summary>
        [ImportingConstructor]
        public GeneralInfoViewModel(IProjectService projectService, IProjectActiveNodeService projectActiveNodeService,
                                    IDeviceCatalogueSelection deviceCatalogueSelection, IFdtProject fdtProject, IMarshal marshal,
                                    [Import("DeviceInfoViewModel")]IGeneralInfo deviceInfoViewModel, [Import("DtmInfoViewModel")]IGeneralInfo dtmInfoViewModel,
                                    [Import("NotesViewModel")]IGeneralInfo notesViewModel)
        {
            ProjectService = projectService;
            ProjectActiveNodeService = projectActiveNodeService;
            _fdtProject = fdtProject;
            _deviceCatalogueSelection = deviceCatalogueSelection;
            _marshal = marshal;
            DeviceInfoViewModel = deviceInfoViewModel;
            DtmInfoViewModel = dtmInfoViewModel;
            NotesViewModel = notesViewModel;
            // Event subscriptions are made in OnLoaded and removed in OnUnloaded, so they follow
            // the view's lifetime rather than this object's.
            LoadedCommand = new DelegateCommand<object>(OnLoaded);
            UnloadedCommand = new DelegateCommand<object>(OnUnloaded);
            IsNotesVisible = true;
            // Default margin for the docked panel; OnLoaded uses a tighter margin when hosted in a
            // dialog.
            ControlMargin = new Thickness(15, 10, 15, 10);
        }

        public IGeneralInfo DeviceInfoViewModel { get; private set; }
        public IProjectActiveNodeService ProjectActiveNodeService { get; private set; }
        /// <summary>
        /// OnLoaded and UpdateViews both read this, so it has to be set before the view executes
        /// LoadedCommand for the dialog layout to take effect.
        /// </summary>
        public bool IsLoadedInDialog { get; set; }
        public IGeneralInfo DtmInfoViewModel { get; private set; }

        public Thickness ControlMargin
        {
            get
            {
                return _controlMargin;
            }

            set
            {
                _controlMargin = value;
                NotifyPropertyChanged(_controlMarginArgs);
            }
        }

        public Visibility GeneralInfoVisibility
        {
            get
            {
                return _generalInfoVisibility;
            }

            set
            {
                _generalInfoVisibility = value;
                NotifyPropertyChanged(_generalInfoVisibilityArgs);
            }
        }

        public Visibility NoProjectIndicationVisibility
        {
            get
            {
                return _noProjectIndicationVisibility;
            }

            set
            {
                _noProjectIndicationVisibility = value;
                NotifyPropertyChanged(_noProjectIndicationVisibilityArgs);
            }
        }

        public bool IsDeviceInfoAndDtmInfoVisible
        {
            get
            {
                return _isDeviceInfoAndDtmInfoVisible;
            }

            set
            {
                _isDeviceInfoAndDtmInfoVisible = value;
                NotifyPropertyChanged(_isDeviceInfoAndDtmInfoVisibleArgs);
            }
        }

        public bool IsNotesVisible
        {
            get
            {
                return _isNotesVisible;
            }

            set
            {
                _isNotesVisible = value;
                NotifyPropertyChanged(_isNotesVisibleArgs);
            }
        }

        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public IGeneralInfo NotesViewModel { get; private set; }
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Kept opposite to the placeholder, so exactly one of the panel and the "no project"
        /// indication is visible.
        /// </summary>
        public void EventsOnCloseProject(object sender)
        {
            GeneralInfoVisibility = Visibility.Collapsed;
            NoProjectIndicationVisibility = Visibility.Visible;
        }

        /// <summary>
        /// One handler serves both the open and the create event, since both leave a project
        /// available.
        /// </summary>
        public void EventsOnOpenOrCreateProject(object sender)
        {
            GeneralInfoVisibility = Visibility.Visible;
            NoProjectIndicationVisibility = Visibility.Collapsed;
        }

        public void OnLoaded(object parameter)
        {
            ProjectActiveNodeService.DtmOpened += OnDtmOpened;
            ProjectService.Events.CloseProject += EventsOnCloseProject;
            ProjectService.Events.OpenProject += EventsOnOpenOrCreateProject;
            ProjectService.Events.CreateProject += EventsOnOpenOrCreateProject;

            // A null FrameProject means no project is loaded, for example: panel Collapsed,
            // placeholder Visible.
            GeneralInfoVisibility = ProjectService.FrameProject == null ? Visibility.Collapsed : Visibility.Visible;
            NoProjectIndicationVisibility = ProjectService.FrameProject == null ? Visibility.Visible : Visibility.Collapsed;

            // The network root node has no device or driver details to show.
            IsDeviceInfoAndDtmInfoVisible = !(_fdtProject.ActiveNode is Model.NetworkRootNode);

            // In a dialog the panel always shows device and driver info from the catalogue
            // selection, regardless of any open project; notes are hidden.
            if (IsLoadedInDialog)
            {
                // These assignments overwrite the values just computed from the project, so this
                // branch must stay after them.
                NoProjectIndicationVisibility = Visibility.Collapsed;
                GeneralInfoVisibility = Visibility.Visible;
                IsDeviceInfoAndDtmInfoVisible = true;
                IsNotesVisible = false;
                ControlMargin = new Thickness(3, 5, 3, 3);

                // With no catalogue selection, the children keep whatever data they already held,
                // but the dialog layout is still applied.
                if (_deviceCatalogueSelection.SelectedDevice != null)
                {
                    var device = _deviceCatalogueSelection.SelectedDevice;
                    DeviceInfoViewModel.LoadDeviceInformation(device);
                    DtmInfoViewModel.LoadDeviceInformation(device);
                }
            }

            // Children get the active node after the dialog load, so DtmInfoViewModel's ResetData
            // in that path ran with the previous ActiveNode.
            DeviceInfoViewModel.ActiveNode = _fdtProject.ActiveNode;
            DtmInfoViewModel.ActiveNode = _fdtProject.ActiveNode;
            NotesViewModel.ActiveNode = _fdtProject.ActiveNode;

            // DtmInfoViewModel.ActiveNode was set to this same node just above, so this check also
            // guards the DtmListItem read inside the using statement.
            if (_fdtProject.ActiveNode != null && _fdtProject.ActiveNode.DtmListItem != null)
            {
                // Opening the driver raises DtmOpened, which refreshes the children; the returned
                // handle is disposed at once.
                using (ProjectActiveNodeService.OpenDtm(DtmInfoViewModel.ActiveNode.DtmListItem, true))
                {
                }
            }
        }

        /// <summary>
        /// Detaches exactly the four handlers that OnLoaded attached.
        /// </summary>
        private void OnUnloaded(object obj)
        {
            ProjectActiveNodeService.DtmOpened -= OnDtmOpened;
            ProjectService.Events.CloseProject -= EventsOnCloseProject;
            ProjectService.Events.OpenProject -= EventsOnOpenOrCreateProject;
            ProjectService.Events.CreateProject -= EventsOnOpenOrCreateProject;
        }

        /// <summary>
        /// May be raised off the UI thread; the icon is built on the raising thread and only
        /// property updates are marshalled to the UI.
        /// </summary>
        public void OnDtmOpened(object sender, DtmOpenedEventArgs e)
        {
            var dtmProxy = e.OpenedDtm;
            // The node is read once, here, and captured by the closure. The icon and the node
            // given to the children therefore come from the same read, even if ActiveNode changes
            // before the UI update runs.
            var projectNode = _fdtProject == null ? null : _fdtProject.ActiveNode;
            ImageSource deviceIcon = null;
            // Without a driver or a node, the icon stays null and RefreshData receives null.
            if (dtmProxy != null && projectNode != null)
            {
                deviceIcon = GetRealisticDeviceIcon(dtmProxy, projectNode);
            }

            _marshal.AsyncToUiThread(() =>
            {
                // No project active node hides the details; an event without a current FDT node
                // leaves the visibility unchanged.
                if (ProjectService.ActiveNode == null)
                {
                    IsDeviceInfoAndDtmInfoVisible = false;
                }
                else if (projectNode != null)
                {
                    IsDeviceInfoAndDtmInfoVisible = true;
                }

                // The children get the new node before UpdateViews, so RefreshData works against
                // it. This happens in dialog mode too, where no refresh follows.
                DeviceInfoViewModel.ActiveNode = projectNode;
                DtmInfoViewModel.ActiveNode = projectNode;
                NotesViewModel.ActiveNode = projectNode;
                UpdateViews(deviceIcon);
            });
        }

        private void UpdateViews(ImageSource deviceIcon)
        {
            // In a dialog the children show catalogue data, so refreshing from the project node
            // would overwrite it.
            if (!IsLoadedInDialog)
            {
                DtmInfoViewModel.RefreshData(deviceIcon);
                DeviceInfoViewModel.RefreshData(deviceIcon);
                NotesViewModel.RefreshData(deviceIcon);
            }
        }

        /// <summary>
        /// The first picture of the node's FDT 2 device type, read from the opened DTM; the node's
        /// large icon where the type has none.
        /// </summary>
        private ImageSource GetRealisticDeviceIcon(IDTMProxy dtmProxy, MelmeNix.Application.Services.INetworkInfo node)
        {
            // Type info that is not an ITypeInfoProviderFdt2 becomes null here, which leads to the
            // large-icon fallback below.
            var typeInfo = node.DtmListItem == null ? null : node.DtmListItem.DTMTypeInfo as ITypeInfoProviderFdt2;
            var bitmaps = typeInfo?.DeviceTypeInfo?.Bitmaps;
            if (bitmaps == null || bitmaps.Count == 0)
            {
                return node.DtmLargeIcon;
            }

            // The proxy type picks the reader: an IFdt3DtmProxy goes through
            // GetImageSourceByBitmap, any other proxy through the FDT 2 path. Either way, only the
            // Id of the first bitmap entry is used; with three entries, entries 1 and 2 are
            // ignored.
            return dtmProxy is IFdt3DtmProxy ? GetImageSourceByBitmap(dtmProxy, bitmaps[0], node) : GetImageSourceByFdt2Bitmap(dtmProxy, bitmaps[0], node);
        }

        private ImageSource GetImageSourceByBitmap(IDTMProxy dtmProxy, FdtBitmapInfo bitmap, MelmeNix.Application.Services.INetworkInfo node)
        {
            var dtmInformation = dtmProxy as IFdt3DtmProxy;

            // Any missing link in the chain gives null, and the node's large icon is used instead.
            var bitmapValue = dtmInformation?.FDTDTM?.DtmInformation?.GetFdtBitmap(bitmap.Id);
            if (bitmapValue == null)
            {
                return node.DtmLargeIcon;
            }

            // The raw bytes are decoded to a GDI+ Bitmap and then converted to a WPF image through
            // the ToWpfBitmap extension.
            return ByteArrayToBitmap(bitmapValue).ToWpfBitmap();
        }

        /// <summary>
        /// Returns null for a null or zero-length array; otherwise it decodes any image format that
        /// Image.FromStream recognises.
        /// </summary>
        private Bitmap ByteArrayToBitmap(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length == 0)
            {
                return null;
            }
            Bitmap bmp;
            using (MemoryStream ms = new MemoryStream(byteArray))
            {
                // The image is copied into a new Bitmap so it no longer depends on the stream
                // disposed after this block.
                bmp = new Bitmap(Image.FromStream(ms));
            }
            return bmp;
        }

        /// <summary>
        /// Mirrors GetImageSourceByBitmap for FDT 2 proxies. If the proxy is not an IFDT2DTMProxy,
        /// the cast gives null and the node's large icon is returned.
        /// </summary>
        private ImageSource GetImageSourceByFdt2Bitmap(IDTMProxy dtmProxy, FdtBitmapInfo bitmap, MelmeNix.Application.Services.INetworkInfo node)
        {
            var dtmInformation = dtmProxy as IFDT2DTMProxy;

            var bitmapValue = dtmInformation?.FDTDTM?.DtmInformation?.GetFdtBitmap(bitmap.Id);
            if (bitmapValue == null)
            {
                return node.DtmLargeIcon;
            }

            return ByteArrayToBitmap(bitmapValue).ToWpfBitmap();
        }
    }
}
