/*
 * Manages tool windows and document windows for the engineering frame. The constructor registers
 * the manager as three services and reserves message IDs. The frame then attaches its docking and
 * tabbed MDI managers and calls Initialize, which adds the window actions and hooks the events of
 * the frame, the event manager, the window collection and other services. Windows are created and
 * found through ENGWindowCreatorManager, while the manager keeps its own list of tool windows.
 * Changes are reported through the DFLToolWindowEvents and ENGDocumentWindowEvents objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools.XPMenus;

using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.CustomiseManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopServices.WindowManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// The window manager of the engineering desktop: the tool window, document window and window
    /// manager services in one. Tool windows dock, float and auto-hide through the docking manager;
    /// documents are MDI children of the frame, shown as tabs while the MDI style is tabbed. The
    /// window menu's actions live in the manager's own desktop object pool.
    /// </summary>
    public partial class ENGWindowManager : DFLWindowManager, IToolWindowManager, IDocumentWindowManager, IDisposable, IWindowManager
    {
        #region fields

        /// <summary>
        /// The persistence section of the desktop options (DFLConfigurationFileLoader), which holds
        /// the MDI style.
        /// </summary>
        private readonly string _persistGUID = "0D0157BF-69A0-472f-96DA-6767299AF878";

        /// <summary>
        /// Message IDs reserved from the thread-safe event manager in the constructor;
        /// WINDOWACTIVATED_MSG is posted when an MDI child is activated, and the internal ones can
        /// be posted from elsewhere in the assembly.
        /// </summary>
        private readonly int WINDOWACTIVATED_MSG;
        private readonly int TOOLWINDOWACTIVATED_MSG;
        internal readonly int TOOLWINDOWSHOW_MSG;
        internal readonly int TOOLWINDOWACTIVATE_MSG;

        private readonly ENGFrameWindow _frame;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IThreadSafeEventManager _eventManager;
        private readonly ENGWindowCreatorManager _windowCreatorManager;
        private readonly DesktopObjectPool _desktopObjectPool;
        private AssemblyResourceDescription _resourceDescription;
        /// <summary>
        /// Replaced by AttachDockingManager, which may run more than once.
        /// </summary>
        private ENGDockingManager _dockingManager;
        private ENGTabbedMDIManager _tabbedMDIManager;

        private readonly DFLToolWindowEvents _toolWindowEvents = new DFLToolWindowEvents();
        private readonly ENGDocumentWindowEvents _documentWindowEvents = new ENGDocumentWindowEvents();

        /// <summary>
        /// Every registered tool window, including those whose creation is delayed;
        /// CreateToolWindowFromDesktopObject keeps duplicates out.
        /// </summary>
        private readonly List<ToolWindow> _toolWindows = new List<ToolWindow>();
        /// <summary>
        /// The default active state of each tool window, recorded once by
        /// AdjustTempActiveToolWindows.
        /// </summary>
        private readonly Dictionary<ToolWindow, bool> _defaultActiveStateDictionary = new Dictionary<ToolWindow, bool>();

        /// <summary>
        /// TDI while documents are tabs, SDI for classic MDI windows.
        /// </summary>
        private DocumentWindowMDIStyle _mdiStyle;
        private bool _freeze;
        private uint _autoHideShowInterval;
        private Size _mdiContainerSize;

        private ToolWindow _activeToolWindow;
        /// <summary>
        /// Fallback for ActiveDocument when the frame's active MDI child gives no known window.
        /// </summary>
        private Control _activeDocumentWindow;
        private Window _previouslyActive;
        private Form _displayedModalForm;
        private BarItem _MDIFormDockableBarItem;

        private ActionGroup _actionGroupWinMgt;
        private Callalor.DDP.DesktopObjects.Actions.ContextMenu _toolWindowContextMenu;
        private ToggleStateAction _mdiIsTabbedToggleAction;
        private ToggleStateAction _dockableToggleStateAction;
        private ToggleStateAction _floatingToggleStateAction;
        private ToggleStateAction _autohideToggleStateAction;
        private CommandAction _hideCommandAction;
        private CommandAction _autoHideAllCommandAction;
        private CommandAction _resetWindowLayoutCommandAction;
        private CommandAction _nextDocCommand;
        private CommandAction _closeWindow;
        private CommandAction _cascade;
        private CommandAction _tileHorizontally;
        private CommandAction _tileVertically;
        private CommandAction _newHorizontalTabGroup;
        private CommandAction _newVerticalTabGroup;
        private CommandAction _closeAllDocuments;

        private bool _restoringLayout;
        private bool _toolWindowActivated;
        private bool _documentWindowActivated;
        /// <summary>
        /// True while CreateToolWindowFromDesktopObject is creating a window; it is reset even when
        /// creation throws.
        /// </summary>
        private bool _creatingToolWindow;
        private bool _inSetToolWindowActionStates;
        private bool _actionStatesSetInExpand;
        private bool _ignoreSave;
        private bool _disposed;

        #endregion

        #region construction

        /// <summary>
        /// Registers the manager as tool window, document window and window manager service and
        /// builds its desktop object pool; the docking and tabbed MDI managers are handed in by the
        /// frame afterwards (AttachDockingManager, AttachTabbedMDIManager), then Initialize runs.
        /// </summary>
        public ENGWindowManager(ENGFrameWindow frame)
        {
            _frame = frame;
            _desktopFrameManager = frame.DesktopFrameManager;
            _eventManager = ServiceManager.GetInstance().QueryService(ThreadSafeEventManagerService.GUID) as IThreadSafeEventManager;

            // The event manager must be available here, because the message IDs are taken from it
            // first.
            WINDOWACTIVATED_MSG = _eventManager.GenerateMessageID();
            TOOLWINDOWACTIVATED_MSG = _eventManager.GenerateMessageID();
            TOOLWINDOWSHOW_MSG = _eventManager.GenerateMessageID();
            TOOLWINDOWACTIVATE_MSG = _eventManager.GenerateMessageID();

            // "1" in the configuration selects classic MDI windows, anything else tabbed documents.
            _mdiStyle = frame.ConfigurationFileLoader.MDIStyle ? DocumentWindowMDIStyle.SDI : DocumentWindowMDIStyle.TDI;

            ServiceManager.GetInstance().RegisterService(ToolWindowManagerService.GUID, this);
            ServiceManager.GetInstance().RegisterService(DocumentWindowManagerService.GUID, this);
            ServiceManager.GetInstance().RegisterService(WindowManagerService.GUID, this);

            _windowCreatorManager = new ENGWindowCreatorManager(this);

            // The pool is only built here; it is handed to the pool manager at the end of
            // Initialize.
            _desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            _desktopObjectPool.GUID = DocumentWindowManagerService.DesktopObjectPoolGUID;
            CreateResourceDescription();
        }

        /// <summary>
        /// Builds the window menu's actions, hooks the events of the frame, the other managers and
        /// the window collection, and creates the manager's desktop object pool.
        /// </summary>
        internal void Initialize()
        {
            AddMDIMenuItem();
            AddNextDocumentCommand();
            AddCloseWindowCommand();
            AddFullScreenToolbar();
            AddToolWindowMenuItems();
            AddDocumentWindowMenuItems();

            // Handlers are added here and not in the constructor, so Initialize has to run once; a
            // second call would subscribe every handler twice.
            _frame.MdiChildActivate += new EventHandler(_frame_MdiChildActivate);

            // The desktop frame manager, modal form manager, customise manager and persistence
            // manager are hooked only when present; the pool manager is used without a check.
            if (_desktopFrameManager != null)
            {
                _desktopFrameManager.Events.DesktopStarted += new EventHandler(DesktopFrameManagerStartedEventHandler);
                _desktopFrameManager.Events.DesktopFrameStyleChanged += new DesktopFrameStyleChangedEventHandler(DesktopFrameStyleChangedEventHandler);
            }

            _eventManager.Events.MessageReceived += new MessageRecievedHandler(Events_MessageReceived);

            _windowCreatorManager.WindowCreatorsCollection.DocumentWindowGotFocus += new DocumentWindowGotFocusEventHandler(windowCollection_DocumentWindowGotFocus);
            _windowCreatorManager.WindowCreatorsCollection.ToolWindowGotFocus += new ToolWindowGotFocusEventHandler(windowCollection_ToolWindowGotFocus);
            _windowCreatorManager.WindowCreatorsCollection.DocumentWindowLostFocus += new DocumentWindowLostFocusEventHandler(windowCollection_DocumentWindowLostFocus);
            _windowCreatorManager.WindowCreatorsCollection.ToolWindowLostFocus += new ToolWindowLostFocusEventHandler(windowCollection_ToolWindowLostFocus);

            IModalFormManager modalFormManager = ServiceManager.GetInstance().QueryService(ModalFormManagerService.GUID) as IModalFormManager;
            if (modalFormManager != null)
            {
                modalFormManager.Events.ModalFormCreated += new Callalor.DDP.DesktopServices.ModalFormManager.ModalFormCreatedEventHandler(ModalFormCreated);
                modalFormManager.Events.ModalFormClosed += new Callalor.DDP.DesktopServices.ModalFormManager.ModalFormClosedEventHandler(ModalFormClosed);
            }

            ICustomiseManager customiseManager = ServiceManager.GetInstance().QueryService(CustomiseManagerService.GUID) as ICustomiseManager;
            if (customiseManager != null)
            {
                customiseManager.EnterCustomiseMode += new EnterCustomiseModeEventHandler(EnterCustomiseMode);
            }

            IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            if (persistenceManager != null)
            {
                persistenceManager.AddEventHandler(_persistGUID, new LayoutSavedEventHandler(SavedEventHandler));
            }

            IDesktopObjectPoolManager poolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            // The pool is handed over after the window actions have been built.
            poolManager.CreateDesktopObjectPool(_desktopObjectPool);
        }

        /// <summary>
        /// Takes over a (new) docking manager of the frame.
        /// </summary>
        internal void AttachDockingManager(ENGDockingManager dockingManager)
        {
            // The previous docking manager is unhooked first, so a replaced one no longer calls
            // into this manager.
            DetachFromDockingManagerEvents();
            _dockingManager = dockingManager;
            AttachToDockingManagerEvents();
        }

        /// <summary>
        /// Takes over a (new) tabbed MDI manager of the frame.
        /// </summary>
        internal void AttachTabbedMDIManager(ENGTabbedMDIManager tabbedMDIManager)
        {
            _tabbedMDIManager = tabbedMDIManager;
            // The container size at attach time becomes the starting value of _mdiContainerSize.
            _mdiContainerSize = _tabbedMDIManager.MDIContainerSize;
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does the work; SuppressFinalize tells the GC that no finalization is
            // needed afterwards.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region internal properties

        internal ENGFrameWindow ParentFrameWindow
        {
            get { return _frame; }
        }

        internal ENGWindowCreatorManager WindowCreatorManager
        {
            get { return _windowCreatorManager; }
        }

        /// <summary>
        /// True while documents are shown as tabs.
        /// </summary>
        internal bool IsTabbedMDI
        {
            get { return _mdiStyle == DocumentWindowMDIStyle.TDI; }
        }

        /// <summary>
        /// True while the tool window events are held back.
        /// </summary>
        internal bool SuppressEvents
        {
            get { return _toolWindowEvents.SuppressEvents; }
        }

        #endregion

        #region tool windows

        internal void CreateToolWindowFromDesktopObject(ToolWindow toolWindow, bool active)
        {
            // Delay is allowed by default, so an inactive tool window is only registered here.
            CreateToolWindowFromDesktopObject(toolWindow, active, true);
        }

        /// <summary>
        /// Registers the tool window and creates its window. An inactive window is only marked as
        /// delayed while allowDelay is set; it is created when it is shown, activated, docked or
        /// attached.
        /// </summary>
        internal void CreateToolWindowFromDesktopObject(ToolWindow toolWindow, bool active, bool allowDelay)
        {
            // Creating an already registered window again does not add it twice.
            if (!_toolWindows.Contains(toolWindow))
            {
                _toolWindows.Add(toolWindow);
            }

            ENGToolWindow engToolWindow = toolWindow as ENGToolWindow;
            // Only an ENGToolWindow can be delayed; other tool windows are created at once.
            // Example: with active false and allowDelay true, CreationDelayed is set and the
            // method returns before anything is created.
            if (allowDelay && !active && engToolWindow != null)
            {
                engToolWindow.CreationDelayed = true;
                return;
            }

            _creatingToolWindow = true;
            try
            {
                ENGToolWindowCreator toolWindowCreator;
                _windowCreatorManager.CreateToolWindowFromDesktopObject(toolWindow, out toolWindowCreator);
                // The creator may come back null; the delay flag is cleared regardless.
                if (engToolWindow != null)
                {
                    engToolWindow.CreationDelayed = false;
                }

                // During start-up the layout manager gives the windows their state once the layout
                // is known; later windows get it at once.
                if (toolWindowCreator != null && _frame.IsWindowFinalizationDone)
                {
                    toolWindowCreator.RealizeActiveState(active);
                }
            }
            finally
            {
                _creatingToolWindow = false;
            }
        }

        internal void DestroyToolWindow(ToolWindow toolWindow)
        {
            // The window is removed from every record and _activeToolWindow is cleared, so no
            // later lookup hands out a destroyed window.
            _windowCreatorManager.DestroyToolWindow(toolWindow);
            _toolWindows.Remove(toolWindow);
            _defaultActiveStateDictionary.Remove(toolWindow);
            if (_activeToolWindow == toolWindow)
            {
                _activeToolWindow = null;
            }
        }

        /// <summary>
        /// Gives every docked tool window the title of its window as dock label.
        /// </summary>
        internal void ResetToolWindowsTitleName()
        {
            foreach (ToolWindow toolWindow in _toolWindows)
            {
                ENGToolWindow engToolWindow = toolWindow as ENGToolWindow;
                // Windows without a control host, and those with docking disabled, keep their
                // label.
                if (engToolWindow != null && engToolWindow.ControlHost != null && _dockingManager.ENGGetEnableDocking(engToolWindow.ControlHost))
                {
                    _dockingManager.ENGSetDockLabel(engToolWindow.ControlHost, toolWindow.Title.Text);
                }
            }
        }

        /// <summary>
        /// Gives the toolbars of the tool windows the frame style; the frame's own bars get it from
        /// the desktop frame manager.
        /// </summary>
        internal void ApplyFrameStyle(DesktopFrameStyle frameStyle)
        {
            foreach (ToolWindow toolWindow in _toolWindows)
            {
                ENGToolWindow engToolWindow = toolWindow as ENGToolWindow;
                if (engToolWindow != null && engToolWindow.ControlHost != null)
                {
                    // Windows without a toolbar manager are skipped.
                    Callalor.DDP.BarInterface.IBarGUIManager toolbarManager = engToolWindow.GetToolWindowToolbarManager();
                    if (toolbarManager != null)
                    {
                        toolbarManager.ApplyBarStyle(frameStyle);
                    }
                }
            }
        }

        internal void UpdateToolWindowTooltips()
        {
            // The cast skips document creators; only tool window creators get their tooltips
            // updated.
            for (int i = 0; i < _windowCreatorManager.WindowCreatorsCollection.Count; i++)
            {
                ENGToolWindowCreator toolWindowCreator = _windowCreatorManager.WindowCreatorsCollection[i] as ENGToolWindowCreator;
                if (toolWindowCreator != null)
                {
                    toolWindowCreator.UpdateToolTip();
                }
            }
        }

        /// <summary>
        /// Called before the start-up layout is applied: the default active states of the tool
        /// windows are recorded then, so that RedoActiveState can go back to them.
        /// </summary>
        internal void AdjustTempActiveToolWindows()
        {
            // Recording only while the dictionary is empty keeps the first defaults; later calls
            // change nothing.
            if (_defaultActiveStateDictionary.Count == 0)
            {
                AddDefaultActiveStateOfToolWindows();
            }
        }

        /// <summary>
        /// Creates the hosted controls of the windows made during start-up, which leaves them out
        /// until the layout of the windows is final, and fits them into their hosts; the document
        /// windows opened during start-up, kept hidden until then, are shown.
        /// </summary>
        internal void CreateHostedControls()
        {
            for (int i = 0; i < _windowCreatorManager.WindowCreatorsCollection.Count; i++)
            {
                ENGWindowCreator windowCreator = _windowCreatorManager.WindowCreatorsCollection[i];
                // For each window the hosted control is created first, then docked into its host
                // and shown.
                windowCreator.CreateHostedControl();
                if (windowCreator.ToolWindow != null)
                {
                    windowCreator.ToolWindow.DockInnerControl(true);
                    windowCreator.ToolWindow.SetInnerControlVisible(true);
                }
                // A document creator is cast to ENGDocumentWindowCreator so that it is made
                // visible after its control is docked.
                if (windowCreator.DocumentWindow != null)
                {
                    windowCreator.DocumentWindow.DockInnerControl(true);
                    ((ENGDocumentWindowCreator)windowCreator).MakeVisible();
                }
            }
        }

        /// <summary>
        /// Lets the placement helpers of all windows read their layout infos again.
        /// </summary>
        internal void ReloadLayoutInfo()
        {
            for (int i = 0; i < _windowCreatorManager.WindowCreatorsCollection.Count; i++)
            {
                // A creator is either a document or a tool window creator; the continue avoids the
                // second cast for documents.
                ENGDocumentWindowCreator documentWindowCreator = _windowCreatorManager.WindowCreatorsCollection[i] as ENGDocumentWindowCreator;
                if (documentWindowCreator != null)
                {
                    documentWindowCreator.DocumentWindowPlacementHelper.ReloadLayoutInfo();
                    continue;
                }
                ENGToolWindowCreator toolWindowCreator = _windowCreatorManager.WindowCreatorsCollection[i] as ENGToolWindowCreator;
                if (toolWindowCreator != null)
                {
                    toolWindowCreator.ToolWindowPlacementHelper.ReloadLayoutInfo();
                }
            }
        }

        #endregion

        #region document windows

        /// <summary>
        /// Asks the listeners of the document window manager and then the document itself whether
        /// it may close; closing is set while the desktop or the layout closes.
        /// </summary>
        public override bool CanCloseDocument(DocumentWindow documentWindow, bool closing)
        {
            // With no document there is nothing to block closing.
            if (documentWindow == null)
            {
                return true;
            }

            // The listeners start from Close, and any of them may switch it to CancelClose, which
            // ends the query before the document itself is asked.
            DocumentWindowManagerQueryCloseEventArgs args = new DocumentWindowManagerQueryCloseEventArgs(documentWindow, CloseDocumentWindow.Close);
            _documentWindowEvents.OnDocumentWindowQueryClose(this, args);
            if (args.Close == CloseDocumentWindow.CancelClose)
            {
                return false;
            }

            ENGDocumentWindow engDocumentWindow = documentWindow as ENGDocumentWindow;
            if (engDocumentWindow != null)
            {
                // The document's own answer decides; any other kind of document window may always
                // close.
                return engDocumentWindow.FiredQueryCloseDocumentWindow(closing);
            }
            return true;
        }

        /// <summary>
        /// The MDI child form in which the control host is shown, or null when it is docked or
        /// floats.
        /// </summary>
        internal Form GetDocumentFormOfControlHost(Control controlHost)
        {
            if (controlHost == null)
            {
                return null;
            }
            // A host that is itself a form is taken as it is; otherwise the form that contains it
            // is used. Only an MDI child counts.
            Form form = controlHost as Form ?? controlHost.FindForm();
            return (form != null && form.IsMdiChild) ? form : null;
        }

        internal Form GetDocumentFormOfWindow(Window window)
        {
            ENGDocumentWindow documentWindow = window as ENGDocumentWindow;
            if (documentWindow != null)
            {
                return GetDocumentFormOfControlHost(documentWindow.ControlHost);
            }
            // Tool windows are checked too, since one can be shown as a document.
            ENGToolWindow toolWindow = window as ENGToolWindow;
            if (toolWindow != null)
            {
                return GetDocumentFormOfControlHost(toolWindow.ControlHost);
            }
            return null;
        }

        /// <summary>
        /// Switches between classic MDI windows (mdiState set) and tabbed documents.
        /// </summary>
        internal void SetMDIStyle(bool mdiState)
        {
            DocumentWindowMDIStyle style = mdiState ? DocumentWindowMDIStyle.SDI : DocumentWindowMDIStyle.TDI;
            // Asking for the current style does nothing, so no event is raised.
            if (style == _mdiStyle)
            {
                return;
            }

            // Runs while _mdiStyle still holds the old style and before the tab manager attaches
            // or detaches; UpdateWindowsForMDI runs afterwards, with the new style in place.
            _windowCreatorManager.UpdateWindowsStateForMDI();
            _mdiStyle = style;
            if (_tabbedMDIManager != null)
            {
                if (IsTabbedMDI)
                {
                    _tabbedMDIManager.AttachToMdiContainer(_frame);
                }
                else
                {
                    _tabbedMDIManager.DetachFromMdiContainer(_frame, false);
                }
            }
            _windowCreatorManager.UpdateWindowsForMDI();

            // The toggle action is set only when it differs from the new style.
            if (_mdiIsTabbedToggleAction != null && _mdiIsTabbedToggleAction.CurrentState != IsTabbedMDI)
            {
                _mdiIsTabbedToggleAction.CurrentState = IsTabbedMDI;
            }
            // The document window actions exist only after Initialize; before that _cascade is
            // null and their states are not set.
            if (_cascade != null)
            {
                SetDocumentWindowActionStates();
            }

            UpdateMDISettings();
            _documentWindowEvents.OnMDIStyleChanged(this);

            // During start-up the document window layout is not adjusted to the switch.
            if (!_frame.IsInStartUpSequence && _frame.DesktopLayoutManager != null)
            {
                _frame.DesktopLayoutManager.HandleMdiSwitchDocWinLayout();
            }
        }

        internal void ActivateNextWindow()
        {
            // The order comes from the list of focused windows, not from the order of the MDI
            // children.
            ActivateWindow(_windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetNextTabKeyWindow());
        }

        internal void ActivatePreviousWindow()
        {
            ActivateWindow(_windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetPreviousTabKeyWindow());
        }

        private void ActivateWindow(Window window)
        {
            // A tool window activates itself, any other window is made the active document, and
            // null does nothing.
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null)
            {
                toolWindow.Activate();
            }
            else if (window != null)
            {
                ((IDocumentWindowManager)this).ActiveDocument = window;
            }
        }

        /// <summary>
        /// Records the window of a hosted control that is about to get the focus as the focused
        /// window.
        /// </summary>
        internal void RegisterFocusHostedControl(Control hostedControl)
        {
            // Walks up from the control itself to the nearest ancestor that belongs to a window;
            // if none does, nothing is recorded.
            for (Control control = hostedControl; control != null; control = control.Parent)
            {
                Window window = _windowCreatorManager.GetWindow(control);
                if (window != null)
                {
                    _windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.AddFocusedWindow(window);
                    return;
                }
            }
        }

        private void _frame_MdiChildActivate(object sender, EventArgs args)
        {
            // In tabbed mode the tab host of the newly active child is updated first.
            if (_tabbedMDIManager != null && IsTabbedMDI)
            {
                _tabbedMDIManager.UpdateActiveTabHost();
            }
            OnMdiContainerSizeChanged();
            // The activation is passed to the event manager as a posted message with the
            // WINDOWACTIVATED_MSG id.
            _eventManager.PostWindowsMessage(WINDOWACTIVATED_MSG, IntPtr.Zero);
        }

        #endregion

        #region IToolWindowManager Members

        uint IToolWindowManager.AutoHideShowInterval
        {
            get { return _autoHideShowInterval; }
            set { _autoHideShowInterval = value; }
        }

        void IToolWindowManager.Activate(ToolWindow toolWindow)
        {
            toolWindow.Activate();
        }

        void IToolWindowManager.Hide(ToolWindow toolWindow)
        {
            toolWindow.Hide();
        }

        void IToolWindowManager.Dock(ToolWindow window, ToolWindowDockTargetType type, WindowDockStyle dockStyle, DesktopObject target, Size preferredSize)
        {
            window.Dock(type, dockStyle, target, preferredSize);
        }

        void IToolWindowManager.Attach(ToolWindow toolWindowToAttach, ToolWindow toolWindowToAttachTo)
        {
            toolWindowToAttach.Attach(toolWindowToAttachTo);
        }

        void IToolWindowManager.Undock(ToolWindow toolWindow)
        {
            toolWindow.Undock();
        }

        public ToolWindowManagerEvents Events
        {
            get { return _toolWindowEvents; }
        }

        /// <summary>
        /// All tool windows of the desktop, also those whose window is not created yet.
        /// </summary>
        public IToolWindowList ToolWindows
        {
            get
            {
                // A new collection on each call, so adding to it does not change the manager's
                // list.
                DFLToolWindowCollection toolWindows = new DFLToolWindowCollection();
                foreach (ToolWindow toolWindow in _toolWindows)
                {
                    toolWindows.Add(toolWindow);
                }
                return toolWindows;
            }
        }

        ToolWindow IToolWindowManager.ActiveToolWindow
        {
            get { return _activeToolWindow; }
        }

        #endregion

        #region IDocumentWindowManager Members

        /// <summary>
        /// The window of the active MDI child: a document, or a tool window shown as document.
        /// </summary>
        Window IDocumentWindowManager.ActiveDocument
        {
            get
            {
                Window window = null;
                // The active MDI child is tried first. If it gives no known window, the last
                // active document control is used unless it is disposed. The result is null when
                // neither gives a window.
                if (_frame.ActiveMdiChild != null)
                {
                    window = _windowCreatorManager.GetWindow(_frame.ActiveMdiChild);
                }
                if (window == null && _activeDocumentWindow != null && !_activeDocumentWindow.IsDisposed)
                {
                    window = _windowCreatorManager.GetWindow(_activeDocumentWindow);
                }
                return window;
            }
            set
            {
                // A window without a creator is ignored.
                ENGWindowCreator windowCreator = _windowCreatorManager.GetWindowCreator(value);
                if (windowCreator != null)
                {
                    windowCreator.Activate();
                }
            }
        }

        DocumentWindowMDIStyle IDocumentWindowManager.MDIStyle
        {
            get { return _mdiStyle; }
            // SDI maps to SetMDIStyle(true); any other value gives tabbed documents.
            set { SetMDIStyle(value == DocumentWindowMDIStyle.SDI); }
        }

        DocumentWindowManagerEvents IDocumentWindowManager.Events
        {
            get { return _documentWindowEvents; }
        }

        IDocumentWindowList IDocumentWindowManager.Documents
        {
            get
            {
                DFLDocumentWindowCollection documents = new DFLDocumentWindowCollection();
                // The window creator manager fills the new collection passed by ref.
                _windowCreatorManager.GetDocumentWindowCollection(ref documents);
                return documents;
            }
        }

        /// <summary>
        /// Activates the MDI child after the active one, the first after the last.
        /// </summary>
        void IDocumentWindowManager.ActivateNextDocument()
        {
            Form[] children = _frame.MdiChildren;
            if (children.Length == 0)
            {
                return;
            }
            // Example: with three children and the third one active, index 2 leads to (2 + 1) % 3
            // = 0, the first child. With no active child, IndexOf returns -1 and the first child
            // is activated.
            int index = Array.IndexOf(children, _frame.ActiveMdiChild);
            children[(index + 1) % children.Length].Activate();
        }

        /// <summary>
        /// The windows shown in the document area: the documents and the tool windows shown as
        /// documents.
        /// </summary>
        IWindowList IDocumentWindowManager.Windows
        {
            get
            {
                ENGWindowList windows = new ENGWindowList();
                for (int i = 0; i < _windowCreatorManager.WindowCreatorsCollection.Count; i++)
                {
                    ENGWindowCreator windowCreator = _windowCreatorManager.WindowCreatorsCollection[i];
                    ENGToolWindowCreator toolWindowCreator = windowCreator as ENGToolWindowCreator;
                    // Tool windows count only while they are shown as documents.
                    if (windowCreator is ENGDocumentWindowCreator || (toolWindowCreator != null && toolWindowCreator.DisplayedAsDocumentWindow))
                    {
                        windows.Add(windowCreator.Window);
                    }
                }
                return windows;
            }
        }

        Window IDocumentWindowManager.GetFocusedWindow()
        {
            return GetFocusedWindow();
        }

        internal Window GetFocusedWindow()
        {
            ENGWindowCreator windowCreator = _windowCreatorManager.GetFocusedWindowCreator();
            return windowCreator == null ? null : windowCreator.Window;
        }

        bool IDocumentWindowManager.CanCloseDocuments()
        {
            return CanCloseDocuments();
        }

        bool IDocumentWindowManager.Freeze
        {
            get { return _freeze; }
            set
            {
                // Setting the same value again raises no FreezeChanged.
                if (_freeze == value)
                {
                    return;
                }
                _freeze = value;
                _documentWindowEvents.OnFreezeChanged(this, new DocumentWindowManagerFreezeEventArgs(value));
            }
        }

        void IDocumentWindowManager.Arrange(DocumentWindowArrangementConstants style)
        {
            ArrangeDocumentWindows(style);
        }

        Size IDocumentWindowManager.GetMDIContainerSize()
        {
            // The size is read from the tabbed MDI manager, which must be attached by then.
            return _tabbedMDIManager.MDIContainerSize;
        }

        void IDocumentWindowManager.SetMDIWindowState(Window window, FormWindowState state)
        {
            // Does nothing for a window that is not shown in an MDI child form.
            Form form = GetDocumentFormOfWindow(window);
            if (form != null)
            {
                form.WindowState = state;
            }
        }

        #endregion

        #region ENGWindowList
        /// <summary>
        /// The window list handed out by IDocumentWindowManager.Windows.
        /// </summary>
        private class ENGWindowList : IWindowList
        {
            /// <summary>
            /// Filled in the order of the window creators, new for each call of
            /// IDocumentWindowManager.Windows.
            /// </summary>
            private readonly List<Window> _windows = new List<Window>();

            internal void Add(Window window)
            {
                _windows.Add(window);
            }

            public int Count
            {
                get { return _windows.Count; }
            }

            public Window GetAt(int index)
            {
                // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
                return _windows[index];
            }
        }
        #endregion
    }
}
