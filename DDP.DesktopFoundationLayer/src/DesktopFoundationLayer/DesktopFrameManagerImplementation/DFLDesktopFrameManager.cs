/*
 * Implements the desktop frame manager service around a single frame window. The constructor
 * registers the instance with the service manager, and Initialize builds the desktop object pool
 * with the exit, full-screen and menu-bar actions and then hooks the frame window's events.
 * Lifecycle notifications (starting, started, shutdown, activation, UPS, logoff, OS shutdown)
 * update bits in desktopState and call subscribers one delegate at a time, so a failing subscriber
 * does not stop the others. Window state, bounds, frame style, icon, menubar visibility and
 * ask-on-close are written into an XML layout that the persistence manager keeps under
 * persistGUID, and SavedEventHandler applies that layout back to the window; ignoreUpdate keeps
 * the two directions from feeding each other. Closing goes through ShutDownFrame, which can ask
 * subscribers and documents through OnDesktopQueryCancelClose before it runs the frame window's
 * shutdown sequence.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

using Callalor.DDP.CoreServices;
using Callalor.DDP.BarInterface;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.BaseUtils.Win32APIHelper;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.PersistenceManager;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.FoundationObjects.Services;

using Callalor.DDP.SharedMemory;

using Callalor.DDP.XmlDoc;

using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation
{
    /// <summary>
    /// Serves both as the event source handed out by the Events property and as the service
    /// implementation. Most IDesktopFrameManager members are implemented explicitly, which is why
    /// the class casts this to the interface whenever it needs its own title, window state, bounds
    /// or menubar flag.
    /// </summary>
    public class DFLDesktopFrameManager : DesktopFrameManagerEvents, IDesktopFrameManager, IDesktopFrameManagerTestHelper
    {
        #region Member Data

        // store data for restoration
        protected const string persistGUID = "0D0157BF-69A0-472f-96DA-6767299AF878";

        /// <summary>
        /// Key for the branding core service. When that service is not available, the message box
        /// title, the application name and the title root fall back to frameTitleFirstPart or to
        /// the configured title bar text.
        /// </summary>
        private const string BrandingManagerServiceGUID = "{77DCA585-42A4-43be-937D-2659B66C7F11}";

        /// <summary>
        /// Set once by DoUPSActivated and not cleared anywhere in this class. While it is set,
        /// OnDesktopQueryCancelClose neither shows the exit question nor calls DesktopQueryClose
        /// subscribers or documents, so the close cannot be cancelled.
        /// </summary>
        bool _upsActivated = false;
        /// <summary>
        /// Limit on the tick count in OnTimedEvent. Once _maxTimerCount reaches it, the foreground
        /// wait stops whichever window is in front.
        /// </summary>
        private const uint MAXWAITTIME = 300;
        private const double TIMERBETWEENTIME = 50;
        /// <summary>
        /// Signalled by StopTheForegroundTimer when the foreground wait ends. It is created
        /// unsignalled and nothing in this class resets it.
        /// </summary>
        private readonly ManualResetEvent _foregroundEvent = new ManualResetEvent(false);
        private NativeAPI.WINDOWPLACEMENT _windowPlacement;
        /// <summary>
        /// Set to null by StopTheForegroundTimer. That method dereferences it without a check, so
        /// it runs only while the timer exists.
        /// </summary>
        private System.Timers.Timer _foregroundTimer;
        private uint _maxTimerCount = 0;
        bool _endSession = false;
        protected string _currentDesktopId;
        /// <summary>
        /// A 5000 ms safety limit for SuspendBarLayout. When it elapses, the handler turns the
        /// suspension off again, so a caller that never resumes cannot leave the bar layout frozen.
        /// </summary>
        private readonly System.Timers.Timer _barSuspendTimer = new System.Timers.Timer(5000);
        private bool _barLayoutSuspended = false;

        /// <summary>
        /// When false, OnDesktopHelpRequested returns at once and no DesktopHelpRequested
        /// subscriber is called.
        /// </summary>
        protected bool fireHelpRequest = true;
        /// <summary>
        /// Guard for persistence. It is set around SaveXMLInfo so that the save's own LayoutSaved
        /// notification is ignored by SavedEventHandler. While it is set, UpdateFrameSettings,
        /// UpdateAskOnClose and UpdateDesktopIcon write nothing; outside code can set it through
        /// IgnoreUpdate.
        /// </summary>
        protected bool ignoreUpdate = false;

        protected DesktopFrameStyle frameStyle;

        protected string frameTitle = string.Empty;
        protected string frameSubTitle = string.Empty;

        protected bool showTitleBarAndMenuBars = true;

        /// <summary>
        /// Shared scratch document. OnDesktopStarted, UpdateDesktopIcon and UpdateAskOnClose each
        /// reload it from the persistence manager before reading it, so its content is valid only
        /// until the next reload.
        /// </summary>
        protected Xml settingsDoc = new Xml();

        /// <summary>
        /// Path of the icon last applied by SetFrameWindowIcon. SetFrameWindowIcon compares against
        /// it to skip re-applying the same icon, and DesktopIcon returns it.
        /// </summary>
        protected string iconPath = string.Empty;

        protected DesktopObjectPool desktopObjectPool = null;

        protected DFLFrameWindow frameWindow;

        protected AssemblyResourceDescription resourceDescription;

        /// <summary>
        /// Its ShortName tags the resource item cache in InitializeItemsCache; the id starts as
        /// NotSelected.
        /// </summary>
        protected DesktopImplementationInfo desktopImplementationInfo = new DesktopImplementationInfo(DesktopImplementationId.NotSelected,
				DesktopImplementationGuids.DesktopImplementationBase, DFLFrameWindow.DesktopConfigurationName, 
				"Desktop Foundation Layer", DFLFrameWindow.StartedWithDefaultConfiguration);

        /// <summary>
        /// Created in Initialize. The exit question in OnDesktopQueryCancelClose reads its
        /// "ExitApplication" string, so Initialize must have run before a confirmed close.
        /// </summary>
        protected ResourceManager langResMan;
        /// <summary>
        /// Filled by CreateResourceDescription from the branding string
        /// "FrameWindowFirstPartOfTitle", and empty when there is no branding service or the string
        /// is empty. It is null before that runs, which is why every reader maps null to an empty
        /// string.
        /// </summary>
        protected string frameTitleFirstPart;
        /// <summary>
        /// Flag set. The On... methods only set or clear single bits (IsStarting, IsStarted,
        /// IsShuttingDown, IsActivated, IsClosing), so bits they do not touch keep their value.
        /// </summary>
        protected DesktopState desktopState = DesktopState.SystemStarting;
        protected bool isFullScreenMode = false;
        protected bool desktopStarted = false;

        protected FormWindowState stateBeforeFullScreen;
        /// <summary>
        /// Together with the next three fields, this holds the restored rectangle that
        /// FullScreenHandler saves when entering full screen and writes back when leaving it.
        /// </summary>
        protected int heightBeforeFullScreen;
        protected int widthBeforeFullScreen;
        protected int leftBeforeFullScreen;
        protected int topBeforeFullScreen;
        /// <summary>
        /// Set when ShowMenuBarsAndTitleBar changes before the desktop has started.
        /// OnDesktopStarted then applies the change once and clears the flag.
        /// </summary>
        protected bool doShowMenuBarAndTitleBarChange;

        /// <summary>
        /// Queried in Initialize and queried again by UpdateFrameSettings, SavedEventHandler and
        /// the AskOnClose handler. It is null when no persistence service is registered.
        /// </summary>
        protected IPersistenceManager persistenceManager;
        #endregion Member Data

        /// <summary>
        /// Registers the service before Initialize has run. A QueryService made in between gets
        /// this instance without its object pool, event hooks or resource manager.
        /// </summary>
        public DFLDesktopFrameManager(DFLFrameWindow frameWindow)
        {
            this.frameWindow = frameWindow;
            // The bar-suspend timer is wired here once. The SuspendBarLayout setter only starts
            // and stops it.
            _barSuspendTimer.Elapsed += new ElapsedEventHandler(BarSuspendTimer_Elapsed);
            ServiceManager.GetInstance().RegisterService(DesktopFrameManagerService.GUID, this);
        }

        #region High level event handling

        public override event DesktopFrameStyleChangedEventHandler DesktopFrameStyleChanged;

        public override event DesktopQueryCloseEventHandler DesktopQueryClose;

        public override event EventHandler DesktopBoundsChanged;

        public override event EventHandler FrameWindowTitleChanged;

        public override event EventHandler DesktopStarted;

        public override event EventHandler DesktopStarting;

        public override event EventHandler DesktopShutdown;
        
        public override event EventHandler ShowMenuBarsAndTitleBarChanged;

        public override event EventHandler DesktopActivated;

        public override event EventHandler DesktopDeactivated;

        public override event DesktopHelpRequestedEvent DesktopHelpRequested;

        public override event EventHandler AskOnCloseChanged;

        public override event EventHandler DesktopIconChanged;

        public override event UnhandledExceptionEventHandler UnhandledException;

        public override event EventHandler UPSActivated;

        public override event EventHandler OSUserLogOff;

        public override event EventHandler OSShutdown;


        /// <summary>
        /// Process-wide flag kept in StaticObjectsPool under a fixed key. The first read registers
        /// it as false, so it reads false until other code stores a new value; this getter never
        /// writes one.
        /// </summary>
        public static bool FacadeWindowStatus
        {
            get
            {
                if (!StaticObjectsPool.IsVariableRegistered(
                        "Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation.FacadeWindowStatus"))
                {
                    StaticObjectsPool.RegisterStaticObject(
                        "Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation.FacadeWindowStatus", false);
                }
                return (bool)StaticObjectsPool.GetValue("Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation.FacadeWindowStatus");
            }
        }




        /// <summary>
        /// Passes the sender through unchanged. The FrameStyle setter calls this last, after the
        /// style is persisted and applied to the bars.
        /// </summary>
        public void OnDesktopFrameStyleChanged(Object sender, DesktopFrameStyleChangedEventArgs args)
        {
            if (DesktopFrameStyleChanged != null)
            {
                DesktopFrameStyleChanged(sender, args);
            }
        }


        /// <summary>
        /// Returns true when someone has cancelled the close, false when nobody has cancelled it
        /// </summary>
        /// <param name="sender">object, who sends the request. Usually it is the desktop frame window implementation object</param>
        /// <param name="reason">Reason for shutdown. (Logoff, Shutdown, Exit)</param>
        /// <returns>returns true if you need to cancel the shutdown</returns>
        public bool OnDesktopQueryCancelClose(Object sender, DesktopShutdownReasons reason)
        {
            CloseDesktop close = CloseDesktop.Close;
            DialogResult w = DialogResult.No;
            bool askOnClose = false;

            // With AskOnClose configured, every close counts as one that must be confirmed: close
            // starts as MustConfirm and the question is asked once below, before the subscribers
            // run.
            if (frameWindow.ConfigurationFileLoader.AskOnClose == true)
            {
                askOnClose = true;
                close = CloseDesktop.MustConfirm;
            }

            if (reason == DesktopShutdownReasons.Exit)
            {
                // The base class returns No and derived classes may show a shutdown dialog
                // instead. OK and No go on; any other result, for example Cancel, returns true and
                // the desktop stays open.
                w = AskForSystemShutdown(askOnClose);

                switch (w)
                {
                    case DialogResult.OK:
                    case DialogResult.No:
                        break;
                    default:
                        return true;
                }

                // if w == OK => ValidateComputerShutdown returned YES
                // reason has been changed by call of ValidateComputerShutdown
                if (w == DialogResult.OK)
                {
                    // OK means the dialog offered a system-level choice. The reason is read back
                    // from the derived class, for example Logoff, and passed to subscribers in the
                    // event args.
                    reason = GetSelectedShutdownReason();
                }
            }

            DesktopQueryCloseEventArgs desktopCloseArgs = new DesktopQueryCloseEventArgs(close, reason);

            // if timer has fired shutdown the desktop without asking
            if (w != DialogResult.OK && (askOnClose == true && _upsActivated == false))
            {
                string title = ((IDesktopFrameManager)this).MessageBoxTitle;
                string frameWindowAppName = ((IDesktopFrameManager)this).ApplicationName;
                string msg = langResMan.GetString("ExitApplication");

                // The resource text may contain "%t", which is replaced by the application name.
                // If the resource is missing, the replacement is skipped.
                if (msg != null)
                {
                    msg = msg.Replace("%t", frameWindowAppName);
                }

                if (MessageBox.Show(frameWindow, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return true;
                }
            }

            // Holds the strongest answer seen so far. A Cancel from any subscriber returns at
            // once, and a MustConfirm stays recorded. A subscriber that throws is reported and
            // resets the answer to Close, which also drops a MustConfirm set by an earlier
            // subscriber.
            CloseDesktop tempClose = close;

            // During a UPS shutdown this whole block is skipped and the method returns false, so
            // neither subscribers nor documents can keep the desktop open.
            if (_upsActivated == false)
            {
                if (DesktopQueryClose != null)
                {
                    // Each subscriber is called on its own with the same args object. A later
                    // subscriber therefore sees the Close value left by the previous one, and an
                    // exception in one subscriber does not stop the rest.
                    Delegate[] clientList = DesktopQueryClose.GetInvocationList();

                    foreach (Delegate del in clientList)
                    {
                        DesktopQueryCloseEventHandler handler = (DesktopQueryCloseEventHandler)del;
                        try
                        {
                            handler(sender, desktopCloseArgs);                                                       

                            if (desktopCloseArgs.Close == CloseDesktop.Cancel)
                            {
                                return true;
                            }
                            else if (desktopCloseArgs.Close == CloseDesktop.MustConfirm)
                            {
                                tempClose = CloseDesktop.MustConfirm;
                            }
                        }
                        catch (Exception exc)
                        {
                            BaseConfigLoader.BaseConfigLoader.DoReport(new DesktopFrameQueryCloseException(exc));
                            tempClose = CloseDesktop.Close;
                        }
                    }
		            
                    // Writes the collected answer back, so the MustConfirm check below sees the
                    // overall result rather than the last subscriber's value.
                    desktopCloseArgs.Close = tempClose;
		            
                    // A MustConfirm from a subscriber triggers the question only when AskOnClose
                    // was off. With AskOnClose on, the question was already answered above and is
                    // not asked twice.
                    if (desktopCloseArgs.Close == CloseDesktop.MustConfirm && askOnClose == false)
                    {
                        string title = ((IDesktopFrameManager) this).MessageBoxTitle;
                        string frameWindowAppName = ((IDesktopFrameManager) this).ApplicationName;
                        string msg = langResMan.GetString("ExitApplication");

                        if (msg != null)
                        {
                            msg = msg.Replace("%t", frameWindowAppName);
                        }

                        if (MessageBox.Show(frameWindow, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            desktopCloseArgs.Close = CloseDesktop.Cancel;
                        }
                    }

                    // Documents are asked only when there is at least one DesktopQueryClose
                    // subscriber, because this check sits inside that branch.
                    if (desktopCloseArgs.Close == CloseDesktop.Cancel)
                    {
                        return true;
                    }

                    // ask the documents whether they may be removed!
                    if (!frameWindow.CanDocumentsClose())
                    {
                        return true;
                    }
                }
            }

            // False means nobody cancelled. This includes the case with no subscribers, in which
            // documents were not asked.
            return false;
        }

        /// <summary>
        /// Skipped during shutdown so that closing the window does not overwrite the saved layout,
        /// and once the frame is disposed (after a failed start). The bounds are stored only in
        /// Normal state. A maximized or minimized size is never saved as the position.
        /// </summary>
        public void OnDesktopBoundsChanged()
        {
            if (frameWindow.IsInShutDownSequence == false && !frameWindow.IsDisposed)
            {
                // The window state is saved on every move or resize. A maximize is therefore
                // recorded even though the bounds are not.
                UpdateFrameSettings(Settings.WindowState);

                if(frameWindow.WindowState == FormWindowState.Normal)
                {
                    UpdateFrameSettings(Settings.Bounds);
                }
                if (DesktopBoundsChanged != null)
                {
                    DesktopBoundsChanged(this, EventArgs.Empty);
                }
            }
        }

        public void OnFrameWindowTitleChanged()
        {
            if (FrameWindowTitleChanged != null)
            {
                FrameWindowTitleChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Sets IsStarting and clears IsStarted and IsShuttingDown before any subscriber runs, so
        /// subscribers already see the starting state. Each handler is invoked by reflection inside
        /// its own try block and timed when the performance manager is initialized.
        /// </summary>
        public void OnDesktopStarting()
        {
            desktopState |= DesktopState.IsStarting;
            desktopState &= ~DesktopState.IsStarted;
            desktopState &= ~DesktopState.IsShuttingDown;
            if (DesktopStarting != null)
            {
                // Determine all clients
                Delegate[] clientList = DesktopStarting.GetInvocationList();
                // Call each client to execute his delegate
                object[] args;
                long start;
                foreach (Delegate client in clientList)
                {
                    try
                    {
                        args = new object[] { this, System.EventArgs.Empty };

                        start = 0;
                        if (PerformanceManager.IsInitialized)
                        {
                            start = PerformanceManager.GetInstance().Start("DFLDesktopframeWindow", "OnDesktopStarting", client.Target.ToString(), "");
                        }
                        // MethodInfo.Invoke wraps an exception thrown by the handler in a
                        // TargetInvocationException, so ExceptionReport receives that wrapper.
                        client.Method.Invoke(client.Target, args);

                        if (PerformanceManager.IsInitialized)
                        {
                            PerformanceManager.GetInstance().Stop(start);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionReport.DoReport(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Fires desktop started via event handler call
        /// </summary>
        public void OnDesktopStarted()
        {
            // Moves the state from starting to started before any subscriber runs.
            desktopState &= ~DesktopState.IsStarting;
            desktopState |= DesktopState.IsStarted;
            desktopState &= ~DesktopState.IsShuttingDown;
            if (DesktopStarted != null)
            {
                // Determine all clients
                Delegate[] clientList = DesktopStarted.GetInvocationList();
                // Call each client to execute his delegate
                object[] args;
                long start;
                foreach (Delegate client in clientList)
                {
                    try
                    {
                        args = new object[] { this, System.EventArgs.Empty };
                        start = 0;
                        if (PerformanceManager.IsInitialized)
                        {
                            start = PerformanceManager.GetInstance().Start("DFLDesktopframeWindow", "OnDesktopStarted", client.Target.ToString(), "");
                        }

                        client.Method.Invoke(client.Target, args);

                        if (PerformanceManager.IsInitialized)
                        {
                            PerformanceManager.GetInstance().Stop(start);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionReport.DoReport(ex);
                    }
                }
            }

            // Set only after all subscribers have run. A ShowMenuBarsAndTitleBar change made by a
            // subscriber is therefore still deferred and then applied by the block just below.
            desktopStarted = true;
            // Writes every tracked setting from the now visible window into the stored layout.
            UpdateFrameSettings(Settings.All);

            if(doShowMenuBarAndTitleBarChange)
            {
                OnShowMenuBarsAndTitleBarChanged();
                doShowMenuBarAndTitleBarChange = false;
            }

            if (persistenceManager == null)
            {
                return;
            }

            // An empty string means no layout has been saved. In that case the AskOnClose
            // subscription below is not made.
            string subscriberRegistry = persistenceManager.RestoreXMLInfo(persistGUID);

            if(subscriberRegistry == string.Empty)
            {
                return;
            }

            // The subscription is added only on this path, so without a persistence manager or a
            // saved layout, changes of AskOnClose in the configuration loader are not tracked
            // here.
            settingsDoc.LoadXml(subscriberRegistry);
            // now check if AskOnClose is modified elsewhere
            frameWindow.ConfigurationFileLoader.AskOnCloseChanged += new EventHandler(ConfigurationFileLoader_AskOnCloseChanged);
        }

        /// <summary>
        /// Fires shutdown via event handler call
        /// </summary>
        public void OnDesktopShutdown()
        {
            // Leaves only IsShuttingDown among the three lifecycle bits. Subscriber failures are
            // reported with the failing method, and each call is timed.
            desktopState &= ~DesktopState.IsStarting;
            desktopState &= ~DesktopState.IsStarted;
            desktopState |= DesktopState.IsShuttingDown;

            CallShutdownEventHandlers(DesktopShutdown, "OnDesktopShutdown", true, true);
        }

        protected void OnDesktopActivated()
        {
            // The bit is set before the event is raised, so handlers that read DesktopState
            // already see the window as activated.
            desktopState |= DesktopState.IsActivated;
            if (DesktopActivated != null)
            {
                DesktopActivated(this, System.EventArgs.Empty);
            }
        }

        protected void OnDesktopDeactivated()
        {
            desktopState &= ~DesktopState.IsActivated;
            if (DesktopDeactivated != null)
            {
                DesktopDeactivated(this, System.EventArgs.Empty);
            }
        }

        protected void OnAskOnCloseChanged()
        {
            if (AskOnCloseChanged != null)
            {
                // Raised with a null sender, unlike the activation and bounds events, which pass
                // this.
                AskOnCloseChanged(null, System.EventArgs.Empty);
            }
        }

        protected void OnDesktopIconChanged()
        {
            if (DesktopIconChanged != null)
            {
                DesktopIconChanged(null, System.EventArgs.Empty);
            }
        }

        protected void OnUPSActivated()
        {
            // showException is false, so a UPSActivated subscriber that throws is skipped without
            // any report.
            CallShutdownEventHandlers(UPSActivated, "OnUPSActivated", false, true);
        }

        /// <summary>
        /// Subscribed to the static SystemEvents.PowerModeChanged in Initialize. It does nothing
        /// here, so a derived class can react to suspend and resume.
        /// </summary>
        virtual protected void OnPowerModeChanged(object sender, PowerModeChangedEventArgs args)
        {
        }

        protected void OnOSUserLogOff()
        {
            CallShutdownEventHandlers(OSUserLogOff, "OnOSUserLogOff", true, true);
        }

        protected void OnOSShutDown()
        {
            CallShutdownEventHandlers(OSShutdown, "OnOSShutDown", true, true);
        }

        protected void InitializeItemsCache()
        {
            // Throws DDPApplicationException when the configuration file manager service is
            // missing. For example, a user directory path D gives a cache folder D\Cache, tagged
            // with the implementation's short name.
            IConfigurationFileManager cfgFileMgr = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

            if (cfgFileMgr == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }

            ResourceItemCache.Desktop = desktopImplementationInfo.ShortName;
            ResourceItemCache.Path = Path.Combine(cfgFileMgr.UserDirectoryPath, "Cache");
            GlobalResourceManager.InitializeResourcesItemCache();
        }

        /// <summary>
        /// Called by the WindowState setter before the state changes, so a frame configured to
        /// start hidden is hidden before the new state could show it.
        /// </summary>
        protected virtual void WindowStateWillBeSet()
        {
            // If the attribute normal has the value 'hide' then the framewindow may not be visible when the desktop is starting
            if(frameWindow.ShouldHideTheFrame)
            {
                frameWindow.Hide();
            }
        }

        /// <summary>
        /// Builds the desktop object pool with the root menubar and the slot where other parts
        /// insert menus, then adds the exit, full-screen and menu-bar actions. The frame window events are hooked up only after
        /// that. The persistence manager may be missing, and then no layout-saved handler is
        /// registered.
        /// </summary>
        public virtual void Initialize()
        {
            desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            desktopObjectPool.GUID = DesktopFrameManagerService.DesktopObjectPoolGUID;

            Menubar rootMenu = desktopObjectPool.NewMenubar();
            rootMenu.GUID = DesktopFrameManagerService.MenuGUID;
            desktopObjectPool.Menubars.Add(rootMenu);

            //add SubSlot where other parts could insert new menus
            ActionGroupSlotItem menubarSubSlot = desktopObjectPool.NewActionGroupSlotItem();
            menubarSubSlot.GUID = DesktopFrameManagerService.MenuBaseSlotGUID;
            rootMenu.SubItems.Add(menubarSubSlot);

            IDesktopObjectPoolManager objPoolMgr = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            // The pool is handed to the pool manager before the actions are added below. The cast
            // result is used without a null check, so the pool manager service must already be
            // registered.
            objPoolMgr.CreateDesktopObjectPool(desktopObjectPool);

            // AddExitMenuItem comes first because its CreateResourceDescription call sets
            // resourceDescription and frameTitleFirstPart. CreateMenuBarAndTitleBarAction uses
            // resourceDescription without creating one, so it picks up the description made by
            // AddFullScreenMenuItem.
            AddExitMenuItem();
            AddFullScreenMenuItem();
            CreateMenuBarAndTitleBarAction();

            // register handler on Location and Size changes
            frameWindow.LocationChanged += new EventHandler(FrameWindow_LocationChanged);
            frameWindow.SizeChanged += new EventHandler(FrameWindow_SizeChanged);
            frameWindow.DesktopStarting += new EventHandler(Desktop_Starting);
            frameWindow.DesktopStarted += new EventHandler(Desktop_Started);
            frameWindow.DesktopShutdown += new EventHandler(Desktop_Shutdown);
            frameWindow.DesktopActivated += new EventHandler(frameWindow_Activated);
            frameWindow.DesktopDeactivated += new EventHandler(frameWindow_Deactivate);
            frameWindow.FrameHelpRequested += new FrameHelpRequestedEvent(frameWindow_FrameHelpRequested);

            // Created only after the actions, but before any close question can be asked.
            langResMan = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", Assembly.GetExecutingAssembly());
            persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            // Without a persistence service, the saved-layout handler is not registered and
            // layouts saved elsewhere are not applied to the window.
            if(persistenceManager!=null)
            {
                persistenceManager.AddEventHandler(persistGUID, new LayoutSavedEventHandler(SavedEventHandler));
            }

            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(OnPowerModeChanged);
        }


        public bool EndSession
        {
            set
            {
                _endSession = value;
            }
        }

        #endregion

        public void SetDesktopClosingState()
        {
            // Sets IsClosing once. A repeated call while the bit is set changes nothing, and
            // RemoveDesktopClosingState clears it.
            if ((desktopState & DesktopState.IsClosing) == DesktopState.IsClosing)
            {
                return;
            }
            desktopState |= DesktopState.IsClosing;
        }

        public void RemoveDesktopClosingState()
        {
            desktopState &= ~DesktopState.IsClosing;
        }

        #region Window Utility Members
        /// <summary>
        /// Called by SetNormalPosition before the window placement is changed. It is empty here so
        /// a derived manager can move its own window parts.
        /// </summary>
        protected virtual void SetDesktopBounds(Rectangle rect)
        {
        }

        /// <summary>
        /// Set the position, size and minimized/maximized state of the desktop.
        /// 
        /// Sets the normal (restored) position when showNormal is set to true, otherwise the current
        /// window mode (maximized, minimized, normal) is used.
        /// </summary>
        public virtual void SetNormalPosition(Rectangle rect, bool showNormal, bool restoreMaximized)
        {
            // The current placement is read first, so fields this method does not set, such as the
            // minimized and maximized positions, are written back unchanged.
            NativeAPI.WINDOWPLACEMENT wndPL = new NativeAPI.WINDOWPLACEMENT(true);
            NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPL);

            SetDesktopBounds(rect);

            // rcNormalPosition is the restored rectangle. While the window is maximized, setting
            // it changes where a later restore goes, not the current size.
            wndPL.rcNormalPosition = NativeAPI.RECT.FromRectangle(rect);

            if (showNormal == true)
            {
                wndPL.showCmd = 1; // normal
            }
            else
            {
                if (frameWindow.WindowState == FormWindowState.Maximized)
                {
                    wndPL.showCmd = 3; // SW_MAXIMIZE
                }
                else if (frameWindow.WindowState == FormWindowState.Minimized)
                {
                    wndPL.showCmd = 6; // SW_MINIMIZE

                    // restoreMaximized matters only for a minimized window. The flag makes the
                    // next restore come back maximized instead of normal.
                    if (restoreMaximized)
                    {
                        wndPL.flags = 0x2; // do restore maximized
                    }
                }
                else if (frameWindow.WindowState == FormWindowState.Normal)
                {
                    wndPL.showCmd = 1; // normal
                }
            }

            NativeAPI.SetWindowPlacement(frameWindow.Handle, ref wndPL);

            // Saves the new restored rectangle as all four Position attributes.
            UpdateFrameSettings(Settings.Bounds);
        }
        #endregion

        #region IDesktopFrameManagerImplementation Members

		public bool IgnoreUpdate
		{
			get
			{
				return ignoreUpdate;
			}
			set
			{
				ignoreUpdate = value;
			}
		}

        /// <summary>
        /// Rebuilds the title at once but does not raise FrameWindowTitleChanged, unlike the
        /// FrameWindowTitle setter.
        /// </summary>
        public void SetFrameWindowSubTitle(string subTitle)
        {
            frameSubTitle = subTitle;
            SetFrameTitle();
        }

        /// <summary>
        /// Skips the update when the path matches the last applied one. An exception is an empty
        /// path with a non-null icon, which is always applied because an empty path cannot tell
        /// icons apart. Example: two calls with "a.ico" apply the icon once; two calls with "" and
        /// an icon apply it twice; a first call with "" and a null icon does nothing.
        /// </summary>
        public void SetFrameWindowIcon(Icon icon, string myiconPath)
        {
            bool same = iconPath == myiconPath;

            if (same && (icon != null) && (myiconPath == string.Empty))
            {
                same = false;
            }

            if (same == false)
            {
                frameWindow.Icon = icon;

                iconPath = myiconPath;

                // DesktopIconChanged is raised only when the icon was actually replaced.
                OnDesktopIconChanged();
            }
        }

        public string FrameWindowTitleRoot
        {
            get
            {
                // Null before CreateResourceDescription has run, and returned as empty then.
                return (frameTitleFirstPart == null) ? string.Empty : frameTitleFirstPart;
            }
        }

        void IDesktopFrameManager.HandleUnhandledException(Exception unhandledException, bool isTerminating)
        {
            UnhandledExceptionHandler(unhandledException, isTerminating);
        }

        string IDesktopFrameManager.CurrentDesktopId
        {
            get 
            {
                return _currentDesktopId;
            }
        }

        bool IDesktopFrameManager.ShowFacadeWindow(bool show)
        {
            return DoShowFacadeItem(show);
        }
        
        bool IDesktopFrameManager.ShowMenuBarsAndTitleBar
        {
            get
            {
                return showTitleBarAndMenuBars;
            }
            set
            {
                // The value is stored first, so the getter and UpdateFrameSettings already see it.
                // Before the desktop has started, only the deferred flag is set.
                showTitleBarAndMenuBars = value;

                if(!desktopStarted)
                {
                    doShowMenuBarAndTitleBarChange = true;
                    return;
                }

                // The setter does not compare with the old value, so setting the same value runs
                // the full relayout again. The after hook runs even when the change throws.
                try
                {
                    OnBeforeMenuBarsAndTitleBarChanged();
                    OnShowMenuBarsAndTitleBarChanged();
                }
                finally 
                {
                    OnAfterMenuBarsAndTitleBarChanged();
                }
            }
        }

        protected virtual void OnBeforeMenuBarsAndTitleBarChanged()
        {
        }

        protected virtual void OnAfterMenuBarsAndTitleBarChanged()
        {
        }

        /// <summary>
        /// These virtual setters are where a derived manager moves or sizes the window. The
        /// interface setters call them and then persist only the changed value.
        /// </summary>
        protected virtual void SetFrameWindowBounds(Rectangle bounds)
        {
            frameWindow.SetDesktopBounds(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }

        protected virtual void SetFrameWindowTopPosition(int top)
        {
            frameWindow.Top = top;
        }

        protected virtual void SetFrameWindowLeftPosition(int left)
        {
            frameWindow.Left = left;
        }

        protected virtual void SetFrameWindowWidth(int width)
        {
            frameWindow.Width = width;
        }

        protected virtual void SetFrameWindowHeight(int height)
        {
            frameWindow.Height = height;
        }

        bool IDesktopFrameManager.Shutdown()
        {
            // do correct shutdown sequence
            return ShutDownFrame(true, DesktopShutdownReasons.Exit);
        }

        void IDesktopFrameManager.SystemShutdown()
        {
            // Passes the dialog choice to ShutDownComputer, which is empty in this class.
            ShutDownComputer(false);
        }

        void IDesktopFrameManager.SystemShutdown(bool showDialog)
        {
            ShutDownComputer(showDialog);
        }

        DesktopFrameManagerEvents IDesktopFrameManager.Events
        {
            get
            {
                return this;
            }
        }

        DesktopFrameStyle IDesktopFrameManager.FrameStyle
        {
            get
            {
                return frameStyle;
            }
            set
            {
                // Stored before UpdateFrameSettings runs, because GetCurrentFrameStyle reads the
                // style back through the interface and must see the new value.
                frameStyle = value;
                UpdateFrameSettings(Settings.XPStyle);
                frameWindow.GuiBarManager.ApplyBarStyle(frameStyle);
                OnDesktopFrameStyleChanged(this, new DesktopFrameStyleChangedEventArgs(frameStyle));
            }
        }

        FormWindowState IDesktopFrameManager.WindowState
        {
            get
            {
                return frameWindow.WindowState;
            }
            set
            {
                // Runs the hide hook before the new state is applied, then saves only the window
                // state.
                WindowStateWillBeSet();

                frameWindow.WindowState = value;
                UpdateFrameSettings(Settings.WindowState);
            }
        }


        bool IDesktopFrameManager.FireHelpRequest
        {
            get { return fireHelpRequest; }
            set { fireHelpRequest = value; }
        }

        Rectangle IDesktopFrameManager.Bounds
        {
            get
            {
                // Returns the current on-screen rectangle. The persisted Position holds the
                // restored rectangle instead, so the two differ while the window is maximized or
                // minimized.
                Rectangle rect = frameWindow.Bounds;
                return rect;
            }
            set
            {
                SetFrameWindowBounds(value);
                UpdateFrameSettings(Settings.Bounds);
            }
        }

        int IDesktopFrameManager.Top
        {
            get
            {
                return frameWindow.Top;
            }
            set
            {
                SetFrameWindowTopPosition(value);
                UpdateFrameSettings(Settings.Top);
            }
        }

        int IDesktopFrameManager.Left
        {
            get
            {
                return frameWindow.Left;
            }
            set
            {
                SetFrameWindowLeftPosition(value);
                UpdateFrameSettings(Settings.Left);
            }
        }

        int IDesktopFrameManager.Width
        {
            get
            {
                return frameWindow.Width;
            }
            set
            {
                SetFrameWindowWidth(value);
                UpdateFrameSettings(Settings.Width);
            }
        }

        int IDesktopFrameManager.Height
        {
            get
            {
                return frameWindow.Height;
            }
            set
            {
                SetFrameWindowHeight(value);
                UpdateFrameSettings(Settings.Height);
            }
        }

        string IDesktopFrameManager.FrameWindowTitle
        {
            get
            {
                return frameTitle;
            }
            set
            {
                frameTitle = value;
                SetFrameTitle();

                OnFrameWindowTitleChanged();
            }
        }

        bool IDesktopFrameManager.AskOnClose
        {
            get
            {
                return frameWindow.ConfigurationFileLoader.AskOnClose;
            }
            set
            {
                // Setting the current value returns early: nothing is persisted and
                // AskOnCloseChanged is not raised.
                if (frameWindow.ConfigurationFileLoader.AskOnClose == value)
                {
                    return;
                }
                UpdateAskOnClose(value);

                OnAskOnCloseChanged();
            }
        }

        string IDesktopFrameManager.DesktopIcon
        {
            get
            {
                return iconPath;
            }
            set
            {
                UpdateDesktopIcon(value);
            }
        }

        IntPtr IDesktopFrameManager.Hwnd
        {
            get
            {
                //We need a safety check here   !!!!
                if ((frameWindow == null) ||
                    frameWindow.IsDisposed)
                {
                    return IntPtr.Zero;
                }
                return frameWindow.FrameHwnd;
            }
        }

        IWin32Window IDesktopFrameManager.Win32Window
        {
            get
            {
                // Builds a new wrapper on each read around whatever Hwnd returns at that moment.
                return new Win32WindowWrapper(((IDesktopFrameManager)this).Hwnd);
            }
        }

        DesktopState IDesktopFrameManager.DesktopState
        {
            get
            {
                return desktopState;
            }
        }

        void IDesktopFrameManager.ShowFloatingWindows(bool show)
        {
            ShowFloatingWindowsImpl(show);
        }

        void IDesktopFrameManager.Show()
        {
            ShowImpl();
        }

        void IDesktopFrameManager.Hide()
        {
            HideImpl();
        }

        #region Additional Infomation

        /// <summary>
        /// The messagebox title is the title used by message boxes that appear while the framework is running.
        /// </summary>
        string IDesktopFrameManager.MessageBoxTitle
        {
            get
            {
                // Looks up the branding service on each read. Without it, the title root is used,
                // which is empty when no branding value was loaded.
                IBrandingManagerService brandingManager = CoreServiceManager.GetInstance().GetCoreService(BrandingManagerServiceGUID) as IBrandingManagerService;
                if (brandingManager != null)
                {
                    return brandingManager.GetString("FrameWindowMessageBoxTitle");
                }
                else
                {
                    return frameTitleFirstPart == null ? string.Empty : frameTitleFirstPart;
                }
            }
        }

        /// <summary>
        /// The ApplicationName is used to identify the application framework when a message is shown to the user.
        /// </summary>
        string IDesktopFrameManager.ApplicationName
        {
            get
            {
                IBrandingManagerService brandingManager = CoreServiceManager.GetInstance().GetCoreService(BrandingManagerServiceGUID) as IBrandingManagerService;
                if (brandingManager != null)
                {
                    return brandingManager.GetString("FrameWindowApplicationName");
                }
                else
                {
                    // Without a title root the desktop is named by its configured title bar text.
                    return string.IsNullOrEmpty(frameTitleFirstPart) ? frameWindow.ConfigurationFileLoader.TitlebarText : frameTitleFirstPart;
                }
            }
        }

        DesktopImplementationInfo IDesktopFrameManager.DesktopImplementation
        {
            get
            {
                return desktopImplementationInfo;
            }
        }

        #endregion Additional Infomation

        bool IDesktopFrameManager.SuspendBarLayout
        {
            get
            {
                return _barLayoutSuspended;
            }
            set
            {
                // Setting true while already suspended does nothing and does not restart the
                // timer, so the 5-second limit counts from the first request. Example: true at 0 s
                // and again at 3 s still resumes at 5 s.
                if (value == true && _barLayoutSuspended == false)
                {
                    StartBarLayoutMaxTimer();
                    _barLayoutSuspended = true;
                    frameWindow.GuiBarManager.SuspendLayout = true;
                }
                else if (value == false)
                {
                    _barLayoutSuspended = false;
                    frameWindow.GuiBarManager.SuspendLayout = false;
                    _barSuspendTimer.Stop();
                }
            }
        }

        private void StartBarLayoutMaxTimer()
        {
            _barSuspendTimer.Start();
        }

        /// <summary>
        /// With no SynchronizingObject set, a System.Timers.Timer raises Elapsed on a thread-pool
        /// thread, so the resume below runs off the thread that started the suspension.
        /// </summary>
        private void BarSuspendTimer_Elapsed(object sender, ElapsedEventArgs args)
        {
            ((IDesktopFrameManager)this).SuspendBarLayout = false;
        }

        #endregion IDesktopFrameManagerImplementation Members

        protected virtual void UnhandledExceptionHandler(Exception unhandledException, bool isTerminating)
        {
            // When anyone subscribes to UnhandledException, they alone receive it; ExceptionReport
            // is used only when there are no subscribers.
            if (UnhandledException != null)
            {
                UnhandledException(this, new UnhandledExceptionEventArgs(unhandledException, isTerminating));
            }
            else
            {
                ExceptionReport.DoReport(unhandledException);
            }
        }

        private void UpdateDesktopIcon(string myiconPath)
        {
            string fullQualifiedPath = myiconPath;

            // A path without the volume separator counts as relative. It is tried under BinPath
            // first and then under ConfigDirectoryPath. Example: "app.ico" becomes BinPath\app.ico
            // if that file exists, otherwise ConfigDirectoryPath\app.ico.
            int i = myiconPath.IndexOf(Path.VolumeSeparatorChar);
            //kein qualifizierter Pfad angegeben
            if (i == -1)
            {
                IConfigurationFileManager cfgFileMgr = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

                // Throws when the configuration file manager is not registered, before any icon is
                // loaded.
                if (cfgFileMgr == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                fullQualifiedPath = Path.Combine(cfgFileMgr.BinPath, myiconPath);

                if(!File.Exists(fullQualifiedPath))
                {
                    fullQualifiedPath = Path.Combine(cfgFileMgr.ConfigDirectoryPath, myiconPath);
                }
            }

            Icon ico = null;

            //if the icon was not found
            try
            {
                if (File.Exists(fullQualifiedPath))
                {
                    ico = new Icon(fullQualifiedPath);
                }
                else
                {
                    // If the resolved file does not exist, the raw string is tried relative to the
                    // process's current directory. On success, the raw string is what gets stored
                    // as the icon path.
                    ico = new Icon(myiconPath);
                    //in myiconPath eine Absoluten Pfad uebergeben!!!
                    fullQualifiedPath = myiconPath;
                }
            }
            catch (Exception ex)
            {
                // A failed load is reported and leaves ico null, so the window keeps its icon. The
                // stored path is still compared and may be updated below.
                ExceptionReport.DoReport(ex);
            }

            if (ico != null)
            {
                SetFrameWindowIcon(ico, fullQualifiedPath);
            }

            // The icon is applied even while ignoreUpdate is set; only the write to the layout is
            // skipped.
            if (ignoreUpdate)
            {
                return;
            }

            // Uses persistenceManager without a null check, so persisting the icon path assumes a
            // persistence service exists.
            string editorSetupXml = persistenceManager.RestoreXMLInfo(persistGUID);
            settingsDoc.LoadXml(editorSetupXml);

            Xml iconPathNode = settingsDoc.FindChild("DesktopIcon");

            // The path is stored only into an existing DesktopIcon node. A layout without that
            // node is left unchanged.
            if (iconPathNode == null)
            {
                return;
            }

            if (iconPathNode.Content == fullQualifiedPath)
            {
                return;
            }

            // Saved and flushed inside the ignoreUpdate guard, so the resulting LayoutSaved
            // notification does not re-apply the icon through SavedEventHandler.
            iconPathNode.Content = fullQualifiedPath;

            ignoreUpdate = true;
            persistenceManager.SaveXMLInfo(persistGUID, settingsDoc.GetXml());
            persistenceManager.Flush();
            ignoreUpdate = false;
        }

        private void UpdateAskOnClose(bool askOnClose)
        {
            // The configuration value changes even when persisting is skipped or the layout has no
            // AskOnClose node.
            frameWindow.ConfigurationFileLoader.AskOnClose = askOnClose;

            if (ignoreUpdate)
            {
                return;
            }

            string editorSetupXml = persistenceManager.RestoreXMLInfo(persistGUID);
            settingsDoc.LoadXml(editorSetupXml);

            Xml askOnCloseNode = settingsDoc.FindChild("AskOnClose");

            if (askOnCloseNode == null)
            {
                return;
            }

            // Stored as "1" or "0", the same encoding the AskOnClose handler reads back.
            askOnCloseNode.Content = (askOnClose == true) ? "1" : "0";

            ignoreUpdate = true;
            persistenceManager.SaveXMLInfo(persistGUID, settingsDoc.GetXml());
            persistenceManager.Flush();
            ignoreUpdate = false;
        }

        /// <summary>
        /// Reads Shift, Ctrl and Alt with GetKeyState, where a negative value means the key is
        /// down, and passes them to each help subscriber.
        /// </summary>
        private void OnDesktopHelpRequested(NativeAPI.HELPINFO helpInfo)
        {
            if (!fireHelpRequest)
            {
                return;
            }

            Keys shiftCtrlAlt = Keys.None;
            if (NativeAPI.GetKeyState(NativeAPI.VIRTKEYS.VK_SHIFT) < 0)
            {
                shiftCtrlAlt |= Keys.Shift;
            }

            if (NativeAPI.GetKeyState(NativeAPI.VIRTKEYS.VK_CONTROL) < 0)
            {
                shiftCtrlAlt |= Keys.Control;
            }

            if (NativeAPI.GetKeyState(NativeAPI.VIRTKEYS.VK_MENU) < 0)
            {
                shiftCtrlAlt |= Keys.Alt;
            }

            if (DesktopHelpRequested != null)
            {
                Delegate[] delegates = DesktopHelpRequested.GetInvocationList();
                HelpHandled handled = new HelpHandled();
                handled.Handled = false; 

                // Subscribers are called from last added to first, sharing one HelpHandled object.
                // Example: with A subscribed before B, B is called first, and if B sets Handled, A
                // is never called.
                for (int i = delegates.Length - 1; i >= 0; i--)
                {
                    object[] args = { helpInfo, shiftCtrlAlt, handled };
                    delegates[i].DynamicInvoke(args);

                    System.Diagnostics.Trace.WriteLine("HelpRequester " + delegates[i].Target + " has" + 
                        ((!handled.Handled) ? " not" : "") + " handled the request.");

                    if (handled.Handled)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the style to the digit string kept in the XPStyle node. Any style not listed is
        /// written as "1", the same as VsNETLike.
        /// </summary>
        private string GetCurrentFrameStyle()
        {
            DesktopFrameStyle style = ((IDesktopFrameManager)this).FrameStyle;
            switch (style)
            {
                case DesktopFrameStyle.XpAppLike:
                    return "0";
                case DesktopFrameStyle.VsNETLike:
                    return "1";
                case DesktopFrameStyle.OffDesignerLike:
                    return "2";
                case DesktopFrameStyle.PresshopLike:
                    return "3";
                case DesktopFrameStyle.CallalorLike:
                    return "4";
            }
            //default
            return "1";
        }

        protected virtual void UpdateFrameSettings(Settings settingToUpdate)
        {
            // Nothing is written while ignoreUpdate is set, without a persistence service, or when
            // no layout has been saved. This method only updates an existing layout and never
            // creates one.
            if (ignoreUpdate)
            {
                return;
            }

            Xml description = new Xml();
            persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;

            if (persistenceManager == null)
            {
                return;
            }

            string editorSetupXml = persistenceManager.RestoreXMLInfo(persistGUID);

            if (editorSetupXml == string.Empty)
            {
                return;
            }

            description.LoadXml(editorSetupXml);

            // Each block changes a node only if the layout already contains it, and All runs every
            // block. Example: Settings.WindowState rewrites only WindowState, for instance as
            // "Maximized".
            if ((settingToUpdate == Settings.WindowState) || (settingToUpdate == Settings.All))
            {
                Xml windowState = description.FindChild("WindowState");

                if (windowState != null)
                {
                    windowState.Content = frameWindow.WindowState.ToString();
                }
            }

            if ((settingToUpdate == Settings.XPStyle) || (settingToUpdate == Settings.All))
            {
                Xml frameStyle = description.FindChild("XPStyle");

                if (frameStyle != null)
                {
                    frameStyle.Content = GetCurrentFrameStyle();
                }
            }

            if ((settingToUpdate == Settings.Icon) || (settingToUpdate == Settings.All))
            {
                Xml iconPath = description.FindChild("DesktopIcon");

                // Only an empty DesktopIcon node is filled, using the DesktopIcon of the
                // configuration file's first child. A path that is already set is kept.
                if ((iconPath != null) && (iconPath.Content == string.Empty))
                {
                    Xml defaultIconPath = frameWindow.ConfigurationFileLoader.ConfigurationFile.GetChild(0).FindChild("DesktopIcon");

                    if (defaultIconPath != null)
                    {
                        iconPath.Content = defaultIconPath.Content;
                    }
                }
            }

            // Bounds are delegated to a virtual method so a derived manager can change how
            // Position is written.
            HandleUpdateBounds(description, settingToUpdate);

            if ((settingToUpdate == Settings.MenubarVisible) || (settingToUpdate == Settings.All))
            {
                Xml menubarVisible = description.FindChild("MenubarVisible");

                if (menubarVisible != null)
                {
                    menubarVisible.Content = ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar ? "1" : "0";
                }
            }

            if ((settingToUpdate == Settings.WindowState) || (settingToUpdate == Settings.All))
            {
                Xml windowState = description.FindChild("WindowState");

                if (windowState != null)
                {
                    windowState.Content = frameWindow.WindowState.ToString();
                }
            }

            // Unlike UpdateDesktopIcon and UpdateAskOnClose, this save is not followed by Flush.
            // The guard keeps the save's own notification from being applied back.
            ignoreUpdate = true;
            persistenceManager.SaveXMLInfo(persistGUID, description.GetXml());
            ignoreUpdate = false;
        }

        protected virtual void HandleUpdateBounds(Xml xml, Settings settingToUpdate)
        {
            // Bounds and All write all four Position attributes from the restored rectangle that
            // GetWindowPlacement reports, not from the Form's bounds. Example: a maximized window
            // whose restored rectangle is 100,50 at 800x600 saves left=100, top=50, width=800,
            // height=600.
            if ((settingToUpdate == Settings.Bounds) || (settingToUpdate == Settings.All))
            {
                Xml position = xml.FindChild("Position");

                if (position != null)
                {
                    NativeAPI.WINDOWPLACEMENT wndPlcment = new NativeAPI.WINDOWPLACEMENT(true);
                    bool result = NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPlcment);

                    // If GetWindowPlacement fails, the attributes keep their old values.
                    if (result == true)
                    {
                        position.UpdateAttribute("left", wndPlcment.rcNormalPosition.Left.ToString());
                        position.UpdateAttribute("width", wndPlcment.rcNormalPosition.Width.ToString());
                        position.UpdateAttribute("height", wndPlcment.rcNormalPosition.Height.ToString());
                        position.UpdateAttribute("top", wndPlcment.rcNormalPosition.Top.ToString());
                    }
                }
            }
            // A single-side setting (Height, Left, Top or Width) updates only its own attribute,
            // still taken from the restored rectangle.
            if ((settingToUpdate == Settings.Height))
            {
                Xml position = xml.FindChild("Position");

                if (position != null)
                {
                    NativeAPI.WINDOWPLACEMENT wndPlcment = new NativeAPI.WINDOWPLACEMENT(true);
                    bool result = NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPlcment);

                    if (result == true)
                    {
                        position.UpdateAttribute("height", wndPlcment.rcNormalPosition.Height.ToString());
                    }
                }
            }
            if ((settingToUpdate == Settings.Left))
            {
                Xml position = xml.FindChild("Position");

                if (position != null)
                {
                    NativeAPI.WINDOWPLACEMENT wndPlcment = new NativeAPI.WINDOWPLACEMENT(true);
                    bool result = NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPlcment);

                    if (result == true)
                    {
                        position.UpdateAttribute("left", wndPlcment.rcNormalPosition.Left.ToString());
                    }
                }
            }
            if ((settingToUpdate == Settings.Top))
            {
                Xml position = xml.FindChild("Position");

                if (position != null)
                {
                    NativeAPI.WINDOWPLACEMENT wndPlcment = new NativeAPI.WINDOWPLACEMENT(true);
                    bool result = NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPlcment);

                    if (result == true)
                    {
                        position.UpdateAttribute("top", wndPlcment.rcNormalPosition.Top.ToString());
                    }
                }
            }
            if ((settingToUpdate == Settings.Width))
            {
                Xml position = xml.FindChild("Position");

                if (position != null)
                {
                    NativeAPI.WINDOWPLACEMENT wndPlcment = new NativeAPI.WINDOWPLACEMENT(true);
                    bool result = NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wndPlcment);

                    if (result == true)
                    {
                        position.UpdateAttribute("width", wndPlcment.rcNormalPosition.Width.ToString());
                    }
                }
            }
        }

        private void SavedEventHandler(object sender, LayoutSavedEventArgs args)
        {
            // Reacts only to saves of this manager's layout key, and not to saves this class makes
            // itself while ignoreUpdate is set.
            if (args.Guid != persistGUID)
            {
                return;
            }

            if (ignoreUpdate)
            {
                return;
            }
            
            Xml description = new Xml();
            persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            string editorSetupXml = persistenceManager.RestoreXMLInfo(persistGUID);

            if (editorSetupXml == string.Empty)
            {
                return;
            }

            description.LoadXml(editorSetupXml);

            string menubarVisible = string.Empty;
            string windowState = string.Empty;

            if (description.FindChild("MenubarVisible") != null)
            {
                menubarVisible = description.GetChildContent("MenubarVisible");
            }
            if (description.FindChild("WindowState") != null)
            {
                windowState = description.GetChildContent("WindowState");
            }

            Xml position = description.FindChild("Position");

            // Settings are applied through the interface setters, each of which persists its value
            // again. Each is applied only when it differs from the window, which keeps unchanged
            // values from being rewritten.
            if (menubarVisible != string.Empty)
            {
                if (menubarVisible == "0" && ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar)
                {
                    ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar = false;
                }
                else if (menubarVisible == "1" && ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar == false)
                {
                    ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar = true;
                }
            }

            if (windowState != string.Empty)
            {
                // The comparison ignores case. The stored text comes from
                // FormWindowState.ToString, such as "Maximized", and at most one of the three
                // checks matches.
                if (windowState.ToLower() == "maximized" && ((IDesktopFrameManager)this).WindowState != FormWindowState.Maximized)
                {
                    ((IDesktopFrameManager)this).WindowState = FormWindowState.Maximized;
                }
                if (windowState.ToLower() == "minimized" && ((IDesktopFrameManager)this).WindowState != FormWindowState.Minimized)
                {
                    ((IDesktopFrameManager)this).WindowState = FormWindowState.Minimized;
                }
                if (windowState.ToLower() == "normal" && ((IDesktopFrameManager)this).WindowState != FormWindowState.Normal)
                {
                    ((IDesktopFrameManager)this).WindowState = FormWindowState.Normal;
                }
            }

            if (position != null)
            {
                if (position.GetAttrValue("left") != string.Empty)
                {
                    // A Position attribute that is not an integer makes int.Parse throw, and the
                    // remaining position and icon settings are then not applied.
                    int val = int.Parse(position.GetAttrValue("left"));
                    if (val != ((IDesktopFrameManager)this).Left)
                    {
                        ((IDesktopFrameManager)this).Left = val;
                    }
                }
                if (position.GetAttrValue("width") != string.Empty)
                {
                    int val = int.Parse(position.GetAttrValue("width"));
                    if (val != ((IDesktopFrameManager)this).Width)
                    {
                        ((IDesktopFrameManager)this).Width = val;
                    }
                }
                if (position.GetAttrValue("height") != string.Empty)
                {
                    int val = int.Parse(position.GetAttrValue("height"));
                    if (val != ((IDesktopFrameManager)this).Height)
                    {
                        ((IDesktopFrameManager)this).Height = val;
                    }
                }
                if (position.GetAttrValue("top") != string.Empty)
                {
                    int val = int.Parse(position.GetAttrValue("top"));
                    if (val != ((IDesktopFrameManager)this).Top)
                    {
                        ((IDesktopFrameManager)this).Top = val;
                    }
                }
            }

            if (description.FindChild("DesktopIcon") != null)
            {
                if (description.GetChildContent("DesktopIcon") != string.Empty)
                {
                    string iconPath = description.GetChildContent("DesktopIcon");
                    string fullQualifiedPath = iconPath;

                    // Resolves a relative icon path the same way UpdateDesktopIcon does. A missing
                    // configuration file manager still throws, while any icon load failure is
                    // ignored without a report.
                    int i = iconPath.IndexOf(Path.VolumeSeparatorChar);

                    //no full qualified path specified
                    if (i == -1)
                    {
                        IConfigurationFileManager cfgFileMgr = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

                        if (cfgFileMgr == null)
                        {
                            throw new DDPApplicationException("IConfigurationFileManager not available !");
                        }

                        fullQualifiedPath = Path.Combine(cfgFileMgr.BinPath, iconPath);

                        if (!File.Exists(fullQualifiedPath))
                        {
                            fullQualifiedPath = Path.Combine(cfgFileMgr.ConfigDirectoryPath, iconPath);
                        }
                    }

                    try
                    {
                        Icon icon;

                        if (File.Exists(fullQualifiedPath))
                        {
                            icon = new Icon(fullQualifiedPath);
                            SetFrameWindowIcon(icon, fullQualifiedPath);
                        }
                        else
                        {
                            icon = new Icon(iconPath);
                            SetFrameWindowIcon(icon, iconPath);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }


        private void CreateMenuBarAndTitleBarAction()
        {
            // Alt+M toggles menubar and title bar visibility. The action is not customizable, and
            // it uses whichever resource description was created last.
            CommandAction action = desktopObjectPool.NewCommandAction();
            action.GUID = "{76939F1E-C3C7-41df-ABDD-E07BB7C4F35F}";
            action.Name = "MenuBarAndTitleBarAction";
            action.Text.Token = "MenuBarAndTitlebarVisible";
            action.Description.Token = "MenuBarAndTitlebarVisibleDescription";
            action.Description.ResourceDescription.SetByObject(resourceDescription);
            action.Text.ResourceDescription.SetByObject(resourceDescription);
            action.Key.Key = Keys.M | Keys.Alt;
            action.Key.FilterKeyStroke = true;
            action.IsCustomizable = false;
            action.Click += new EventHandler(MenuBarAndTitleBarActionClickEventHandler);
            desktopObjectPool.Actions.Add(action);
        }

        /// <summary>
        /// The Exit group is placed into the existing slot ExitSlotGUID. Its single item starts a
        /// new group, so a separator appears before Exit.
        /// </summary>
        private void AddExitMenuItem()
        {
            // Standardgruppe Exit -> ActionGroup
            ActionGroup actionGroupExit = desktopObjectPool.NewActionGroup();
            actionGroupExit.Name = "Exit";
            actionGroupExit.Priority = 1000;
            desktopObjectPool.ActionGroups.Add(actionGroupExit);
            // der Gruppe werden über den Slot die Menüs 
            // angezeigt: Verweis aud existierenden Slot im Menü
            //          dh->ActionGroupSlotItem
            actionGroupExit.ActionGroupSlotItemReference.SetByGUID(DesktopFrameManagerService.ExitSlotGUID);

            // Resource Description einrichten
            CreateResourceDescription();

            // ExitAction aufsetzen (nun im Framework hier)
            CommandAction menuActionExit = desktopObjectPool.NewCommandAction();
            menuActionExit.GUID = "{eddb63ea-5fd5-424d-8f70-cfa158738a42}";
            menuActionExit.Name = "FrameManagerExitCommand";
            menuActionExit.Click += new EventHandler(ExitClickEventHandler);
            menuActionExit.Text.Token = "Exit";
            menuActionExit.Text.ResourceDescription.SetByObject(resourceDescription);
            menuActionExit.ToolTipText.Token = "ExitToolTip";
            menuActionExit.ToolTipText.ResourceDescription.SetByObject(resourceDescription);
            menuActionExit.Description.Token = "ExitDescription";
            menuActionExit.Description.ResourceDescription.SetByObject(resourceDescription);
            desktopObjectPool.Actions.Add(menuActionExit);

            // reference CommandAction with menu item 
            ActionViewItem menuItemExit = desktopObjectPool.NewActionViewItem();
            menuItemExit.Name = "{E1B1F6CC-5B03-45a7-BA21-26167A0376F3}";
            menuItemExit.ActionReference.SetByObject(menuActionExit);
            //absetzen einer Trennlinie vor dem Menueintrag Exit
            menuItemExit.BeginGroup = true;

            // und den in der Gruppe eintragen
            actionGroupExit.SubItems.Add(menuItemExit);
        }

        protected void AddFullScreenMenuItem()
        {
            // The toggle action's Name and GUID are set to the same key, so FullScreenHandler can
            // find it by indexing Actions with FullScreenActionGUID. Ctrl+Alt+F changes its state,
            // and StateChanged drives FullScreenHandler.
            ActionGroup actionGroupFullScreen = desktopObjectPool.NewActionGroup();
            actionGroupFullScreen.Name = "FullScreen";
            actionGroupFullScreen.Priority = 10000;
            desktopObjectPool.ActionGroups.Add(actionGroupFullScreen);
            actionGroupFullScreen.ActionGroupSlotItemReference.SetByGUID(DesktopFrameManagerService.FullScreenSlotGUID);

            // Resource Description einrichten
            CreateResourceDescription();

            //FullScreen-Aktion aufsetzen
            ToggleStateAction menuActionToggleFullScreen = desktopObjectPool.NewToggleStateAction();
            menuActionToggleFullScreen.Name = DesktopFrameManagerService.FullScreenActionGUID;
            menuActionToggleFullScreen.GUID = DesktopFrameManagerService.FullScreenActionGUID;
            menuActionToggleFullScreen.Key.Key = Keys.F | Keys.Control | Keys.Alt;
            menuActionToggleFullScreen.Key.FilterKeyStroke = true;
            menuActionToggleFullScreen.StateChanged += new EventHandler(FullScreenHandler);
            menuActionToggleFullScreen.Text.Token = "FullScreen";
            menuActionToggleFullScreen.Text.ResourceDescription.SetByObject(resourceDescription);
            menuActionToggleFullScreen.ToolTipText.Token = "FullScreenToolTip";
            menuActionToggleFullScreen.ToolTipText.ResourceDescription.SetByObject(resourceDescription);
            menuActionToggleFullScreen.Description.Token = "FullScreenDescription";
            menuActionToggleFullScreen.Description.ResourceDescription.SetByObject(resourceDescription);
            menuActionToggleFullScreen.Icon.Token = "ViewFullScreen_ico";
            menuActionToggleFullScreen.Icon.ResourceDescription.SetByObject(resourceDescription);
            desktopObjectPool.Actions.Add(menuActionToggleFullScreen);

            //FullScreen-Menüeintrag aufsetzen
            ActionViewItem menuItemFullScreen = desktopObjectPool.NewActionViewItem();
            menuItemFullScreen.Name = "{2B24B7DE-E887-437e-9545-792B22E616A8}";
            menuItemFullScreen.ActionReference.SetByObject(menuActionToggleFullScreen);
            menuItemFullScreen.BeginGroup = true;
            actionGroupFullScreen.SubItems.Add(menuItemFullScreen);
        }

        private void CreateResourceDescription()
        {
            //Für alle Aktionen bzw. Aktionsgruppen einRessource-Description setzen, die die Token auflöst
            resourceDescription = desktopObjectPool.NewAssemblyResourceDescription();
            // A fresh GUID on every call means the two calls in Initialize add two separate
            // descriptions to the pool.
            resourceDescription.GUID = Guid.NewGuid().ToString();

            // Resource-File setzen
            resourceDescription.BaseName = "Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources";
            string myassemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            resourceDescription.Assembly = myassemblyName;

            // ResourceDescription mit dem DesktopObjectPool verknüpfen
            desktopObjectPool.ResourceDescriptions.Add(resourceDescription);


            // Also resets frameTitleFirstPart on every call, to empty first and then to the
            // branding value if there is one.
            IBrandingManagerService brandingManager = CoreServiceManager.GetInstance().LoadCoreService(BrandingManagerServiceGUID) as IBrandingManagerService;

            frameTitleFirstPart = string.Empty;

            if (brandingManager != null)
            {
                string brandingFrameTitleFirstPart = brandingManager.GetString("FrameWindowFirstPartOfTitle");
                if(!string.IsNullOrEmpty(brandingFrameTitleFirstPart))
                {
                    frameTitleFirstPart = brandingFrameTitleFirstPart;
                }
            }
        }

        private void MenuBarAndTitleBarActionClickEventHandler(object sender, EventArgs args)
        {
            ((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar = !((IDesktopFrameManager)this).ShowMenuBarsAndTitleBar;
        }

        private void ExitClickEventHandler(object sender, EventArgs args)
        {
            ((IDesktopFrameManager) this).Shutdown();
        }

        private void FullScreenHandler(object sender, EventArgs args)
        {
            // The mode flips on each StateChanged; the toggle action's own state is not read. The
            // frame window's Pre and Post hooks bracket the whole change.
            isFullScreenMode = !isFullScreenMode;

            frameWindow.PreFullScreenChange(isFullScreenMode);

            ToggleStateAction action = (desktopObjectPool.Actions[DesktopFrameManagerService.FullScreenActionGUID] as ToggleStateAction);

            if (isFullScreenMode)
            {
                // store current desktop dimensions
                NativeAPI.WINDOWPLACEMENT lpWndPlmnt = new NativeAPI.WINDOWPLACEMENT();
                // The length field is set by hand before GetWindowPlacement because this struct is
                // built without the constructor argument used elsewhere.
                lpWndPlmnt.length = Marshal.SizeOf(typeof(NativeAPI.WINDOWPLACEMENT));
                NativeAPI.GetWindowPlacement(frameWindow.Handle, ref lpWndPlmnt);

                // The restored rectangle is saved, not the current bounds, so leaving full screen
                // returns to the normal-size position even if the window was maximized.
                leftBeforeFullScreen = lpWndPlmnt.rcNormalPosition.Left;
                topBeforeFullScreen = lpWndPlmnt.rcNormalPosition.Top;
                heightBeforeFullScreen = lpWndPlmnt.rcNormalPosition.Height;
                widthBeforeFullScreen = lpWndPlmnt.rcNormalPosition.Width;

                //BorderStyle crasht auf Win2000 !!
                FormBorderStyle fbs = FormBorderStyle.None;
                OperatingSystem os = Environment.OSVersion;
                if (os.Version.Build == 2195)
                {
                    fbs = System.Windows.Forms.FormBorderStyle.FixedSingle;
                }
                frameWindow.FormBorderStyle = fbs;

                Screen screen = Screen.FromHandle(frameWindow.Handle);

                // The window fills the monitor's working area, so the taskbar remains visible.
                // DoEvents processes pending messages so the new size is laid out before the
                // tooltip changes.
                NativeAPI.MoveWindow(frameWindow.Handle, screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height, true);
                Application.DoEvents();

                if (action != null)
                {
                    action.ToolTipText.Token = "FullScreenToolTipClose";
                }
            }
            else
            {
                // The border comes back as Sizable only when title and menu bars are shown,
                // matching OnShowMenuBarsAndTitleBarChanged.
                frameWindow.FormBorderStyle = ((showTitleBarAndMenuBars) ? FormBorderStyle.Sizable : System.Windows.Forms.FormBorderStyle.None);

                Screen screen = Screen.FromHandle(frameWindow.Handle);

                NativeAPI.MoveWindow(frameWindow.Handle, screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height, true);

                // The window first fills the working area, then gets the saved size and position.
                frameWindow.Height = heightBeforeFullScreen;
                frameWindow.Width = widthBeforeFullScreen;
                frameWindow.Left = leftBeforeFullScreen;
                frameWindow.Top = topBeforeFullScreen;

                if (action != null)
                {
                    action.ToolTipText.Token = "FullScreenToolTip";
                }
            }

            frameWindow.PostFullScreenChange(isFullScreenMode);

            // Menubar visibility is reapplied from the flag, so toggling full screen leaves the
            // user's menubar choice as it was.
            Menubar.ShowMenuBars = showTitleBarAndMenuBars;
        }

        private void OnShowMenuBarsAndTitleBarChanged()
        {
            // The document window manager, when registered, is frozen and the document container
            // un-anchored while the frame changes. Both are restored at the end.
            IDocumentWindowManager manager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
            if (manager != null)
            {
                manager.Freeze = true;
            }

            frameWindow.AnchorDocumentContainer(false);
            
            int height = 0;
            int width = 0;
            bool wndPlacementValid = false;

            if (frameWindow.WindowState == FormWindowState.Maximized)
            {
                // Before borders return on a maximized window, its placement is saved. It is
                // applied again after the border change, and the restored size is set back because
                // the border change can alter it.
                if (showTitleBarAndMenuBars == true)
                {
                    wndPlacementValid = true;

                    // Window is going to get bigger - need to remember max width and Height.
                    _windowPlacement = new NativeAPI.WINDOWPLACEMENT();
                    _windowPlacement.length = Marshal.SizeOf(typeof(NativeAPI.WINDOWPLACEMENT));
                    NativeAPI.GetWindowPlacement(frameWindow.Handle, ref _windowPlacement);
                    height = _windowPlacement.rcNormalPosition.Height;
                    width = _windowPlacement.rcNormalPosition.Width;
                }
            }

            if (showTitleBarAndMenuBars == true)
            {
                Menubar.ShowMenuBars = true;
                frameWindow.FormBorderStyle = (isFullScreenMode == true) ? FormBorderStyle.None : FormBorderStyle.Sizable;

                if (wndPlacementValid == true)
                {
                    NativeAPI.SetWindowPlacement(frameWindow.Handle, ref _windowPlacement);
                    frameWindow.Width = width;
                    frameWindow.Height = height;
                }

                Form f = (Control.FromHandle(frameWindow.Handle) as Form);
                
                if (f != null)
                {
                    // Maximize den Desktop damit der Scrollbarbereich auch geschlossen wird
                    if (f.WindowState == FormWindowState.Maximized)
                    {
                        Rectangle screen = Screen.FromHandle(frameWindow.Handle).WorkingArea;
                        NativeAPI.MoveWindow(frameWindow.Handle, screen.X, screen.Y, screen.Width, screen.Height, true);
                    }
                }
            }
            else
            {
                Menubar.ShowMenuBars = false;
                frameWindow.FormBorderStyle = FormBorderStyle.None;

                Form f = (Control.FromHandle(frameWindow.Handle) as Form);
                
                if (f != null)
                {
                    NativeAPI.WINDOWPLACEMENT wp = new NativeAPI.WINDOWPLACEMENT();
                    wp.length = Marshal.SizeOf(typeof(NativeAPI.WINDOWPLACEMENT));
                    NativeAPI.GetWindowPlacement(frameWindow.Handle, ref wp);

                    if (f.WindowState == FormWindowState.Maximized)
                    {
                        // logging.Corona ->  MessageValentine - Error on level "Error", source "Hydr_MessageServer"
                        //->Im Window 2003 server tauch auf wenn man die Überschrift unsichtbar schaltet, wenn das Window maximiert ist  
                        // jetzt wird bei dieser Kombination ein Maimize des Windows gemacht.

                        if (wp.ptMaxPosition.X < 0 || wp.ptMaxPosition.Y < 0)
                        {
                            Rectangle screen = Screen.FromHandle(frameWindow.Handle).WorkingArea;
                            NativeAPI.MoveWindow(frameWindow.Handle, screen.X, screen.Y, screen.Width, screen.Height, true);
                        }
                    }
                }
            }

            // Containers are repositioned before the document container is anchored again, so the
            // documents follow the final frame layout.
            frameWindow.RePositionContainers();
            frameWindow.AnchorDocumentContainer(true);

            // Persists MenubarVisible before subscribers are notified.
            UpdateFrameSettings(Settings.MenubarVisible);

            if (ShowMenuBarsAndTitleBarChanged != null)
            {
                ShowMenuBarsAndTitleBarChanged(this, System.EventArgs.Empty);
            }

            if (manager != null)
            {
                manager.Freeze = false;
            }
       }

        private void frameWindow_FrameHelpRequested(NativeAPI.HELPINFO helpInfo)
        {
            OnDesktopHelpRequested(helpInfo);
        }

        private void FrameWindow_LocationChanged(object sender, EventArgs args)
        {
            OnDesktopBoundsChanged();
        }

        private void FrameWindow_SizeChanged(object sender, EventArgs args)
        {
            OnDesktopBoundsChanged();
        }

        private void Desktop_Starting(object sender, EventArgs args)
        {
            OnDesktopStarting();
        }

        private void Desktop_Started(object sender, EventArgs args)
        {
            OnDesktopStarted();
        }

        private void Desktop_Shutdown(object sender, EventArgs args)
        {
            OnDesktopShutdown();
        }

         private void indraWorksString_ResourceItemChanged(ResourceItem sender, EventArgs args)
        {
            SetFrameTitle();
        }

        private void frameWindow_Activated(object sender, EventArgs e)
        {
            OnDesktopActivated();
        }

        private void frameWindow_Deactivate(object sender, EventArgs e)
        {
            OnDesktopDeactivated();
        }

        /// <summary>
        /// Reads the stored AskOnClose value, where "1" means true and anything else means false.
        /// It writes it to the loader and raises AskOnCloseChanged only when it equals the loader's
        /// current value; otherwise nothing happens.
        /// </summary>
        private void ConfigurationFileLoader_AskOnCloseChanged(object sender, EventArgs e)
        {
            if (ignoreUpdate)
            {
                return;
            }

            Xml description = new Xml();
            persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            string editorSetupXml = persistenceManager.RestoreXMLInfo(persistGUID);

            if (editorSetupXml == string.Empty)
            {
                return;
            }

            description.LoadXml(editorSetupXml);

            bool askChanged = (description.GetChildContent("AskOnClose") == "1");

            if (frameWindow.ConfigurationFileLoader.AskOnClose == askChanged)
            {
                frameWindow.ConfigurationFileLoader.AskOnClose = askChanged;
                OnAskOnCloseChanged();
            }
        }

        /// <summary>
        /// Builds the title from the root, the title and the subtitle. Examples: "App","Doc","v2"
        /// gives "App Doc - v2"; "App","","v2" gives "App - v2"; "","","v2" gives "v2"; "","Doc",""
        /// gives " Doc" with a leading space.
        /// </summary>
        private void SetFrameTitle()
        {
            string frameTitleLocalized = FrameWindowTitleRoot;

            if (frameTitle != string.Empty)
            {
                frameTitleLocalized = frameTitleLocalized + " " + frameTitle;

                if (frameSubTitle != string.Empty)
                {
                    frameTitleLocalized = frameTitleLocalized + " - " + frameSubTitle;
                }
            }
            else if(frameSubTitle != string.Empty)
            {
                if(frameTitleLocalized.Length > 0)
                {
                    frameTitleLocalized = frameTitleLocalized + " - " + frameSubTitle;
                }
                else
                {
                    frameTitleLocalized = frameSubTitle;
                }
            }


            frameWindow.Text = frameTitleLocalized;
        }

        /// <summary>
        /// Invokes each subscriber in turn with this and EventArgs.Empty. A failure is wrapped with
        /// the handler's MethodInfo in an EventHandlerException and reported only when
        /// showException is set.
        /// </summary>
        private void CallShutdownEventHandlers(EventHandler eventhandler, string eventType, bool showException, bool performance)
        {
            long id = 0;

            if (eventhandler != null)
            {
                MethodInfo info = null;
                Delegate[] clientList = eventhandler.GetInvocationList();

                foreach (Delegate client in clientList)
                {
                    try
                    {
                        object[] args = new object[] { this, EventArgs.Empty };

                        if (performance)
                        {
                            id = 0;
                            if (PerformanceManager.IsInitialized)
                            {
                                // Timing needs the performance flag, an initialized performance
                                // manager and an instance target. A static handler is not timed
                                // and Stop is then called with id 0.
                                if (client.Target != null)
                                {
                                    id = PerformanceManager.GetInstance().Start("DFLDesktopFrameManager-OnDesktopShutDown", eventType, client.Target.GetType().ToString(), Assembly.GetAssembly(client.Target.GetType()).GetName().Name);
                                }
                            }
                        }

                        info = client.Method;
                        client.Method.Invoke(client.Target, args);

                        if (performance)
                        {
                            if (PerformanceManager.IsInitialized)
                            {
                                PerformanceManager.GetInstance().Stop(id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (showException)
                        {
                            EventHandlerException e = new EventHandlerException(ex, info);
                            ExceptionReport.DoReport(e);
                        }
                    }
                }
            }
        }

        public bool ShutDownFrame(bool queryCancelClose, DesktopShutdownReasons reason)
        {
            // Captured first because the window is closed below, and this rectangle is then used
            // to repaint the screen area it covered.
            Rectangle lastBounds = frameWindow.Bounds;

            if (queryCancelClose)
            {
                // When the frame is not closing yet, this only starts frameWindow.Close and
                // returns false, without asking anyone or running the shutdown sequence.
                if (!frameWindow.IsFrameClosing())
                {
                    frameWindow.Close();
                    return false;
                }
                

                // During the startup sequence no one is asked and the shutdown goes ahead.
                if (frameWindow.IsInStartUpSequence == false)
                {
                    if (OnDesktopQueryCancelClose(this, reason))
                    {
                        return false;
                    }
                }
            }

            //signal session ending event to operating system
            switch (reason)
            {
                // Exit raises no OS event, Logoff raises OSUserLogOff, and any other reason,
                // including SystemShutdown, raises OSShutdown before the frame shuts down.
                case DesktopShutdownReasons.Exit:
                    break;

                case DesktopShutdownReasons.Logoff:
                    CauseSessionEndingEvent(SessionEndReasons.Logoff);
                    break;

                default:
                    CauseSessionEndingEvent(SessionEndReasons.SystemShutdown);
                    break;
            }
            
            // don't Reset Framemanager after shutdown
            frameWindow.FrameManagerShutdown = true;
            frameWindow.ShutDownSequence();

            // The unqueried path used by DoUPSActivated hides and closes the frame itself, then
            // has the desktop window repaint the area the frame covered.
            if (queryCancelClose == false)
            {
                if(frameWindow.IsDisposed == false && frameWindow.IsHandleCreated == true )
                {
                    //hide Frame
                    Win32APIHelper.HideFrame(frameWindow.Handle);
                }

                frameWindow.Close();
                
                NativeAPI.RECT rect = NativeAPI.RECT.FromRectangle(lastBounds);

                //get handle of the desktop window
                IntPtr hDesk = NativeAPI.GetDesktopWindow();

                //the InvalidateRect Function redraws the desktop
                NativeAPI.InvalidateRect(hDesk, ref rect, 0);
            }

            // Called on every path that gets this far; it is empty in this class. True means the
            // shutdown went ahead.
            TurnOffComputer();

            return true;
        }

        public void DoUPSActivated()
        {
            // Runs only once. The flag is set before UPSActivated is raised, so any close started
            // by a subscriber skips the confirmation and the query round.
            if (_upsActivated)
            {
                return;
            }

            _upsActivated = true;

            OnUPSActivated();

            try
            {
                // Shuts down without asking. An exception is reported and not passed on to the
                // caller.
                ShutDownFrame(false, DesktopShutdownReasons.Exit);
            }
            catch (Exception exc)
            {
                ExceptionReport.DoReport(exc);
            }
        }

        // Dummy implementation to other frame manager
        protected virtual void ShowFloatingWindowsImpl(bool show)
        {
        }

        protected virtual bool DoShowFacadeItem(bool show)
        {
            return false;
        }

        protected virtual void ShowImpl()
        {
        }

        protected virtual void HideImpl()
        {
        }

        protected virtual void ShutDownComputer(bool showDialog)
        {
        }

        /// <summary>
        /// The base result No lets OnDesktopQueryCancelClose continue with a plain exit. A derived
        /// class returns OK to switch the reason through GetSelectedShutdownReason; any other
        /// result cancels.
        /// </summary>
        protected virtual DialogResult AskForSystemShutdown(bool ask)
        {
            return DialogResult.No;
        }

        protected virtual DesktopShutdownReasons GetSelectedShutdownReason()
        {
            return DesktopShutdownReasons.Exit;
        }

        protected virtual void TurnOffComputer()
        {
        }

        protected internal bool DoSessionEndingShutdown(SessionEndReasons reason)
        {
            // Any SessionEndReasons value other than the two handled stays Exit. The shutdown is
            // always queried, so subscribers and documents may still cancel it.
            DesktopShutdownReasons shutdownReason = DesktopShutdownReasons.Exit;
            switch (reason)
            {
                case SessionEndReasons.Logoff:
                    shutdownReason = DesktopShutdownReasons.Logoff;
                    break;

                case SessionEndReasons.SystemShutdown:
                    shutdownReason = DesktopShutdownReasons.SystemShutdown;
                    break;
            }

            return ShutDownFrame(true, shutdownReason);
        }

        protected internal bool CauseSessionEndingEvent(SessionEndReasons reason)
        {
            // Returns false and raises nothing for any reason other than Logoff and
            // SystemShutdown.
            switch (reason)
            {
                case SessionEndReasons.Logoff:
                    OnOSUserLogOff();
                    return true;

                case SessionEndReasons.SystemShutdown:
                    OnOSShutDown();
                    return true;
            }

            return false;
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // Each tick stops the wait when the frame has no handle, when the frame is the
            // foreground window, or when MAXWAITTIME ticks have passed; otherwise it counts one
            // more tick.
            if (frameWindow == null || frameWindow.FrameHwnd == IntPtr.Zero)
            {
                StopTheForegroundTimer();
                return;
            }

            if (frameWindow.FrameHwnd == NativeAPI.GetForegroundWindow() || _maxTimerCount >= MAXWAITTIME)
            {
                StopTheForegroundTimer();
                return;
            }

            _maxTimerCount++;
        }

        private void StopTheForegroundTimer()
        {
            _foregroundTimer.Enabled = false;
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so the handler added for this instance is the one removed.
            _foregroundTimer.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
            _foregroundTimer = null;
            _foregroundEvent.Set();
        }

        /// <summary>
        /// this method is only used for module tests and should not be used by DDNX-Clients
        /// </summary>
        public void SimulateUPSActivation()
        {
            DoUPSActivated();
        }

        /// <summary>
        /// this method is only used for module tests and should not be used by DDNX-Clients
        /// </summary>
        /// <returns>the FrameWindow</returns>
        public DFLFrameWindow FrameWindow
        {
            get { return frameWindow; }
        }

        /// <summary>
        /// this method is only used for module tests and should not be used by DDNX-Clients
        /// </summary>
        public void SimulateSessionEnding(SessionEndReasons reason)
        {
            DoSessionEndingShutdown(reason);
        }
    }
}
