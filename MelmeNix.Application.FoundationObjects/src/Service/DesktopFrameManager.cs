/*
 * Runs the main WPF window's lifecycle for the application. StartDesktop attaches to the window's
 * Loaded, Closing and Closed events, then moves DesktopState from Starting to Started and raises
 * the startup events. Shutdown requests from code and from the user closing the window both lead
 * to InternalShutdown. It asks DesktopQueryClose subscribers, and possibly the user, whether to
 * cancel, then raises the shutdown events, disposes the runtime frame and ends the WPF
 * application. Setting DesktopState to Stopping keeps the sequence from running twice, and
 * clearing CanCancelClosing lets a forced close bypass the query.
 */
using System;
using MelmeNix.Application.Exceptions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using CommonServiceLocator;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Titlebar;

namespace MelmeNix.Application.FoundationObjects.Service
{
    [Export(typeof(IDesktopFrameManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DesktopFrameManager : IDesktopFrameManager
    {
        /// <summary>
        /// Prefix for the warnings logged when a DesktopQueryClose handler throws.
        /// </summary>
        public const string ExceptionOccur = "Exception occur :";

        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IUserSettings _userSettings;
        private readonly ILocalizeService _localizeService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IFDTCONTAINERService _fdtcontainerService;
        private readonly ICursorStateService _cursorStateService;
        private readonly IOEMSettings _oemSettings;
        /// <summary>
        /// Kept from StartDesktop so the Loaded handler can pass the same arguments to
        /// DesktopStarted.
        /// </summary>
        private CommandLineArgs _startUpArgs;

        private IMarshal _marshal;

        [ImportingConstructor]
        public DesktopFrameManager(IWindowsManagerService windowsManagerService, IUserSettings userSettings,
            ILocalizeService localizeService, ICursorStateService cursorStateService,
            IMessageBoxService messageBoxService,
            IFDTCONTAINERService fdtcontainerService, IOEMSettings oemSettings, IMarshal marshal)
        {
            _fdtcontainerService = fdtcontainerService;
            _windowsManagerService = windowsManagerService;
            _userSettings = userSettings;
            _localizeService = localizeService;
            _cursorStateService = cursorStateService;
            _messageBoxService = messageBoxService;
            _oemSettings = oemSettings;
            _marshal = marshal;
            CanCancelClosing = true;
        }

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler<WindowStartupArgs> DesktopStarting = (e, r) => { };
        public event UnhandledExceptionEventHandler UnhandledException = (e, r) => { };
        public event EventHandler DesktopShuttingdown = (e, r) => { };
        public event EventHandler DesktopShutdown = (e, r) => { };
        public event EventHandler DesktopStarted = (e, r) => { };
        public event DesktopQueryCloseEventHandler DesktopQueryClose = (e, r) => { };

        public DesktopState DesktopState { get; private set; }

        public string WindowTitle
        {
            get { return CurrentMainWindow.Title; }
            set { CurrentMainWindow.Title = value; }
        }

        public System.Windows.Window CurrentMainWindow
        {
            get { return System.Windows.Application.Current.MainWindow; }
        }

        /// <summary>
        /// Same value as IsDesktopStarted: true from the Loaded handler until a shutdown path
        /// clears it.
        /// </summary>
        public bool IsMainWindowAlive
        {
            get { return IsDesktopStarted; }
        }

        public bool IsDesktopStarted { get; private set; }

        /// <summary>
        /// True except during a forced close from ShutdownWithoutNotification; Window_Closing sets
        /// it back to true after each close attempt.
        /// </summary>
        private bool CanCancelClosing { get; set; }

        public IMainWindow MainWindow { get; private set; }

        public System.Windows.Threading.Dispatcher CurrentDispatcher
        {
            get
            {
                // Null when no WPF Application object exists.
                if (System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                {
                    return System.Windows.Application.Current.Dispatcher;
                }
                return null;
            }
        }

        /// <summary>
        /// The handlers are attached before Show so that the Loaded event raised by showing the
        /// window is not missed.
        /// </summary>
        public void StartDesktop(IMainWindow mainWidow, CommandLineArgs args)
        {
            MainWindow = mainWidow;
            _startUpArgs = args;
            MainWindow.Window.Closed += MainWidnow_Closed;
            MainWindow.Window.Loaded += MainWidnow_Loaded;
            MainWindow.Window.Closing += Window_Closing;
            DesktopStarting.Invoke(this, new WindowStartupArgs(args));
            DesktopState = DesktopState.Starting;
            // An already loaded window will not raise Loaded again, so the handler is called
            // directly to finish startup.
            if (!MainWindow.Window.IsLoaded)
            {
                MainWindow.Window.Show();
            }
            else
            {
                MainWidnow_Loaded(null, null);
            }
        }

        /// <summary>
        /// The state is not yet Stopping when the window closes without InternalShutdown running
        /// its full sequence, as after the forced close from ShutdownWithoutNotification; the
        /// process is then ended with Environment.Exit(0). After a normal InternalShutdown the
        /// state is already Stopping and this does nothing.
        /// </summary>
        public void MainWidnow_Closed(object sender, EventArgs e)
        {
            if (DesktopState != DesktopState.Stopping)
            {
                IsDesktopStarted = false;
                DesktopState = DesktopState.Stopping;
                System.Windows.Application.Current.Shutdown();
                Log4NetService.Instance.LogInfo(this, "Application was shutDown");
                DesktopShutdown(this, new EventArgs());
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Returns true when the shutdown went ahead, and false when it was cancelled or the
        /// desktop was not running.
        /// </summary>
        public bool Shutdown(DesktopShutdownReasons reason)
        {
            Log4NetService.Instance.ClearEmptyLogFile();
            return InternalShutdown(reason, false);
        }

        public void ShutdownWithoutNotification(DesktopShutdownReasons reason)
        {
            Log4NetService.Instance.ClearEmptyLogFile();
            if (DesktopState == DesktopState.Stopping)
            {
                return;
            }
            // Runs on the UI thread because the window can only be touched there. Clearing
            // CanCancelClosing makes InternalShutdown, called from Window_Closing, return true at
            // once. No query, DesktopShuttingdown or runtime-frame disposal then happens, and the
            // Closed handler ends the process.
            _marshal.ToUiThread(() =>
                                    {
                                        if (MainWindow != null)
                                        {
                                            CanCancelClosing = false;
                                            MainWindow.Window.Close();
                                            Log4NetService.Instance.LogWarning(this,
                                                                               "Main window was closed without notification - " +
                                                                               reason.ToString());
                                        }
                                        else
                                        {
                                            // MainWindow is null only before StartDesktop, so the
                                            // desktop is not started and InternalShutdown just
                                            // shuts down the WPF application.
                                            InternalShutdown(reason, false);
                                        }

                                    });
        }

        public void HandleUnhandledException(Exception unhandledException, bool isTerminating)
        {
            UnhandledException(this, new UnhandledExceptionEventArgs(unhandledException, isTerminating));
        }

        /// <summary>
        /// Returns true to cancel closing. All subscribers receive the same args object, which
        /// starts at Ok, so a later handler sees what an earlier one set.
        /// </summary>
        public bool OnDesktopQueryCancelClose(object sender, DesktopShutdownReasons reason)
        {
            // When the user setting asks for confirmation, any answer other than Yes cancels
            // before subscribers are consulted.
            if (_userSettings.IsAskBeforeExit && !IsAskBeforeExit())
            {
                return true;
            }

            StandardResourceManager m_ResourceManager = new StandardResourceManager(ResourceBundle.ExceptionResourceLocation);
            DesktopQueryCloseEventArgs closeArgs = new DesktopQueryCloseEventArgs(CloseDesktop.Ok, reason);
            IOEMSettings settings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            string projectName = settings.ApplicationName;
            // %t in the resource text is replaced by the application name, e.g. "Exit %t?" with
            // the name "Demo" gives "Exit Demo?".
            string message = m_ResourceManager.GetString("ExitApplication");
            if (message != null)
                message = message.Replace("%t", projectName);

            Log4NetService.Instance.LogInfo(this, message);

            if (DesktopQueryClose != null)
            {
                CloseDesktop close = CloseDesktop.Ok;

                // A Cancel from any handler ends the loop at once, so later handlers are not
                // called. An Ask is remembered as the combined result. A handler that throws is
                // logged and resets the combined result to Ok, which drops an Ask collected before
                // it.
                foreach (DesktopQueryCloseEventHandler callback in DesktopQueryClose.GetInvocationList())
                {
                    try
                    {
                        callback(sender, closeArgs);
                        if (closeArgs.Close == CloseDesktop.Cancel)
                            return true;

                        if (closeArgs.Close == CloseDesktop.Ask)
                        {
                            close = CloseDesktop.Ask;
                        }
                    }
                    catch (Exception exception)
                    {
                        close = CloseDesktop.Ok;
                        Log4NetService.Instance.LogWarning(this, ExceptionOccur + exception);
                    }
                }

                closeArgs.Close = close;
               

                // Only an Ask result shows the message box, and answering No turns it into a
                // cancel.
                if (closeArgs.Close == CloseDesktop.Ask)
                {
                    if (message != null)
                        message = message.Replace("%t", projectName);
                    var result = _messageBoxService.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == MessageBoxResult.No)
                    { 
                        closeArgs.Close = CloseDesktop.Cancel;
                       
                    }
                }
                if (closeArgs.Close == CloseDesktop.Cancel)
                    return true;
             
              
            }
         
            return false;
        }

        /// <summary>
        /// InternalShutdown returns true when the close may proceed, so its negation goes into
        /// e.Cancel. The flag is restored to true here so that only a single forced close skips the
        /// query.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                _windowsManagerService.CloseApplicationMenu();
                bool canceled = InternalShutdown( DesktopShutdownReasons.Close, true);
                
                e.Cancel = !canceled;
                CanCancelClosing = true;
                Log4NetService.Instance.ClearEmptyLogFile();
               
            });
        }

        /// <summary>
        /// A RuntimeFrameException from the first request leads to a second request with the
        /// argument true. An exception from that second call propagates.
        /// </summary>
        private void DisposeRuntimeFrame()
        {
            try
            {
                _fdtcontainerService.RuntimeFrame.DisposeRequest(false);
            }
            catch (Runtime.Exceptions.RuntimeFrameException)
            {
                _fdtcontainerService.RuntimeFrame.DisposeRequest(true);
            }
        }

        private void MainWidnow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Switching Topmost on and then off brings the window to the front without leaving it
            // above other windows.
            MainWindow.Window.Activate();
            MainWindow.Window.Topmost = true;  // important
            MainWindow.Window.Topmost = false; // important
            MainWindow.Window.Focus();         // important

            // The state and flag are set before DesktopStarted so subscribers see the desktop as
            // started.
            DesktopState = DesktopState.Started;
            IsDesktopStarted = true;
            DesktopStarted(this, new WindowStartupArgs(_startUpArgs));
        }

        /// <summary>
        /// closing is true when called from the window's Closing event, where the window is already
        /// closing and must not be closed again. Returns true when the close may proceed, and false
        /// when a query cancelled it or the desktop was not running.
        /// </summary>
        private bool InternalShutdown(DesktopShutdownReasons reason, bool closing)
        {
          
                if (IsMainWindowAlive && DesktopState != DesktopState.Stopping)
                {
                    // A forced close skips the query and the shutdown events, and the Closed
                    // handler then finishes the shutdown.
                    if (!CanCancelClosing)
                        return true;

                    if (OnDesktopQueryCancelClose(this, reason))
                        return false;

                    // Stopping is set before the window is closed so that the nested Closing and
                    // Closed events do not rerun this sequence.
                    IsDesktopStarted = false;
                    DesktopState = DesktopState.Stopping;
                    DesktopShuttingdown(this, new EventArgs());
                    if (!closing)
                    {
                        MainWindow.Window.Close();
                    }
                    DesktopShutdown(this, new EventArgs());
                    DisposeRuntimeFrame();
                    System.Windows.Application.Current?.Shutdown();
                }
                else
                {
                    // Reached when the desktop never finished starting or a shutdown is already
                    // under way.
                    System.Windows.Application.Current?.Shutdown();
                    Log4NetService.Instance.LogWarning(this, "Application was shutdown");
                    return false;
                }
                return true;
           
        }

        /// <summary>
        /// Returns true only for Yes. The caption reads "&lt;question caption&gt; - &lt;application
        /// name&gt;", and the second button is the default.
        /// </summary>
        private bool IsAskBeforeExit()
        {
            var title = string.Format("{0} - {1}", _localizeService.GetLocalizedStringByKey(ResourceCategory.Manual, "MessageBox_Caption_Question"), _oemSettings.ApplicationName);
            var messageText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Manual, "Application_Text_AskBeforeExit");
            return _messageBoxService.Show(messageText, "Application_Text_AskBeforeExit", title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, DefaultButton.Button2) == MessageBoxResult.Yes;
        }
    }
}
