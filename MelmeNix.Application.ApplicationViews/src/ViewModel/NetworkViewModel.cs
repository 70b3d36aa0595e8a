/*
 * Backs the shared network tree view by exposing the project's node collection and the commands
 * the view binds to its events, and it keeps the tree's focused row and the project's active node
 * in step. Mouse events make the clicked node the project's active node. A double click then opens
 * the device or fetches its DTM info, and grid menu events lead to a custom context menu. Up and
 * Down keys freeze focus updates from key down until a delayed key up, buffering the last
 * requested node and committing it once. Project events drive HasNoProject, tree expansion and the
 * reset of search and filter, while Loaded registers the Delete and F2 shortcuts once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Cinch;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using MEFedMVVM.ViewModelLocator;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.ApplicationViews.View;
using MelmeNix.Application.ApplicationViews.View.Helper;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.View;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;
using DevExpress.Xpf.Mvvm;
using IMessageBoxService = MelmeNix.Application.Infrastructure.IMessageBoxService;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    [SuppressMessage(
        "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "All used types are necessary for this ViewModel")]
    [ExportViewModel("NetworkRegionViewModel")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class NetworkViewModel : EditableViewModel, IDisposable
    {
        
        /// <summary>
        /// Full type names of visual parts whose double clicks are ignored. They are matched
        /// against the clicked element's runtime type by exact string.
        /// </summary>
        private const string TextBoxViewFullName = "System.Windows.Controls.TextBoxView";
        private const string BorderFullName = "System.Windows.Controls.Border";
        private readonly ICursorStateService _cursorStateService;
        private readonly IDeviceCommands _deviceCommands;
        private readonly IMarshal _marshal;
        private readonly IEventDataExtractor _eventDataExtractor;
        private readonly IFdtProject _fdtProject;
        private readonly IKeyboardShortcutRegistry _keyboardShortcutRegistry;
        private readonly NetworkViewContextMenuBuilder _networkViewContextMenuBuilder;
        private readonly NetworkViewKeyUpAndDownDelayHelper _networkViewKeyUpAndDownDelayHelper;
        private readonly ICommand _removeDeviceCommandForShortCut;
        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ILocalizeService _localizeService;
        /// <summary>
        /// Set on each preview mouse down and cleared at the end of a grid menu event that runs to
        /// completion, so a grid menu is only handled after a mouse press.
        /// </summary>
        private bool _canMoveContextMenuItem;
        /// <summary>
        /// False between an Up or Down key down and its delayed key up. While it is false,
        /// FocusedNode only records requested nodes in _temporaryNetworkInfo.
        /// </summary>
        private bool _canFocusedNodeUpdate = true;

        private INetworkInfo _focusedNode;

        /// <summary>
        /// True when the last mouse press landed on a TextBox. It blocks the Delete shortcut, so
        /// editing text does not remove a device.
        /// </summary>
        private bool _isUsingSystemCommand;

        /// <summary>
        /// Built once per type and reused by each change notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs _focusedNodeArgs =
            ObservableHelper.CreateArgs<NetworkViewModel>(x => x.FocusedNode);

        private static readonly PropertyChangedEventArgs _hasNoProjectArgs =
            ObservableHelper.CreateArgs<NetworkViewModel>(x => x.HasNoProject);

        private static readonly PropertyChangedEventArgs _canRemoveColumnArgs =
            ObservableHelper.CreateArgs<NetworkViewModel>(x => x.CanRemoveColumn);

        /// <summary>
        /// Guards the shortcut registration in Loaded so Delete and F2 are registered once per
        /// instance, which matters because the export is shared.
        /// </summary>
        private bool _registeredShortcut;

        private bool _hasNoProject;
        
        private bool _canRemoveColumn;
        /// <summary>
        /// Column under the last opened grid menu; RemoveColumnMethod hides it.
        /// </summary>
        private ColumnBase _gridMenuColumn;

        /// <summary>
        /// Last node requested for focus, which PreviewKeyUp commits after key navigation.
        /// </summary>
        private INetworkInfo _temporaryNetworkInfo;

        [ImportingConstructor]
        public NetworkViewModel(IDeviceCommands deviceCommands,
            NetworkViewContextMenuBuilder networkViewContextMenuBuilder,
            NetworkViewKeyUpAndDownDelayHelper networkViewKeyUpAndDownDelayHelper,
            IFdtProject fdtProject,
            ITreeListAdapter treeListAdapter,
            IEventDataExtractor eventDataExtractor,
            IWindowsManagerService windowsManagerService,
            IKeyboardShortcutRegistry keyboardShortcutRegistry,
            ICursorStateService cursorStateService,
            IMarshal marshal,IUserSettingsExtension userSettingsExtension,
            IMessageBoxService messageBoxService, ILocalizeService localizeService)
        {
            _marshal = marshal;
            UserSettingsExtensionObject = userSettingsExtension;
            TreeListAdapter = treeListAdapter;
            _networkViewContextMenuBuilder = networkViewContextMenuBuilder;
            _networkViewKeyUpAndDownDelayHelper = networkViewKeyUpAndDownDelayHelper;
            _fdtProject = fdtProject;
            _eventDataExtractor = eventDataExtractor;
            // The tree shows the collection returned by the project's Nodes property.
            NetworkNodeInfos = _fdtProject.Nodes;
            _messageBoxService = messageBoxService;
            _localizeService = localizeService;

            // Project events drive HasNoProject, tree expansion and syncing of focus with the
            // active node.
            _fdtProject.ProjectGenerated += OnProjectGenerated;
            _fdtProject.ProjectClosed += OnFdtProject_ProjectClosed;
            _fdtProject.ActiveNodeChanged += OnFdtProject_ActiveNodeChanged;
            _fdtProject.NodeStructureChanged += OnFdtProject_NodeStructureChanged;
            _fdtProject.ProjectOpening += OnOpeningProject;

            ShowGridMenuCommand = new DelegateCommand<object>(OnShowGridMenuCommand);
            MouseDoubleClickCommand = new DelegateCommand<object>(OnMouseDoubleClickCommand);
            MouseRightButtonClickCommand = new DelegateCommand<object>(OnMouseRightClickCommand);
            NodeChangedCommand = new DelegateCommand<object>(OnNodeChangedCommand);
            PreviewMouseDownCommand = new DelegateCommand<object>(OnPreviewMouseDownCommand);
            RemoveColumnCommand = new DelegateCommand<object>(RemoveColumnMethod);
            LoadedCommand = new DelegateCommand<object>(Loaded);

            // The Delete shortcut wrapper puts the TextBox check of
            // CanExecuteRemoveDeviceCommandForShortCut in front of RemoveDevice.
            _removeDeviceCommandForShortCut = new DelegateCommand<object>(ExecuteRemoveDeviceCommandForShortCut,
                CanExecuteRemoveDeviceCommandForShortCut);
            // Node filtering, the filter popup and column sorting use the adapter's own commands.
            CustomNodeFilterCommand = treeListAdapter.CustomNodeFilterCommand;
            ShowFilterPopupCommand = treeListAdapter.ShowFilterPopupCommand;
            CustomColumnSortCommand = treeListAdapter.CustomColumnSortCommand;
            PreviewKeyDownCommand = new DelegateCommand<object>(PreviewKeyDown);
            PreviewKeyUpCommand = new DelegateCommand<object>(PreviewKeyUp);
            _deviceCommands = deviceCommands;
            _windowsManagerService = windowsManagerService;
            _keyboardShortcutRegistry = keyboardShortcutRegistry;
            _cursorStateService = cursorStateService;
            // Starts in the no-project state. The field is set directly, so no change notification
            // is raised here.
            _hasNoProject = true;
        }

        /// <summary>
        /// Hides the column whose header menu was opened; the menu item passes no parameter.
        /// </summary>
        private void RemoveColumnMethod(object parameter)
        {
            if (_gridMenuColumn != null)
            {
                _gridMenuColumn.Visible = false;
            }
        }

        /// <summary>
        /// Focuses the first row whose node AutomationId starts with the requested one, using
        /// ordinal comparison and depth-first order with parents before children. For a request of
        /// "Dev1", either "Dev1" or "Dev10" matches, whichever comes first. If no row matches, the
        /// focus stays as it is.
        /// </summary>
        private void OnTreeItemRequiredEvent(object sender, RowRequiredEventArgs rowRequiredEventArgs)
        {
            var allNodes = new List<TreeListNode>();
            GetAllNodes(TreeListAdapter.Tree.View.Nodes.ToList(), allNodes);
            foreach (var node in allNodes)
            {
            if ((node.Content is INetworkInfo networkInfo)
                && networkInfo.AutomationId.StartsWith(rowRequiredEventArgs.AutomationId, StringComparison.Ordinal))
                    {
                        TreeListAdapter.Tree.View.FocusedNode = node;
                        return;
                    }
            }
        }

        /// <summary>
        /// Appends every node of source, and recursively all of its children, to outPut in
        /// pre-order.
        /// </summary>
        private void GetAllNodes(List<TreeListNode> source, List<TreeListNode> outPut)
        {
            foreach (var item in source)
            {
                outPut.Add(item);
                if (item.HasChildren)
                {
                    GetAllNodes(item.Nodes.ToList(),outPut);
                }
            }
        }

        /// <summary>
        /// Leaves the no-project state as soon as opening starts, before the project is generated.
        /// </summary>
        private void OnOpeningProject(object sender, System.ComponentModel.CancelEventArgs args)
        {
            HasNoProject = false;
        }

        public ICommand PreviewKeyDownCommand { get; set; }
        public ICommand PreviewKeyUpCommand { get; set; }
        public ICommand CustomNodeFilterCommand { get; set; }

        public ICommand CustomColumnSortCommand { get; set; }

        /// <summary>
        /// Once updates are allowed, null values are ignored, so this setter never clears the
        /// focus. A new reference is stored, announced, and later pushed to the project's
        /// ActiveNode at ApplicationIdle priority. If ActiveNodeChanged then hands back the same
        /// node, the ReferenceEquals check ends the round trip.
        /// </summary>
        public INetworkInfo FocusedNode
        {
            get { return _focusedNode; }
            set
            {
                // During key navigation only the request is remembered; no notification or project
                // update happens.
                if (!_canFocusedNodeUpdate)
                {
                    _temporaryNetworkInfo = value;
                    return;
                }

                if (value == null)
                    return;

                if (!ReferenceEquals(_focusedNode, value))
                {
                    _temporaryNetworkInfo = value;
                    _focusedNode = value;

                    NotifyPropertyChanged(_focusedNodeArgs);

                    // The lambda reads _focusedNode when it runs, so if the focus moves again
                    // before idle, the latest node is the one applied.
                    _marshal.AsyncToUiThread(
                        () => { _fdtProject.ActiveNode = _focusedNode; }
                        , DispatcherPriority.ApplicationIdle);
                }
            }
        }

        public override bool IsUsingSystemCommand
        {
            get { return _isUsingSystemCommand; }
        }

        public bool HasNoProject
        {
            get { return _hasNoProject; }
            set
            {
                _hasNoProject = value;
                NotifyPropertyChanged(_hasNoProjectArgs);
            }
        }
        
        public bool CanRemoveColumn
        {
            get { return _canRemoveColumn; }
            set
            {
                _canRemoveColumn = value;
                NotifyPropertyChanged(_canRemoveColumnArgs);
            }
        }

        public IUserSettingsExtension UserSettingsExtensionObject { get; set; }

        public ICommand RemoveColumnCommand { set; get; }

        public ICommand LoadedCommand { set; get; }

        public ICommand MouseDoubleClickCommand { get; set; }

        public ICommand MouseRightButtonClickCommand { get; set; }

        public AddRangeObservableCollection<INetworkInfo> NetworkNodeInfos { get; private set; }

        public ICommand NodeChangedCommand { get; set; }

        public ICommand PreviewMouseDownCommand { get; set; }

        public ICommand ShowFilterPopupCommand { get; set; }

        public ICommand ShowGridMenuCommand { get; set; }

        public ITreeListAdapter TreeListAdapter { get; private set; }

        /// <summary>
        /// Clipboard checks and actions forward to the device commands with a null parameter.
        /// </summary>
        public override bool CanCopy()
        {
            return _deviceCommands.Copy.CanExecute(null);
        }

        public override bool CanCut()
        {
            return _deviceCommands.Cut.CanExecute(null);
        }

        public override bool CanPaste()
        {
            return _deviceCommands.Paste.CanExecute(null);
        }

        public override void Copy()
        {
            _deviceCommands.Copy.Execute(null);
        }

        public override void Cut()
        {
            _deviceCommands.Cut.Execute(null);
        }

        public override void Paste()
        {
            _deviceCommands.Paste.Execute(null);
        }

        /// <summary>
        /// Skips empty trees. For Up or Down it freezes FocusedNode updates and deselects the
        /// current node, so rows passed through during navigation are only buffered.
        /// </summary>
        private void PreviewKeyDown(object obj)
        {
            if (TreeListAdapter.Tree.VisibleRowCount == 0)
            {
                return;
            }

            var keyEventArgs = (obj as EventToCommandArgs).EventArgs as KeyEventArgs;
            
            if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Down)
            {
                _canFocusedNodeUpdate = false;
                FocusedNode.IsSelected = false;
            }
        }

        private void PreviewKeyUp(object eventToCommandArgs)
        {
            if (TreeListAdapter.Tree.VisibleRowCount == 0)
            {
                return;
            }

            // Runs through the delay helper's timer. Apps opens the context menu, while Up or Down
            // re-enables focus updates and commits one node.
            _networkViewKeyUpAndDownDelayHelper.StartDelayTimer(() =>
            {
                var keyEventArgs = (eventToCommandArgs as EventToCommandArgs).EventArgs as KeyEventArgs;

                if (keyEventArgs != null && keyEventArgs.Key == Key.Apps)
                {
                    ShowContextMenu();
                }

                if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Down)
                {
                    _canFocusedNodeUpdate = true;
                    // The tree's selected item wins over the buffered node when their DtmId values
                    // differ. For example, a buffer holding a device with DtmId A while the
                    // selection sits on B gives B.
                    if (TreeListAdapter.Tree.SelectedItem != null && _temporaryNetworkInfo != null && 
                        ((INetworkInfo)TreeListAdapter.Tree.SelectedItem).DtmId != _temporaryNetworkInfo.DtmId)
                    {
                        _temporaryNetworkInfo = (INetworkInfo)TreeListAdapter.Tree.SelectedItem;
                    }
                    // Setting FocusedNode after updates are back on notifies once and pushes a
                    // single active node change for the whole navigation.
                    FocusedNode = _temporaryNetworkInfo;
                    FocusedNode.IsSelected = true;
                }
            });
        }

        /// <summary>
        /// Declines while the last mouse press was in a TextBox, so the Delete key edits text there
        /// instead.
        /// </summary>
        private bool CanExecuteRemoveDeviceCommandForShortCut(object args)
        {
            if (IsUsingSystemCommand)
            {
                return false;
            }

            return _deviceCommands.RemoveDevice.CanExecute(null);
        }

        /// <summary>
        /// Closes the context menu's popup on any key except the arrows, Escape and Tab, which keep
        /// it open for navigation.
        /// </summary>
        private void ContextMenuPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right &&
                e.Key != Key.Escape && e.Key != Key.Tab)
            {
                ((Popup) ((FrameworkElement) sender).Parent).IsOpen = false;
            }
        }

        private void ExecuteRemoveDeviceCommandForShortCut(object obj)
        {
            _deviceCommands.RemoveDevice.Execute(null);
        }

        /// <summary>
        /// The shortcuts are scoped to the network tool window.
        /// </summary>
        private void Loaded(object obj)
        {
            if (!_registeredShortcut)
            {
            _registeredShortcut = true;

                _keyboardShortcutRegistry.RegisterShortcut(_windowsManagerService.NetWorkToolWindow.Scope,
                Key.Delete, _removeDeviceCommandForShortCut);
                _keyboardShortcutRegistry.RegisterShortcut(_windowsManagerService.NetWorkToolWindow.Scope,
                Key.F2, _deviceCommands.RenameDevice);
            
        }

            (TreeListAdapter.Tree as CustomTreeListControl).TreeItemRequiredEvent += OnTreeItemRequiredEvent;
        }

        /// <summary>
        /// Mirrors changes of the project's active node into the focused row. During key navigation
        /// this only buffers the node.
        /// </summary>
        private void OnFdtProject_ActiveNodeChanged(object sender, EventArgs e)
        {
            FocusedNode = _fdtProject.ActiveNode;
        }

        /// <summary>
        /// Expands every node after a structure change so that new devices are visible.
        /// </summary>
        private void OnFdtProject_NodeStructureChanged(object sender, EventArgs e)
        {
            TreeListAdapter.ExpandAllNodes();
        }

        /// <summary>
        /// Clears the search and filter text so the next project starts unfiltered, then shows the
        /// no-project state.
        /// </summary>
        private void OnFdtProject_ProjectClosed(object sender, EventArgs e)
        {
            TreeListAdapter.SearchString = string.Empty;
            TreeListAdapter.FilterString = string.Empty;
            HasNoProject = true;
        }

        /// <summary>
        /// Clicks on text box internals or borders are ignored. Otherwise the clicked row's node
        /// becomes the active node, and if the click resolved no node, the current active node is
        /// used.
        /// </summary>
        private void OnMouseDoubleClickCommand(object obj)
        {
            var args = obj as EventToCommandArgs;
            var frameworkElement = _eventDataExtractor.GetMouseOriginalSource(args);
            if (frameworkElement == null)
            {
                return;
            }

            if (frameworkElement.GetType().FullName.Equals(TextBoxViewFullName) ||
                frameworkElement.GetType().FullName.Equals(BorderFullName))
            {
                return;
            }

            var networkInfo = TreeListAdapter.ExtractNetworkInfo(frameworkElement.DataContext);
            if (networkInfo != null)
            {
                _fdtProject.ActiveNode = networkInfo;
            }

            // Nothing opens without an active node, or when its DTM is not installed.
            if (_fdtProject.ActiveNode == null || _fdtProject.ActiveNode.IsDtmNotInstalled)
            {
                return;
            }

            // Only cell or row clicks act. A node without a DtmId gets its DTM info fetched,
            // otherwise its default GUI opens, and the mouse event is then marked handled.
            if (frameworkElement.DataContext is GridCellData || frameworkElement.DataContext is RowData)
            {
                if (string.IsNullOrWhiteSpace(_fdtProject.ActiveNode.DtmId))
                {
                    _deviceCommands.GetDtmInfo.Execute(null);
                }
                else
                {
                    _deviceCommands.OpenDeviceDefaultGui.Execute(new EventArgs());
                }

                ((MouseEventArgs)args.EventArgs).Handled = true;
            }
        }

        /// <summary>
        /// Makes the node under the cursor the active node and marks the mouse event handled.
        /// </summary>
        private void OnMouseRightClickCommand(object obj)
        {
            var args = obj as EventToCommandArgs;
            var frameworkElement = _eventDataExtractor.GetMouseOriginalSource(args);
            if (frameworkElement != null)
            {
                var networkInfo = TreeListAdapter.ExtractNetworkInfo(frameworkElement.DataContext);
                if (networkInfo != null)
                {
                    _fdtProject.ActiveNode = networkInfo;
                }

                var mouseArgs = args.EventArgs as MouseButtonEventArgs;
                if (mouseArgs != null)
                {
                    mouseArgs.Handled = true;
                }
            }
        }

        /// <summary>
        /// When a node is added under a collapsed parent, the parent's whole subtree is expanded so
        /// the new node shows.
        /// </summary>
        private void OnNodeChangedCommand(object obj)
        {
            var args = (obj as EventToCommandArgs).EventArgs as TreeListNodeChangedEventArgs;
            if (args != null && args.ChangeType == NodeChangeType.Add && args.Node.ParentNode != null &&
                !args.Node.ParentNode.IsExpanded)
            {
                args.Node.ParentNode.ExpandAll();
            }
        }

        /// <summary>
        /// Arms the grid menu handler and records whether the press hit a TextBox, judged by its
        /// type name containing "TextBox"; that flag is what IsUsingSystemCommand returns.
        /// </summary>
        private void OnPreviewMouseDownCommand(object obj)
        {
            var args = obj as EventToCommandArgs;
            _canMoveContextMenuItem = true;

            var routedEventArgs = args.EventArgs as RoutedEventArgs;
            if (routedEventArgs != null && routedEventArgs.OriginalSource.GetType().Name.Contains("TextBox"))
            {
                _isUsingSystemCommand = true;
                return;
            }

            _isUsingSystemCommand = false;
        }

        private void OnProjectGenerated(object sender, EventArgs e)
        {
            TreeListAdapter.ExpandAllNodes();
            HasNoProject = false;
        }

        /// <summary>
        /// Acts at most once per mouse press. The flag set by OnPreviewMouseDownCommand is cleared
        /// at the end, but the early returns after the gate leave it set.
        /// </summary>
        private void OnShowGridMenuCommand(object obj)
        {
            var args = obj as EventToCommandArgs;

            if (!_canMoveContextMenuItem)
            {
                return;
            }

            var gridMenuArgs = args.EventArgs as GridMenuEventArgs;

            if (gridMenuArgs == null)
            {
                return;
            }

            // Remembers the column for RemoveColumnCommand.
            _gridMenuColumn = gridMenuArgs.MenuInfo.Column;

            var treeListControl = gridMenuArgs.Source.Parent as TreeListControl;
            CanRemoveColumn = true;
            if (treeListControl != null)
            {
                // The last visible column cannot be hidden: with exactly one visible column,
                // CanRemoveColumn becomes false.
                if (treeListControl.Columns.Count(column => column.Visible) == 1)
                {
                    CanRemoveColumn = false;
                }
            }

            // Filter row cells keep the grid's own menu.
            if (gridMenuArgs.TargetElement is FilterCellContentPresenter)
            {
                return;
            }

            // Row cells get the custom device menu. The keyboard is made the most recent input
            // device first.
            if (gridMenuArgs.MenuType == GridMenuType.RowCell)
            {
                SetKeyboardAsPrimaryInputDevice();
                ShowContextMenu();
            }

            var treeListView = gridMenuArgs.OriginalSource as TreeListView;
            if (treeListView == null)
            {
                return;
            }

            var hitInfo = treeListView.CalcHitInfo(gridMenuArgs.TargetElement as DependencyObject);
            if (hitInfo == null)
            {
                return;
            }

            // For this one row handle value, the grid's menu event is marked handled.
            if (hitInfo.RowHandle == -999997)
            {
            gridMenuArgs.Handled = true;
            }

            _canMoveContextMenuItem = false;
        }

        /// <summary>
        /// Reads the mouse position before the menu is built. The menu is built under a wait cursor
        /// and opened only if the builder returns one.
        /// </summary>
        private void ShowContextMenu()
        {
            var point = System.Windows.Forms.Control.MousePosition;
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                var contextMenu = _networkViewContextMenuBuilder.CreateContextMenuItems();
                if (contextMenu != null)
                {
                    contextMenu.SetValue(AutomationProperties.AutomationIdProperty, AutomationId.ContextMenu.ContextMenuElements.NetworkNodeContextMenu);
                    contextMenu.IsOpen = true;
                
                contextMenu.PointToScreen(new System.Windows.Point
                {
                    X = point.X,
                    Y = point.Y
                });

                    // Key presses close the menu through ContextMenuPreviewKeyDown. StaysOpen
                    // keeps it open when it loses mouse capture.
                    contextMenu.PreviewKeyDown += ContextMenuPreviewKeyDown;
                    contextMenu.StaysOpen = true;
                }
            });
        }

        /// <summary>
        /// Uses reflection to write the primary keyboard device into InputManager's non-public
        /// _mostRecentInputDevice field, so the current InputManager reports the keyboard as the
        /// most recent input device.
        /// </summary>
        private void SetKeyboardAsPrimaryInputDevice()
        {
            var mostRecentInputDeviceField = typeof(InputManager)
                .GetMember("_mostRecentInputDevice", MemberTypes.Field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance)[0] as
                    FieldInfo;

            if (mostRecentInputDeviceField != null)
            {
                mostRecentInputDeviceField.SetValue(InputManager.Current,
                    InputManager.Current.PrimaryKeyboardDevice);
            }
        }
        
         // Implementation of IDisposable.
        public void Dispose()
        {
            Dispose(true);
            
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the delay helper is released, and a false argument does nothing.
        /// </summary>
        private void Dispose(bool dispose)
        {
            if (!dispose)
            {
                return;
            }
            
            _networkViewKeyUpAndDownDelayHelper.Dispose();
        }
    }
}
