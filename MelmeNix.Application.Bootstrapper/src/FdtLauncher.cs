using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;
using ActiproSoftware.Windows.Themes;
using MEFedMVVM.ViewModelLocator;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.MefExtensions;
using CommonServiceLocator;
using MelmeNix.Application.Bootstrapper.Service;
using MelmeNix.Application.Bootstrapper.Settings;
using MelmeNix.Application.BootstrapperInterfaces;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.WindowsManagement.Service.Launch;
using MelmeNix.Runtime;
using Environment = System.Environment;

namespace MelmeNix.Application.Bootstrapper
{
    /// <summary>
    /// Hooks WPF startup and exit so that the composition, themes and logging are set up before any
    /// window is shown, and settings are saved on exit. Constructing it subscribes global exception
    /// handlers at once, so build only one instance per AppDomain.
    /// </summary>
    public class FdtLauncher : ILauncher
    {
        private bool _isFirstTimeRunning;

        // Records all exceptions that thrown during the first time invoking.
        private List<Exception> _startupRootFirstChanceExceptions = new List<Exception>();
        private const string FirstChanceExceptionOccur = "First chance exception occur: ";
        public const string ExceptionOccur = "Exception occur: ";

        private IPluginsValidator _pluginsValidator;

        [Import(AllowDefault = true)]
        private ICustomStartupSteps _customStartupSteps;

        public FdtLauncher()
        {
            // Subscribed in the constructor, before composition, so crashes during startup are
            // still caught. While the MEF imports are null, HandleUnhandledException falls back to
            // ForceExitApp.
            System.Windows.Application.Current.DispatcherUnhandledException += AppDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

            // From here until ComposeDependentAssemblies finishes, every first-chance exception in
            // the AppDomain is recorded, including ones that are caught later. This list is what
            // ForceExitApp shows if startup crashes.
            RegisterFirstChanceExceptionHandler();

            // Registered before composition so that plug-in assemblies loaded by the bootstrapper
            // can be resolved.
            AssemblyResolver.RegisterService();

            // Runs on a worker task that posts back to the dispatcher. The dictionary is therefore
            // merged later, after the constructor returns, and not synchronously.
            AddGlobalMergedDictionary();
        }

        /// <summary>
        /// OEM Resource Assembly Name
        /// </summary>
        public string OemResourcesAssemblyName { get; set; }

        /// <summary>
        /// OEM Custom Logic Assembly Name
        /// </summary>
        public string OemCustomLogicAssemblyName { get; set; }

        /// <summary>
        /// Exception Service
        /// </summary>
        [Import]
        public IExceptionService ExceptionHandler { get; set; }

        /// <summary>
        /// Framework startup workflow
        /// </summary>
        [Import]
        internal IStartupWorkflow StartupWorkflow { get; set; }

        /// <summary>
        /// Desktop Frame Manager
        /// </summary>
        [Import]
        private IDesktopFrameManager DesktopFrameManager { get; set; }

        /// <summary>
        /// MEF User Settings
        /// </summary>
        [Import]
        private PersistencyControl.IUserSettings MefUserSettings { get; set; }

        /// <summary>
        /// This function will launch the application
        /// </summary>
        /// <param name="oemResourcesAssemblyName"></param>
        /// <param name="pluginsValidator"></param>
        public void LaunchApp(string oemResourcesAssemblyName, IPluginsValidator pluginsValidator)
        {
            this.OemResourcesAssemblyName = oemResourcesAssemblyName;
            this._pluginsValidator = pluginsValidator;

            // Only subscribes here; the real work runs when WPF raises Startup. Calling this after
            // Application.Run has raised Startup would mean startup never happens.
            System.Windows.Application.Current.Startup += this.Current_Startup;
            System.Windows.Application.Current.Exit += this.Current_Exit;
        }

        /// <summary>
        /// Finds the origin of the provided exception.
        /// It is assumed that an exception's cause is defined via its `InnerException` exception.
        /// </summary>
        private Exception FindRootException(Exception exception)
        {
            // Follows InnerException to the deepest one. For example, a TargetInvocationException
            // wrapping an IOException returns the IOException.
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            return exception;
        }

