/*
 * Keeps the docked DTM document windows and tool windows in step with the project's active node.
 * When the active node changes, it optionally hides the windows of other DTMs and reorders the
 * selected DTM's windows. It then activates the window last used for that node, or falls back to
 * the device catalogue, general info or another tool window. Clicks on tool windows and DTM
 * document windows are caught through class handlers. They record which window the node last used
 * and, for a DTM window, can switch the active node. The click flags kept on the windows manager
 * service and the per-node last-active window id are the shared state read back on the next node
 * change.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Shared creation policy makes one instance per MEF container, so the subscriptions and class
    /// handlers made in the constructor are made once for that instance.
    /// </summary>
    [Export(typeof(IDtmuiSelectionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DtmuiSelectionManager : IDtmuiSelectionManager
    {
        private readonly ICursorStateService _cursorStateService;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IDockSiteHelper _dockSiteHelper;
        private readonly IFdtProject _fdtProject;
        private readonly ILocalizeService _localizeService;
        private readonly IMarshal _marshal;
        private readonly IProjectActiveNodeService _projectActiveNodeService;
        private readonly IProjectService _projectService;
        private readonly IUserSettings _userSettings;
        private readonly IWindowsManagerService _windowsManagerService;
        /// <summary>
        /// True after construction and after a project is created or opened; while true, node
        /// changes only show the device catalogue, and it is cleared only once a NetworkRootNode
        /// becomes active.
        /// </summary>
        private bool _firstTimeForProject;
        /// <summary>
        /// Written and read only by ShowSelectedDeviceOnly, holding the DtmId whose windows were
        /// last left visible.
        /// </summary>
        private string _selectedDtm;

        [ImportingConstructor]
        public DtmuiSelectionManager(IUserSettings userSettings, IWindowsManagerService windowsManagerService, IFdtProject fdtProject
            , IProjectActiveNodeService projectActiveNodeService, IMarshal marshal, ICursorStateService cursorStateService
            , IDockSiteHelper dockSiteHelper, IDesktopFrameManager desktopFrameManager, ILocalizeService localizeService
            , IProjectService projectService)
        {
            _userSettings = userSettings;
            _windowsManagerService = windowsManagerService;
            _fdtProject = fdtProject;
            _dockSiteHelper = dockSiteHelper;
            
            _projectActiveNodeService = projectActiveNodeService;
            _marshal = marshal;
            _cursorStateService = cursorStateService;
            _desktopFrameManager = desktopFrameManager;
            _localizeService = localizeService;
            _projectService = projectService;

            // These subscriptions are the entry points: node changes, window closing, project
            // create/open and the default DTM UI being opened all route into the private methods
            // below.
            _projectActiveNodeService.ActiveNodeChanged += OnProjectActiveNodeServiceActiveNodeAdded;
            _dockSiteHelper.WindowClosed += DockingWindowClosed;
            _projectService.Events.CreateProject += OnCreateProject;
            _projectService.Events.OpenProject += OnOpenProject;
            _windowsManagerService.DefaultDtmUiOpened += OnDefaultDtmUiOpened;
            // RegisterClassHandler attaches to the type rather than to one window, so every
            // ToolWindow and DtmDocumentWindow reports PreviewMouseDown here, before the window
            // itself handles the tunnelling click.
            EventManager.RegisterClassHandler(typeof(ToolWindow), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(OnToolWindowClick));
            EventManager.RegisterClassHandler(typeof(DtmDocumentWindow), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(OnDtmDocumentWindowClick));

            // Clears both click flags, so the first node change does not take either the device
            // catalogue or the general info branch from a stale flag.
            SetClickState(false,false);
            _firstTimeForProject = true;
        }

        /// <summary>
        /// Backed by user settings; the setter queues UpdateDtmUiSelection on the UI thread instead
        /// of running it inline, so hiding or restoring windows happens asynchronously to the
        /// caller.
        /// </summary>
        public bool ShowSelectedDeviceUiOnly
        {
            get { return _userSettings.ShowSelectedDeviceUiOnly; }
            set
            {
                _userSettings.ShowSelectedDeviceUiOnly = value;
                _marshal.AsyncToUiThread(UpdateDtmUiSelection);
                _userSettings.Save();
            }
        }

        private void ActiveDtmRelatedWindow()
        {
            // Right after a project is created or opened, the device catalogue is selected
            // regardless of the active node until the network root node is reached.
            if (_firstTimeForProject)
            {
                SelectDeviceCatalogueTab();
                if (_fdtProject.ActiveNode is NetworkRootNode)
                {
                    _firstTimeForProject = false;
                }
                return;
            }

            if (_fdtProject.ActiveNode == null)
            {
                SelectGeneralNodeTab();
                return;
            }

            Guid lastActiveUniqueId = _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId;

            // Only a visible window counts, so a window collapsed by the selected-device filter
            // cannot be reactivated here.
            DockingWindow window = GetDockingWindows().FirstOrDefault(d => d.UniqueId == lastActiveUniqueId && d.IsVisible);

            // Priority order: the node's remembered window, then a remembered device catalogue
            // click, then a general info click, and finally a choice based on the current ribbon
            // tab.
            if (lastActiveUniqueId != Guid.Empty && window != null)
            {
                window.Activate(true);
            }
            else if (_windowsManagerService.LastClickDeviceCatalogue)
            {
                SelectDeviceCatalogueTab();
            }
            else if (_windowsManagerService.LastClickGeneralInfo)
            {
                SelectGeneralNodeTab();
            }
            else
            {
                ActiveOtherTab();
            }
        }

        private void ActiveOneToolWindow()
        {
            if (ActiveWindowInDocumentSpace(_windowsManagerService.DeviceCatalogToolWindow))
            {
                return;
            }

            if (ActiveWindowInDocumentSpace(_windowsManagerService.GeneralInfoToolWindow))
            {
                return;
            }
            // Last resort when neither fixed tool window is open: the first visible, open
            // ToolWindow among the documents is activated, and nothing happens if there is none.
            DockingWindow activeWin = GetDockingWindows().OfType<ToolWindow>().FirstOrDefault(window => window.Visibility == Visibility.Visible && window.IsOpen);
            if (activeWin != null)
            {
                activeWin.Activate(true);
            }
        }

        private void ActiveOtherTab()
        {
            IMainWindow mainWindow = _desktopFrameManager.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            Ribbon mainRibbon = mainWindow.Window.FindChildControlByName("MainRibbon") as Ribbon;
            if (mainRibbon == null)
            {
                return;
            }

            // The selected ribbon tab's Tag text is compared with the localized Topology caption;
            // a match selects the device catalogue, any other tab selects general info.
            if (mainRibbon.SelectedTab.Tag.ToString() == _localizeService.GetLocalizedStringByKey(ResourceCategory.ToolWindow, "RibbonTab_Text_Topology"))
            {
                SelectDeviceCatalogueTab();
            }
            else
            {
                SelectGeneralNodeTab();
            }
        }

        /// <summary>
        /// Returns false without side effects for a closed window; an open one is moved to index 0
        /// first, so it is brought to the front as it is activated.
        /// </summary>
        private bool ActiveWindowInDocumentSpace(IToolWindow window)
        {
            if (!window.IsOpen)
            {
                return false;
            }
            window.MoveToIndex(0);
            window.Activate();
            return true;
        }

        private void BringDefaultWindowToFront()
        {
            if (_fdtProject.ActiveNode == null)
            {
                return;
            }

            string activeNodeDtmId = _fdtProject.ActiveNode.DtmId;
            // Online is decided by the node's State cast to int being greater than 2, and it
            // selects whether the offline or online default window is wanted.
            bool online = (int)_fdtProject.ActiveNode.State > 2;
            // Among the active DTM's windows marked as default for the current mode, the one with
            // the latest LastActiveTime wins.
            DtmDocumentWindow defaultWindow = GetDtmDocumentWindows()
                .ToArray()
                .Where(win => win.DtmId == activeNodeDtmId)
                .Where(win => win.OfflineDefault && !online || win.OnlineDefault && online)
                .OrderByDescending(win => win.LastActiveTime)
                .FirstOrDefault();
            
            if (defaultWindow != null)
            {
                defaultWindow.Activate();
                SetClickState(false,false);
                // Remembering the id lets ActiveDtmRelatedWindow reactivate this window the next
                // time the node becomes active.
                _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = defaultWindow.UniqueId;
            }
        }

        private void DockingWindowClosed(object sender, DockingWindowEventArgs e)
        {
            if (_fdtProject != null && _fdtProject.ActiveNode != null)
            {
                // The closed window is excluded by UniqueId, and ordering ascending by
                // LastActiveTime means the least recently active remaining window of the node's
                // DTM is chosen.
                DtmDocumentWindow dtmWindow = GetDtmDocumentWindows()
                    .OrderBy(window => window.LastActiveTime)
                    .FirstOrDefault(window => window.DtmId == _fdtProject.ActiveNode.DtmId && window.UniqueId != e.Window.UniqueId);
                
                if (dtmWindow != null)
                {
                    dtmWindow.Activate(true);
                    _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = dtmWindow.UniqueId;
                    return;
                }
            }

            ActiveOneToolWindow();
        }

        
        private System.Collections.Generic.IEnumerable<DockingWindow> GetDockingWindows()
        {
            return _windowsManagerService.Documents;
        }

        private System.Collections.Generic.IEnumerable<DtmDocumentWindow> GetDtmDocumentWindows()
        {
            // ToList takes a snapshot, so callers can change visibility or order while iterating
            // without enumerating the live collection.
            return _windowsManagerService.DocumentWindows.OfType<DtmDocumentWindow>().ToList();
        }

        private void HideOtherDtmWindows(string dtmId)
        {
            foreach (DtmDocumentWindow window in GetDtmDocumentWindows())
            {
                // Every DTM window is set; one whose DtmId differs, including a null id, is
                // collapsed, and matching ones are made visible again.
                SetVisibility(window, window.DtmId == dtmId);
            }
        }

        private void OnActivatedNodeChanged()
        {
            if (ShowSelectedDeviceUiOnly)
            {
                ShowSelectedDeviceOnly();
            }

        
            ActiveDtmRelatedWindow();

            if (_windowsManagerService.NetWorkToolWindow.IsOpen)
            {
                _windowsManagerService.NetWorkToolWindow.Activate();
            }

        }

        

        private void OnCreateProject(object sender)
        {
            _firstTimeForProject = true;
        }

        private void OnDefaultDtmUiOpened(object sender, EventArgs e)
        {
            BringDefaultWindowToFront();
        }

        private void OnDtmDocumentWindowClick(object sender, RoutedEventArgs e)
        {
            DtmDocumentWindow documentWindow = sender as DtmDocumentWindow;
            if (documentWindow == null)
            {
                return;
            }
            // DtmId is compared case-sensitively here, but the node lookup below ignores case, so
            // an id differing only in case still finds and reassigns the node.
            if (_fdtProject.ActiveNode == null || documentWindow.DtmId != _fdtProject.ActiveNode.DtmId)
            {
                // If no node has this DtmId, the active node and click flags stay unchanged.
                INetworkInfo networkInfo = _fdtProject.Nodes.FirstOrDefault(node => string.Equals(node.DtmId, documentWindow.DtmId, StringComparison.OrdinalIgnoreCase));

                if (networkInfo != null)
                {
                    _fdtProject.ActiveNode = networkInfo;
                    SetClickState(false, false);
                    _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = documentWindow.UniqueId;
                }
            }
            else
            {
                SetClickState(false, false);
                _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = documentWindow.UniqueId;
            }
        }

        private void OnOpenProject(object sender)
        {
            _firstTimeForProject = true;
        }

        private void OnProjectActiveNodeServiceActiveNodeAdded(object sender,EventArgs e)
        {
            // The node change is marshalled asynchronously to the UI thread, and the whole update
            // runs under the waiting cursor.
            _marshal.AsyncToUiThread(() => _cursorStateService.ExecuteWithWaitingStateCursor(OnActivatedNodeChanged));
        }

        private void OnToolWindowClick(object sender, RoutedEventArgs e)
        {
            ToolWindow window = sender as ToolWindow;
            if (window == null)
            {
                return;
            }

            // Only the general info and device catalogue tool windows set a click flag, each
            // clearing the other; clicks on any other tool window are ignored.
            if (window.UniqueId == _windowsManagerService.GeneralInfoToolWindow.ToolWindow.UniqueId)
            {
                if (_fdtProject.ActiveNode != null)
                {
                    SetClickState(false, true);
                    _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = window.UniqueId;
                }
            }
            else if (window.UniqueId == _windowsManagerService.DeviceCatalogToolWindow.ToolWindow.UniqueId)
            {
                if (_fdtProject.ActiveNode != null)
                {
                    SetClickState(true, false);
                    _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = window.UniqueId;
                }
            }
        }


        private void RestoreHiddenDtmUis()
        {
            foreach (DtmDocumentWindow window in GetDtmDocumentWindows())
            {
                // Windows with an empty DtmId are skipped and keep whatever visibility they have.
                if (!string.IsNullOrEmpty(window.DtmId))
                {
                    SetVisibility(window, true);
                }
            }
        }

        private void SelectDeviceCatalogueTab()
        {
            DockingWindow deviceCatalog = GetDockingWindows().FirstOrDefault(window => Equals(window, _windowsManagerService.DeviceCatalogToolWindow.ToolWindow));
            if (deviceCatalog != null)
            {
                deviceCatalog.Activate(true);
            }
            else { ActiveOneToolWindow(); }
        }

        private void SelectGeneralNodeTab()
        {
            DockingWindow generalNode = GetDockingWindows().FirstOrDefault(window => Equals(window, _windowsManagerService.GeneralInfoToolWindow.ToolWindow));
            if (generalNode != null)
            {
                generalNode.Activate(true);
            }
            else { ActiveOneToolWindow(); }
        }

        /// <summary>
        /// The two flags are stored on the windows manager service, so they are shared with other
        /// users of that service; calls from this class never set both.
        /// </summary>
        private void SetClickState(bool lastClickDeviceCatalogue, bool lastClickGeneralInfo)
        {
            _windowsManagerService.LastClickDeviceCatalogue = lastClickDeviceCatalogue;
            _windowsManagerService.LastClickGeneralInfo = lastClickGeneralInfo;
        }

        private void SetVisibility(DockingWindow window, bool visible)
        {
            // Collapsed removes the window from layout, and the content is given the same value so
            // it is hidden with its host.
            window.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            FrameworkElement content = window.Content as FrameworkElement;
            if (content != null)
            {
                content.Visibility = window.Visibility;
            }
        }

        private void ShowSelectedDeviceOnly()
        {
            if (_fdtProject.ActiveNode == null)
            {
                return;
            }

            _selectedDtm = _fdtProject.ActiveNode.DtmId;
            // The notification flag is turned off only for the hide and reorder steps and turned
            // back on afterwards.
            _windowsManagerService.DockSiteHelper.CanRaiseLastActiveDocumentChanged = false;
            HideOtherDtmWindows(_selectedDtm);
            SortDtmUiByTheirLastActiveTime(_selectedDtm);
            _windowsManagerService.DockSiteHelper.CanRaiseLastActiveDocumentChanged = true;
        }

        private void SortDtmUiByTheirLastActiveTime(string dtmId)
        {
            // DTM windows are placed starting at the index returned after sorting the tool
            // windows, so they come after them.
            int idx = _windowsManagerService.SortToolWindows();

            var dtmDocumentWindows = GetDtmDocumentWindows()
                .Where(x => x.DtmId == dtmId).ToList();

            // Sorted oldest first, then walked from the end: with times 1, 2, 3 and idx 4, the
            // window with time 3 goes to index 4, time 2 to 5 and time 1 to 6.
            dtmDocumentWindows.Sort((x, y) =>
                x.LastActiveTime.CompareTo(y.LastActiveTime));

            // We need to move to index in ascending order to put focused window at the front.
            for (int i = dtmDocumentWindows.Count - 1; i >= 0; i--)
            {
                dtmDocumentWindows[i].MoveToIndex(idx);
                ++idx;
            }
        }

        private void UpdateDtmUiSelection()
        {
            if (_fdtProject.ActiveNode == null)
            {
                return;
            }

            // With the filter off, every DTM window that has an id is made visible again; with no
            // active node neither branch runs.
            if (!ShowSelectedDeviceUiOnly)
            {
                RestoreHiddenDtmUis();
                return;
            }

            ShowSelectedDeviceOnly();
        }
    }
}
