using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.HelpFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopServices.CustomiseManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DotNetBarImplementation.GUI;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.FactoryImplementation;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BarInterface;

namespace Callalor.DDP.EngineeringDesktop.FrameWindow
{
	/// <summary>
	/// The main window of the engineering desktop. On load it creates the factory, the managers
	/// and services of the desktop, reads the configuration, loads the desktop applications named
	/// in the loading sequence, builds the bars and restores the last layout; on shutdown it saves
	/// the layout again.
	/// </summary>
	public class ENGFrameWindow : DFLFrameWindow
	{
		#region Fields

		private const string ResourceBaseName = "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources";
		private const string AppSettingsFileName = "DDP.AppSettings.xml";
		private const string ConfigXMLFileName = "DDP.Config.xml";
		private const string LoadingSequenceFileName = "DDP.LoadingSequence.xml";

		private static Form _splash;

		private readonly long _mainTickCount;
		private readonly long _startTickCount;
		private ENGStartUpPerformanceLoggingHelper _startUpPerformance;

		private IContainer components;
		private StatusStrip _statusStrip;

		private ENGWindowManager _windowManager;
		private ENGDesktopLayoutManager _desktopLayoutManager;
		private ENGWindowListManager _windowListManager;
		private DFLHelpFileManager _helpFileManager;
		private ResourceManager _resourceManager;

		private bool _isStartupRunning;
		private bool _isWindowRestoreLayoutDone;
		private bool _isWindowFinalizationStarted;
		private bool _isWindowFinalizationDone;
		private bool _inFullScreenMode;
		private bool _isFormActive;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the frame; the tick counts (ms since system start, 0 when unknown) are those of
		/// the process start and of the entry into Main, for the start-up performance log.
		/// </summary>
		public ENGFrameWindow(string[] args, long startTickCount, long mainTickCount)
		{
			commandLineArguments = args;
			_startTickCount = startTickCount;
			_mainTickCount = mainTickCount;

			InitializeComponent();

			Activated += new EventHandler(ENGFrameWindow_Activated);
			Deactivate += new EventHandler(ENGFrameWindow_Deactivate);

			// An exception no handler caught (on the UI thread or another one) is handed to the
			// desktop frame manager, which reports it.
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { NotifyCrashed(e.Exception); };
			AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this._statusStrip = new StatusStrip();
			this.SuspendLayout();
			//
			// _statusStrip
			//
			this._statusStrip.AutoSize = false;
			this._statusStrip.Name = "_statusStrip";
			this._statusStrip.Dock = DockStyle.Bottom;
			this._statusStrip.Size = new System.Drawing.Size(1024, 22);
			//
			// ENGFrameWindow
			//
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this._statusStrip);
			this.IsMdiContainer = true;
			this.Name = "ENGFrameWindow";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		/// <summary>
		/// A splash form shown while starting; the engineering desktop shows none unless one is set.
		/// </summary>
		public static Form Splash
		{
			get { return _splash; }
			set { _splash = value; }
		}

		/// <summary>
		/// The desktop frame manager of the engineering desktop.
		/// </summary>
		public new ENGDesktopFrameManager DesktopFrameManager
		{
			get { return (ENGDesktopFrameManager)desktopFrameManager; }
		}

		public ENGWindowManager WindowManager
		{
			get { return _windowManager; }
		}

		public ENGDesktopLayoutManager DesktopLayoutManager
		{
			get { return _desktopLayoutManager; }
		}

		/// <summary>
		/// The bar manager of the frame: menu bar, toolbars and context menus.
		/// </summary>
		public BarGUIManager DotNetBarManager
		{
			get { return _barManager as BarGUIManager; }
		}

		/// <summary>
		/// The status strip at the bottom of the frame, where the status bars are shown.
		/// </summary>
		public override Control StatusBarContainer
		{
			get { return _statusStrip; }
		}

		/// <summary>
		/// True from the start of the start-up sequence until the desktop has started.
		/// </summary>
		public bool IsStartupRunning
		{
			get { return _isStartupRunning; }
		}

		/// <summary>
		/// True once the layout of the tool windows has been restored during start-up.
		/// </summary>
		public bool IsWindowRestoreLayoutDone
		{
			get { return _isWindowRestoreLayoutDone; }
		}

		public bool IsWindowFinalizationStarted
		{
			get { return _isWindowFinalizationStarted; }
		}

		/// <summary>
		/// True once the restored windows have got their final state.
		/// </summary>
		public bool IsWindowFinalizationDone
		{
			get { return _isWindowFinalizationDone; }
		}

		public bool InFullScreenMode
		{
			get { return _inFullScreenMode; }
		}

		/// <summary>
		/// True while the frame is the active form.
		/// </summary>
		public bool IsFormActive
		{
			get { return _isFormActive; }
		}

		#endregion

		#region Start-up