        /// <summary>
        /// Collects the first chance exceptions that occur during startup.
        /// </summary>
        private void CollectStartupFirstChanceExceptions(Exception exception)
        {
            var rootException = this.FindRootException(exception);
            // Deduplication is by reference, so a root exception that is rethrown again and again
            // is logged only once. Distinct instances with the same message are still logged
            // separately.
            if (this.ExistsSameRootCauseException(rootException))
            {
                return;
            }

            this._startupRootFirstChanceExceptions.Add(rootException);
            Log4NetService.Instance.LogFatal(this, FirstChanceExceptionOccur + rootException.Message);
        }

        /// <summary>
        /// Determines whether a specified exception is already recorded.
        /// </summary>
        /// <param name="exception">The exception that is to be determined.</param>
        /// <returns><c>true</c> if the exception is already recorded; otherwise, <c>false</c>.</returns>
        private bool ExistsSameRootCauseException(Exception exception)
        {
            return this._startupRootFirstChanceExceptions.Contains(exception);
        }

        /// <summary>
        /// Adjust the application style
        /// </summary>
        private static void GlobalStyleAdjust()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            // Overriding metadata on Window can be done only once per type. Running this method a
            // second time throws.
            TextOptions.TextFormattingModeProperty.OverrideMetadata(
                typeof(Window),
                new FrameworkPropertyMetadata(
                    TextFormattingMode.Display,
                    FrameworkPropertyMetadataOptions.AffectsMeasure
                    | FrameworkPropertyMetadataOptions.AffectsRender
                    | FrameworkPropertyMetadataOptions.Inherits));
        }

        /// <summary>
        /// Handle the custom command line argument
        /// </summary>
        /// <param name="startArguments">Command lines</param>
        private static void InitializeApplicationArguments(IEnumerable<string> startArguments)
        {
            try
            {
                CommandLineArgsManager.Instance.ParseStandardCommandLineArgs(startArguments);
            }
            catch (InvalidCommandLineArgumentsException)
            {
                // Exits the process with code -1 straight away. Exit handlers and settings saving
                // are skipped.
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Initializing the application theme
        /// </summary>
        private static void InitializeApplicationTheme()
        {
            try
            {
                // Register the Actipro catalog(at least one catalog must be registered for Actipro to work).
                ThemesMetroThemeCatalogRegistrar.Register();

                // If you are using native theme style for shell applications calling ApplicationThemeWindowHelper.RegisterApplicationWindow()
                ThemeManager.AreNativeThemesEnabled = true;

                // Set the current theme
                ThemeManager.CurrentTheme = ThemeName.MetroLight.ToString();
            }
            finally
            {
                // Complete updating the ThemeManager settings to improve performance when loading a theme or changing its settings.
                ThemeManager.EndUpdate();
            }

            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = "Office2013";
        }

        /// <summary>
        /// Initialize logging
        /// </summary>
        private static void InitializeLogging()
        {
            Log4NetService.Instance.InitializeLogging(
                LoggingSettings.Default.LogFolderPath,
                LoggingSettings.Default.AuditTrailFolderPath);
        }

        /// <summary>
        /// Logs StartupTime if any is given; otherwise logs startup end.
        /// </summary>
        /// <param name="startupEventArgs">StartupEventArgs</param>
        private void LogStartupTime(StartupEventArgs startupEventArgs)
        {
            DateTime startupEnd = DateTime.Now;
            // Expects an argument of the form -StartTime=<value>; the prefix match is
            // case-sensitive.
            string startTime = startupEventArgs.Args.FirstOrDefault(s => s.StartsWith("-StartTime=", StringComparison.Ordinal));
            if (startTime != null)
            {
                try
                {
                    // Split('=')[1] drops any text after a second '='. Substring(0, 19) throws
                    // ArgumentOutOfRangeException if the value is shorter than 19 characters. That
                    // case is caught below, and "Startup ended." is logged instead.
                    startTime = startTime.Split('=')[1];
                    // The following code takes the starttime parameter (-StartTime=2013-12-17 12:39:10.057 +01:00),
                    // takes the first 19 characters which are the local time at startup and parsed this string into a DateTime object.
                    DateTime startupStart = DateTime.Parse(
                        startTime.Substring(0, 19),
                        DateTimeFormatInfo.CurrentInfo);
                    TimeSpan loadingTime = startupEnd - startupStart;
                    string loggingString = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "Startup needed {0} seconds. Start: {1} End:{2}",
                        loadingTime.TotalSeconds,
                        startupStart,
                        startupEnd);
                    Log4NetService.Instance.LogInfo(this, loggingString);
                    return;
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is ArgumentOutOfRangeException)
                {
                    Log4NetService.Instance.LogInfo(this, "Logging of the startup time failed. " + ex);
                }
            }

            Log4NetService.Instance.LogInfo(this, "Startup ended.");
        }

        /// <summary>
        /// Application exit event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            this.Exit();
        }

        /// <summary>
        /// Application startup event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_Startup(object sender, StartupEventArgs e)
        {
            this.Startup(e);
        }

        /// <summary>
        /// Exit the app
        /// </summary>
        private void Exit()
        {
            try
            {
                // The ServiceLocator is not set up if the app exits before composition, via the help
                // option: ServiceLocator.Current then throws InvalidOperationException, which alone is
                // swallowed and also skips saving the settings.
                var windowPositionService = ServiceLocator.Current.GetInstance<IWindowPositionService>();
                windowPositionService.SavePostionToUserSetting();
                UserSettings.Default.Save();
                ApplicationSettings.Default.Save();
                Log4NetService.Instance.LogInfo(this, "Application exits!");
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void OnStartupFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            var exception = e.Exception;
            if (exception == null)
            {
                return;
            }

            // A CompositionException wraps many independent failures. Each root cause is recorded
            // on its own, so the crash dialog lists every one of them.
            var compositeException = exception as CompositionException;
            if (compositeException != null)
            {
                // Mark the composite exception's internal exceptions as the source of all the errors.
                foreach (var innerException in compositeException.RootCauses)
                {
                    this.CollectStartupFirstChanceExceptions(innerException);
                }
            }
            else
            {
                this.CollectStartupFirstChanceExceptions(exception);
            }
        }

        /// <summary>
        /// Registers the first chance exception handler.
        /// </summary>
        private void RegisterFirstChanceExceptionHandler()
        {
            AppDomain.CurrentDomain.FirstChanceException += this.OnStartupFirstChanceException;
        }

        /// <summary>
        /// Unregisters the first chance exception handler.
        /// </summary>
        private void UnregisterFirstChanceExceptionHandler()
        {
            AppDomain.CurrentDomain.FirstChanceException -= this.OnStartupFirstChanceException;
            // Clearing the list means that later crashes show only the current cause, not the
            // startup first-chance list.
            this._startupRootFirstChanceExceptions.Clear();
        }

        /// <summary>
        /// Start the app
        /// </summary>
        /// <param name="e"></param>
        private void Startup(StartupEventArgs e)
        {
            // DO NOT CHANGE THE CALLING SEQUENCE OF THESE TWO CALLS!
            RuntimeFrameFdt3Initializer.Initialize(false);
            // Must follow the runtime initialization, as the comment above says. OEM resources and
            // localization both depend on it.
            OEMResourcesManager.Current.Initialize(this.OemResourcesAssemblyName);

            InitializeApplicationArguments(e.Args);
            // Runs before logging starts because the log folder paths come from the upgraded
            // user.config. Exceptions here are therefore not yet logged.
            UpdateUserSettings();
            // Log4Net need user.config to set logging folder path.
            SynchronizationHelper.SynchronizingOperationByMutex(
                InitializeLogging,
                LoggingSettings.Default.Location);

            Log4NetService.Instance.LogInfo(this, "Application startup.");

            this.SetCurrentLanguage();

            // Start contrast mode (high contrast) detection.
            ContrastModeService.Instance.StartMonitorContrastModeState();

            // Runs after SetCurrentLanguage, so the resources are loaded in the chosen culture.
            OEMResourcesManager.Current.ApplyLocalizedResources();
            if (CommandLineArgsManager.Instance.CommandLineArgs.ShowHelp
                != false)
            {
                this.ShowHelpDocument();
                return;
            }

            // Show the splash screen if requested
            if (CommandLineArgsManager.Instance.CommandLineArgs.IsShowSplashScreen)
            {
                SplashScreenManager.ShowSplashScreen(this.OemResourcesAssemblyName);
            }

            GlobalStyleAdjust();
            try
            {
                // Initialize the Theme of Application.
                InitializeApplicationTheme();

                this.ComposeDependentAssemblies();

                // Unregistered only after composition succeeds. If composition throws, handler
                // collection goes on, and the crash dialog lists every root cause collected so
                // far.
                this.UnregisterFirstChanceExceptionHandler();

                // Must run after composition, because _customStartupSteps is a MEF import, and
                // before the invalid-argument check, because it removes the OEM-accepted arguments
                // from InvalidArguments.
                this.ParseCustomArguments(e.Args);

                this.ParseProjectFile(e.Args);

                // Handle invalid command line args
                var invalidCommandLineArgs = CommandLineArgsManager.Instance.InvalidArguments;
                if (invalidCommandLineArgs != null
                    && invalidCommandLineArgs.Any())
                {
                    // Returns after the dialog, so the workflow never runs; Application.Shutdown
                    // ends the app.
                    this.HandleInvalidCommandLine(invalidCommandLineArgs, e.Args);
                    return;
                }

                // Check required .net versions
                if (!this.CheckRequiredEnvironments())
                {
                    SplashScreenManager.CloseSplashScreen();
                    this.DesktopFrameManager.Shutdown(DesktopShutdownReasons.Normal);
                    return;
                }

                // Doing the main startup steps
                this.StartupWorkflow.Initialize();
                // The flag is set by UpdateUserSettings only when the settings were upgraded from
                // a previous version.
                this.StartupWorkflow.DoWorkflow(this._isFirstTimeRunning);

                // Performing steps after the startup workflow
                this.ExecuteCustomStepAfterStartup();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Each loader exception is logged on its own, because the outer message does not
                // say which types failed to load.
                foreach (var e1 in ex.LoaderExceptions)
                {
                    Log4NetService.Instance.LogFatal(this, ExceptionOccur + e1);
                }

                // Rethrown so that the dispatcher handler reports the error and shuts the app
                // down.
                throw;
            }
            catch (Exception ex)
            {
                Log4NetService.Instance.LogFatal(this, ExceptionOccur + ex);
                throw;
            }

            // Reached only on a normal startup. The help, invalid-argument and missing-runtime
            // paths return earlier.
            this.WriteLogToFile(e.Args.ToList());
            this.LogStartupTime(e);
        }

        // Parse *.fdt project file
        private void ParseProjectFile(IEnumerable<string> commandLineArgs)
        {
            CommandLineArgsManager.Instance.ParseProjectFile(commandLineArgs);
        }

        /// <summary>
        /// Execute custom part's custom logic after startup
        /// </summary>
        private void ExecuteCustomStepAfterStartup()
        {
            if (this._customStartupSteps != null)
            {
                this._customStartupSteps.CustomStepAfterStartup(CommandLineArgsManager.Instance.CommandLineArgs);
            }
        }

        /// <summary>
        /// Show the help document
        /// </summary>
        private void ShowHelpDocument()
        {
            OnlineHelpManager.TheOne.ShowHelpTopicInNewProcess(HelpTopic.HomePage.ToString());
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Parse the custom command line argument
        /// </summary>
        /// <param name="arguments"></param>
        private void ParseCustomArguments(IEnumerable<string> arguments)
        {
            var invalidArgs = CommandLineArgsManager.Instance.InvalidArguments;

            // Custom parsing is skipped when there are no arguments or no OEM startup steps are
            // exported.
            if (arguments != null && arguments.Any() && this._customStartupSteps != null)
            {
                var unparsedValidOemArgs = this._customStartupSteps.ParseCustomCommandLineArgs(arguments.ToList());
                if (unparsedValidOemArgs != null)
                {
                    foreach (var commandLineArg in unparsedValidOemArgs)
                    {
                        // Every argument that the OEM steps report back is removed from the
                        // invalid list, so those arguments no longer trigger the invalid-argument
                        // dialog.
                        invalidArgs.Remove(commandLineArg);
                    }
                }
            }
        }

        /// <summary>
        /// Do the process if the command arguments is invalid
        /// </summary>
        /// <param name="invalidArgs"></param>
        /// <param name="allArgs"></param>
        private void HandleInvalidCommandLine(IEnumerable<string> invalidArgs, IEnumerable<string> allArgs)
        {
            var dialogViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("InvalidArgumentDialog");
            var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();

            dialogViewModel.Initialize(invalidArgs, allArgs);
            SplashScreenManager.CloseSplashScreen();
            dialogService.ShowDialog(dialogViewModel);

            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Check .Net versions
        /// </summary>
        /// <returns></returns>
        private bool CheckRequiredEnvironments()
        {
            var dotnetVersionHelper = ServiceLocator.Current.GetInstance<IDotnetVersionsHelper>();
            var versions = dotnetVersionHelper.GetInstalledDotnetVersions();

            // All three conditions are checked on separate version entries. Only a 3.5 entry meets
            // the last condition.
            if (versions.Any(version => version.Major == 2)
                && versions.Any(version => version.Major == 3)
                && versions.Any(version => version.Major == 3 && version.Minor == 5))
            {
                return true;
            }

            // Report the user that the .NET version 2.0 or 3.5 could not be found
            var messageBoxService = ServiceLocator.Current.GetInstance<IMessageBoxService>();
            var dotnetMissingMessage = ServiceLocator.Current.GetInstance<ILocalizeService>()
                .GetLocalizedStringByKey(ResourceCategory.Errors, "Bootstrapper_Text_RequiredDotnetVersionMissing");

            messageBoxService.Show(dotnetMissingMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Log the startup command lines
        /// </summary>
        /// <param name="args"></param>
        private void WriteLogToFile(List<string> args)
        {
            if (args == null || !args.Any())
            {
                return;
            }

            var builder = new StringBuilder();
            foreach (var arg in args)
            {
                // Any argument that contains "PW" in any letter case is left out of the log. This
                // can also drop unrelated arguments that happen to contain those letters.
                if (arg.ToUpperInvariant().Contains("PW") == false)
                {
                    builder.Append(arg);
                    builder.Append(" ");
                }
            }

            Log4NetService.Instance.LogInfo(this, builder.ToString());
        }

        /// <summary>
        /// The UserSettings needs checking after every startup because there are new properties be inserted after every tool's installation.
        /// </summary>
        private void UpdateUserSettings()
        {
            try
            {
                // Mark that it is first time running by settings' attribute from old version.
                if (LayoutSettings.Default.IsUpgradeFromPreviousSetting)
                {
                    this._isFirstTimeRunning = true;
                }

                LayoutSettings.Default.UpdateSettings();
                UserSettings.Default.UpdateSettings();
                PdfReportSettings.Default.UpdateSettings();
                LoggingSettings.Default.UpdateSettings();
            }
            catch (ConfigurationErrorsException)
            {
            }
        }

        /// <summary>
        /// Add the global resource dictionary
        /// </summary>
        private void AddGlobalMergedDictionary()
        {
            TaskFactory taskFactory = new TaskFactory();
            taskFactory.StartNew(this.InternalAddGlobalMergedDictionary);
        }

        private void InternalAddGlobalMergedDictionary()
        {
            // The merge must happen on the UI thread. Render priority runs it ahead of
            // lower-priority dispatcher work.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                  {
                                                                      var resourceDictionary =
                                                                          new ResourceDictionary()
                                                                          {
                                                                              Source =
                                                                                  new Uri(
                                                                                  "pack://application:,,,/MelmeNix.Application.Infrastructure;component/GlobalMergedDictionary.xaml",
                                                                                  UriKind.RelativeOrAbsolute)
                                                                          };
                                                                      System.Windows.Application.Current.Resources.MergedDictionaries.Add(
                                                                          resourceDictionary);
                                                                  }),
                                                        DispatcherPriority.Render);
        }

        /// <summary>
        /// Application_s the dispatcher unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marked as handled so that WPF does not tear down the app itself. The handler below
            // decides between an orderly shutdown and a forced exit.
            e.Handled = true;
            var msg = string.Format("Application crashed at {0}:", DateTime.Now);
            this.HandleUnhandledException(e.Exception, msg);
        }

        /// <summary>
        /// Handles the unhandled exception by the desktop frame manager and the exception service.
        /// If shutting down isn't successful, the application is forced to exit.
        /// </summary>
        /// <param name="exception">The exception to handle.</param>
        /// <param name="msg">The message that describes the exception's cause.</param>
        private void HandleUnhandledException(Exception exception, string msg)
        {
            // Both imports exist only after composition. Before that, any crash goes straight to
            // ForceExitApp.
            if (this.DesktopFrameManager != null && this.ExceptionHandler != null)
            {
                try
                {
                    Log4NetService.Instance.LogFatal(this, msg + exception);
                    this.DesktopFrameManager.HandleUnhandledException(exception, false);

                    this.ExceptionHandler.HandleException(exception);

                    this.DesktopFrameManager.ShutdownWithoutNotification(DesktopShutdownReasons.Normal);
                }
                catch (Exception ex)
                {
                    // If the exception handling itself fails, the secondary exception is reported
                    // instead of the original one.
                    this.ForceExitApp(msg + ex);
                }
            }
            else
            {
                this.ForceExitApp(msg + exception);
            }
        }

        /// <summary>
        /// Force the current app exit with the error message
        /// </summary>
        /// <param name="causeOfFailure"></param>
        private void ForceExitApp(string causeOfFailure)
        {
            try
            {
                Log4NetService.Instance.LogFatal(this, causeOfFailure);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                var caption = "Error";
                // If startup first-chance exceptions were collected, their messages are shown
                // instead of causeOfFailure. This gives the startup root causes rather than the
                // final wrapping exception.
                if (this._startupRootFirstChanceExceptions.Any())
                {
                    var text = new StringBuilder();
                    var message = string.Format("Application crashed at {0}. Detail error message is:", DateTime.Now);
                    // message has no placeholders left after the first Format, so this second
                    // Format leaves it unchanged.
                    text.AppendLine(string.Format(message, DateTime.Now));
                    text.AppendLine(Environment.NewLine);

                    this._startupRootFirstChanceExceptions.ForEach(e => text.AppendLine(e.Message));
                    MessageBox.Show(text.ToString(), caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show(causeOfFailure, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            finally
            {
                // Runs in the finally block, so the process is killed even when showing the
                // message box fails. Exit handlers do not run, and the settings are not saved.
                Process.GetCurrentProcess().Kill();
            }
        }

        private void ComposeDependentAssemblies()
        {
            var dependencyBootstrapper = new FdtBootstrapper(this._pluginsValidator);
            ((Microsoft.Practices.Prism.Bootstrapper)dependencyBootstrapper).Run();
            var container = ((IContainerProvider)dependencyBootstrapper).CreateContainer();
            AttributedModelServices.ComposeParts(container, this);
            var compositionContainerProvider = ServiceLocator.Current.GetInstance<ICompositionContainerProvider>();
            compositionContainerProvider.MainCompositionContainer = container;
            // The catalog is stored next to the container so that other services can compose from
            // the same parts.
            compositionContainerProvider.ComposablePartCatalog = dependencyBootstrapper.InitializeContainer();

            Log4NetService.Instance.LogInfo(this, "Application compose dependency assemblies.");
        }

        /// <summary>
        /// Currents the domain unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="UnhandledExceptionEventArgs" /> instance containing the event data.</param>
        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                var msg = string.Format("Application crashed at {0}:", DateTime.Now);
                this.HandleUnhandledException(exception, msg);
            }
            else
            {
                // A non-Exception object, which other runtimes can throw, can't be passed to the
                // exception services. The app exits without them.
                this.ForceExitApp(string.Format("Application crashed at {0} by unknown reason!", DateTime.Now));
            }
        }

        /// <summary>
        /// Set the current language of this application.
        /// </summary>
        private void SetCurrentLanguage()
        {
            LocalizeService.Current.InitializeData(this.OemResourcesAssemblyName);
            var userSettings = UserSettings.Default;
            if (string.IsNullOrEmpty(userSettings.CurrentCulture))
            {
                // Used only when no culture has been saved yet. It starts from the default culture
                // and then prefers an available language that matches the OS UI language.
                userSettings.CurrentCulture = ApplicationLanguagesService.Instance.DefaultCulture.Name;

                foreach (var language in LocalizeService.Current.AvailableLanguages.Keys)
                {
                    // Compares the first two characters, the language code, so "de-AT" matches
                    // "de-DE". A culture name shorter than two characters would throw here.
                    if (language.Name.Substring(0, 2) == CultureInfo.CurrentUICulture.Name.Substring(0, 2))
                    {
                        userSettings.CurrentCulture = language.Name;
                        break;
                    }
                }
            }

            LocalizeService.Current.SetCurrentLanguage(userSettings.CurrentCulture);
            // Set only on the current thread, the UI thread. Worker threads keep the OS culture.
            Thread.CurrentThread.CurrentUICulture =
                new CultureInfo(LocalizeService.Current.CurrentLanguage.Name);
            ActiproLocalization.SetLanguage();

            Log4NetService.Instance.LogInfo(this, "Application set current language.");
        }
    }
}