		protected override void StartUpSequence()
		{
			_startUpPerformance = new ENGStartUpPerformanceLoggingHelper(_mainTickCount, _startTickCount);
			_startUpPerformance.StartTotal();
			_isStartupRunning = true;
			try
			{
				_startUpPerformance.StartDetailed("CreateFactory");
				CreateFactory();

				_startUpPerformance.StartDetailed("CreateManagers");
				CreateManagers();
				// The saved shortcuts are read before any action registers its keys (the frame's
				// own from Initialize on), so that each registration takes over its saved entry.
				keyStrokeManager.LoadKeyInfo();
				// From here on, an exception reported by the desktop or an application is shown to
				// the user by the exception report core service of DDP.AppSettings.xml.
				CoreServiceManager.GetInstance().LoadCoreService(ExceptionReportService.GUID);

				_startUpPerformance.StartDetailed("LoadConfiguration");
				desktopFrameManager.Initialize();
				configurationFileLoader.Initialize(desktopFrameManager);
				configurationFileLoader.LoadConfigurationSettings();
				configurationFileLoader.SetUpGUI(true, true);
				CreateResourceDescription(ResourceBaseName, Assembly.GetExecutingAssembly().GetName().Name);

				_startUpPerformance.StartDetailed("CreateWindowManagers");
				CreateWindowManagers();

				_startUpPerformance.StartDetailed("ProcessLoadingSequence");
				_assembliesManager = new DFLAssembliesManager(false, string.Empty);
				_assembliesManager.StartUp(desktopApplicationManager, configurationFileLoader);

				_startUpPerformance.StartDetailed("DesktopStarting");
				OnDesktopStarting();

				_startUpPerformance.StartDetailed("CreateLoadedApplications");
				desktopApplicationManager.CreateLoadedApplications();

				_startUpPerformance.StartDetailed("CreateBars");
				_barManager.Create(false, GUICreatorFlags.Default);

				_startUpPerformance.StartDetailed("RestoreLayout");
				// During start-up the layout manager only remembers the layout; it is applied here.
				((IDesktopLayoutManager)_desktopLayoutManager).RestoreLayout(_desktopLayoutManager.GetCurrentPerspectiveID());
				_desktopLayoutManager.ApplyLayoutFromStartSequence();
				_isWindowRestoreLayoutDone = true;

				_startUpPerformance.StartDetailed("FinalizeLayout");
				startingUp = false;
				_isWindowFinalizationStarted = true;
				_desktopLayoutManager.FinalizeLayout();
				_desktopLayoutManager.FinalizeWindowsDocWinLayout();
				_isWindowFinalizationDone = true;
				_windowManager.CreateHostedControls();

				_startUpPerformance.StartDetailed("DesktopStarted");
				_windowManager.WindowCreatorManager.StartFocusHook();
				OnDesktopStarted();
				_startUpPerformance.StopDetailed();
			}
			catch (StartUpException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new StartUpException(ex);
			}
			finally
			{
				startingUp = false;
				_isStartupRunning = false;
				_startUpPerformance.StopTotal();
			}
		}

		/// <summary>
		/// The engineering desktop's factory makes every desktop object of this desktop.
		/// </summary>
		protected override void CreateFactory()
		{
			DesktopObjectFactory.Instance = new ENGFactory(this);
		}

		/// <summary>
		/// Creates the managers of the desktop foundation layer in the order in which they need
		/// each other's services, and the bar manager of the frame, which is its customise manager too.
		/// </summary>
		protected override void CreateManagers()
		{
			configFileManager = new DFLConfigurationFileManager(AppSettingsFileName);
			desktopObjectPoolManager = new DFLDesktopObjectPoolManager();
			factoryHookManager = new DFLFactoryHookManager();
			contextManager = new DFLContextManager();
			keyStrokeManager = new DFLKeyStrokeManager(keyboardHook, this);
			modalFormManager = new DFLModalFormManager();
			threadSafeEventManager = new DFLThreadSafeEventManager(dflWindowsMessenger);
			desktopFrameManager = new ENGDesktopFrameManager(this);
			persistenceManager = new DFLPersistenceManager(desktopFrameManager);
			desktopApplicationManager = new DFLDesktopApplicationManager();
			statusBarManager = new DFLStatusbarManager();

			BarGUIManager barManager = new BarGUIManager(components, ResourceBaseName, Assembly.GetExecutingAssembly().GetName(), true);
			barManager.ParentForm = this;
			_barManager = barManager;
			ServiceManager.GetInstance().RegisterService(CustomiseManagerService.GUID, barManager);

			configurationFileLoader = new DFLDesktopConfigurationFileLoader(persistenceManager, LoadingSequenceFileName, GetDerivedLoadingSequenceWildcard(), ConfigXMLFileName, true, this);
			_helpFileManager = new DFLHelpFileManager(configurationFileLoader);
		}

		/// <summary>
		/// Docking, tabbed MDI, the window manager with its services, the layout manager and the
		/// window list; they need the configuration, so they come after it is read.
		/// </summary>
		private void CreateWindowManagers()
		{
			_resourceManager = new ResourceManager(ResourceBaseName, Assembly.GetExecutingAssembly());

			_windowManager = new ENGWindowManager(this);
			ReinitializeDockingManager(false);
			ReinitializeTabbedMDIManager();
			_windowManager.Initialize();

			_desktopLayoutManager = new ENGDesktopLayoutManager(this);
			_desktopLayoutManager.Initialize();

			_windowListManager = new ENGWindowListManager();
			_windowListManager.Create();
		}

		#endregion

		#region Shutdown

		/// <summary>
		/// Saves the layout of the windows and bars before the desktop applications close.
		/// </summary>
		public override void ShutDownSequence()
		{
			try
			{
				SaveCurrentLayout();
				OnDesktopShutdown();
			}
			catch (Exception e)
			{
				throw new ShutDownException(e);
			}
			base.ShutDownSequence();
			((IPersistenceManager)persistenceManager).Flush();
			if (_windowListManager != null)
			{
				_windowListManager.Destroy();
			}
		}

		protected override void SaveCurrentLayout()
		{
			if (_desktopLayoutManager != null && configurationFileLoader.RestoreLayout)
			{
				((IDesktopLayoutManager)_desktopLayoutManager).SaveCurrentLayout(_desktopLayoutManager.GetCurrentPerspectiveID());
			}
		}

		#endregion

		#region Window management

		/// <summary>
		/// Gives the window manager a new docking manager on this frame. The tool windows of the old
		/// one are taken over, so that a layout can be loaded or replayed onto them.
		/// </summary>
		internal void ReinitializeDockingManager(bool showFacadeWindow)
		{
			bool facadeShown = showFacadeWindow && ((IDesktopFrameManager)desktopFrameManager).ShowFacadeWindow(true);
			try
			{
				ENGDockingManager oldDockingManager = _windowManager.DockingManager;
				ENGDockingManager dockingManager = new ENGDockingManager(components, _resourceManager);
				dockingManager.HostControl = this;
				if (oldDockingManager != null)
				{
					System.Collections.Generic.List<Control> controls = new System.Collections.Generic.List<Control>();
					System.Collections.IEnumerator enumerator = oldDockingManager.Controls;
					while (enumerator.MoveNext())
					{
						controls.Add((Control)enumerator.Current);
					}
					foreach (Control control in controls)
					{
						oldDockingManager.SetEnableDocking(control, false);
						dockingManager.SetEnableDocking(control, true);
					}
				}
				_windowManager.AttachDockingManager(dockingManager);
				if (oldDockingManager != null)
				{
					components.Remove(oldDockingManager);
					oldDockingManager.Dispose();
				}
			}
			finally
			{
				if (facadeShown)
				{
					((IDesktopFrameManager)desktopFrameManager).ShowFacadeWindow(false);
				}
			}
		}

		/// <summary>
		/// Gives the window manager a new tabbed MDI manager; it shows the documents as tabs while
		/// the MDI style is tabbed.
		/// </summary>
		internal void ReinitializeTabbedMDIManager()
		{
			ENGTabbedMDIManager oldTabbedMDIManager = _windowManager.TabbedMDIManager;
			if (oldTabbedMDIManager != null)
			{
				oldTabbedMDIManager.DetachFromMdiContainer(this, false);
				components.Remove(oldTabbedMDIManager);
				oldTabbedMDIManager.Dispose();
			}
			ENGTabbedMDIManager tabbedMDIManager = new ENGTabbedMDIManager(components);
			if (_windowManager.IsTabbedMDI)
			{
				tabbedMDIManager.AttachToMdiContainer(this);
			}
			_windowManager.AttachTabbedMDIManager(tabbedMDIManager);
		}

		internal void UpdateWindowListManager()
		{
			if (_windowListManager != null)
			{
				_windowListManager.UpdateWindowList();
			}
		}

		/// <summary>
		/// A closed MDI child can stay the active MDI child of its frame; another open child is
		/// activated then.
		/// </summary>
		internal void HandleMicrosoftMDIChildBug(ENGDocumentWindowControlHost closedForm)
		{
			if (closedForm == null || ActiveMdiChild != closedForm)
			{
				return;
			}
			foreach (Form child in MdiChildren)
			{
				if (child != closedForm && child.Visible)
				{
					child.Activate();
					return;
				}
			}
		}

		internal void BringSplashToFront()
		{
			if (_splash != null && !_splash.IsDisposed)
			{
				_splash.BringToFront();
			}
		}

		public override void PreFullScreenChange(bool changing2FullScreen)
		{
			_inFullScreenMode = changing2FullScreen;
			base.PreFullScreenChange(changing2FullScreen);
		}

		private void ENGFrameWindow_Activated(object sender, EventArgs e)
		{
			_isFormActive = true;
		}

		private void ENGFrameWindow_Deactivate(object sender, EventArgs e)
		{
			_isFormActive = false;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
