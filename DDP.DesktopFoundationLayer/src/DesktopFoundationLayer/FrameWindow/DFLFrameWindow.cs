using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Text;
using Microsoft.Win32;

using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Threading;
using System.Reflection;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Performance;

using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

using Callalor.DDP.BaseUtils.NativeImplementation;

using Callalor.DDP.SharedMemory;


using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;

using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.KeyboardHook;

using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;

using Callalor.DDP.BarInterface;

namespace Callalor.DDP.DesktopFoundationLayer.FrameWindow
{
public class DFLFrameWindow : System.Windows.Forms.Form
{
#region Fields
	public static string DesktopConfigurationName = "DFL";

	// Windows message identifiers
	private const int WM_CLOSE = 0x0010;
	private const int WM_QUERYENDSESSION = 0x0011;
	private const int WM_ENDSESSION = 0x0016;
	private const int WM_SHOWWINDOW = 0x0018;
	private const int WM_ACTIVATEAPP = 0x001C;
	private const int WM_WINDOWPOSCHANGING = 0x0046;
	private const int WM_HELP = 0x0053;
	private const int PANEL_SERVICE_MESSAGE = 9573;
	private const int PANEL_SERVICE_MESSAGE_SHUTDOWN = 9574;
	private const int WA_ACTIVE = 1;
	private const int WA_INACTIVE = 0;
	private const long ENDSESSION_LOGOFF = 0x80000000L;

	// Geräte für Native Fenster :== Native window handles, management members
	private IntPtr        _frameHwnd = IntPtr.Zero;
	private IntPtr        _lastHandle = IntPtr.Zero;

	// Verwaltung für Tastatur
	protected DFLKeyboardHook keyboardHook;

	// Geräte für benutzerspezifische Implementationen :== Custom objects
	protected FormWindowState previousFormWindowState;
	protected bool				finishedStarting = false;

	// Geräte für interne Verwaltung :== Internal management facilitites
	protected DFLFactoryHookManager factoryHookManager;
	protected DFLDesktopApplicationManager desktopApplicationManager;
	protected DFLDesktopObjectPoolManager desktopObjectPoolManager;
	protected DFLConfigurationFileLoader configurationFileLoader;
	protected static DFLConfigurationFileManager configFileManager;
	protected static string[] commandLineArguments;
	protected DFLStatusbarManager statusBarManager;
	protected DFLDesktopFrameManager desktopFrameManager;
	protected DFLThreadSafeEventManager threadSafeEventManager;
	protected DFLContextManager contextManager;
	protected DFLKeyStrokeManager keyStrokeManager;
	protected DFLModalFormManager modalFormManager;
	protected DFLPersistenceManager persistenceManager;

	// statische Flags
	protected static bool _startedWithDefaultConfiguration = true;


	protected bool frameManagerShutdown = false;
	protected bool startingUp = true;
	protected bool _shuttingDown = false;
	protected bool hideFrame = false;
	protected bool suppressFireResizeEvent	= false;
	protected ResourceManager langBaseResMan = null ;

	protected AssemblyResourceDescription resourceDescription;
	protected DesktopObjectPool frameWindowDesktopObjectPool;
	protected ResourceString frameWindowTitle;

	protected DFLWindowsMessenger dflWindowsMessenger;

	protected bool        _endSession;
	private DFLWindowsMessenger _refWindowsMessenger;
	private static XmlSchemaSet _xmlSchemaSet;

	private readonly System.Windows.Forms.Timer _memoryTimer;
  
	private FrameHelpRequestedEvent _frameHelpRequested;
	// Unhandled exceptions filter, let the desktop manager
	// log this exceptions.
	protected static long UnhandledExceptionFilter(NativeAPI.EXCEPTION_POINTERS ep)
	{
		StringBuilder exceptionMessage = new StringBuilder();
		exceptionMessage.Append("An unhandled Native Exception has occured.");
		exceptionMessage.Append("\nExceptionAddress: ").Append(ep.pExceptionRecord.ExceptionAddress);
		exceptionMessage.Append("\nExceptionCode: ").Append(ep.pExceptionRecord.ExceptionCode);
		exceptionMessage.Append("\nExceptionFlags: ").Append(ep.pExceptionRecord.ExceptionFlags);

		ApplicationException ex = new ApplicationException(exceptionMessage.ToString());

		NotifyCrashed(ex);

		// Returning 0 means the exception is not handled here and the search goes on.
		return 0;
	}

	// Unhandled exceptions filter, let the desktop manager
	// log this exceptions.
	protected static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
	{
		NotifyCrashed((Exception)args.ExceptionObject);
	}

	protected static void NotifyCrashed(Exception ex)
	{
		// Windows forms application has used ThreadAbortException for the exit trough
		// Application.Exit (this is a design flaw). Just ignore this type of exceptions.
		if (ex is System.Threading.ThreadAbortException)
			return;

		// When the frame manager service is unavailable, for example very early or very late, the
		// exception is traced and a message box is shown instead.
		IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
		if (desktopFrameManager != null)
		{
			desktopFrameManager.HandleUnhandledException(ex, true);
		}
		else
		{
			DFLUtils.TraceException(ex);
			
			MessageBox.Show( 
				ex.Message,
				null,
				MessageBoxButtons.OK,
				MessageBoxIcon.Stop
				);
		}
	}
#endregion

#region Events
	public event FrameHelpRequestedEvent FrameHelpRequested
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add 
		{
			_frameHelpRequested += value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		remove 
		{
			_frameHelpRequested -= value;
		}
	}
#endregion

#region Properties

	public static bool StartedWithDefaultConfiguration
	{
		get { return _startedWithDefaultConfiguration; }
	}

	/// <summary>
	///   Gets if the application is in shutdown sequence.
	/// </summary>
	public bool IsInShutDownSequence
	{
		get 
		{	
			return _shuttingDown;
		}
	}

	public virtual void SetSystemState()
	{
		return;
	}

	public virtual void ResetSystemState()
	{
		return;
	}

	/// <summary>
	///   Gets or sets wether the frame used by this desktop frame environment is shutdown
	/// </summary>
	public bool FrameManagerShutdown
	{
		get { return frameManagerShutdown; } 
		set { frameManagerShutdown = value; } 
	}

	public IntPtr FrameHwnd
	{
		get { return _frameHwnd; }
	}

	public IBarGUIManager GuiBarManager
	{
		get { return _barManager; }
	}

	/// <summary>
	/// The main title text of the frame window displayed on the Titlebar
	/// </summary>
	public ResourceString FrameWindowTitle
	{
		get { return frameWindowTitle;}
		set { frameWindowTitle = value;}
	}

	/// <summary>
	/// Property for the application manager
	/// </summary>
	public DFLDesktopApplicationManager DesktopApplicationManager
	{
		get { return desktopApplicationManager;}
	}

	/// <summary>
	/// Property for the configurationfile loader
	/// </summary>
	public DFLConfigurationFileLoader ConfigurationFileLoader
	{
		get { return configurationFileLoader; }
	}

	/// <summary>
	/// Property for the persistence manager
	/// </summary>
	public DFLPersistenceManager PersistenceManager
	{
		get { return persistenceManager;}
	}

	/// <summary>
	/// Property for the configurationfile manager
	/// </summary>
	public DFLConfigurationFileManager ConfigurationFileManager
	{
		get { return configFileManager;}
	}

	/// <summary>
	///   Command line arguments
	/// </summary>
	public static string[] CommandLineArguments
	{
		get { return commandLineArguments; }
	}

	/// <summary>
	/// Property for the context manager
	/// </summary>
	public DFLContextManager ContextManager
	{
	    get { return contextManager;}
	}

	/// <summary>
	/// Property for the desktop frame manager object
	/// </summary>
	public DFLDesktopFrameManager DesktopFrameManager
	{
		get { return desktopFrameManager;}
	}

	/// <summary>
	/// The desktop's windows messenger object
	/// </summary>
	public DFLWindowsMessenger WindowsMessenger
	{
	  get { return _refWindowsMessenger; }
	}

	/// <summary>
	///   Gets if the framework is currently active.
	/// </summary>
	/// <remarks>
	///	  This method returns the value of active for the whole desktop. In its default behavior (\sa OnDesktopActivated),
	///   this flag controls if the Desktop Frameworks is active or not. The Desktop Framework is considered as active, if
	///   one of its windows has the focus and if this windows belongs to the DFL's desktop frame window. This flag indicated
	///   wether the DFL is active or not, but does not indicate, if any of its windows is selected by the user. 
	/// </remarks>
	public static bool Active
	{
		get { return DesktopActive; }
	}

	/// <summary>
	/// True if the Frame is to be hidden; otherwise false. Default is false;
	/// </summary>
	/// <remarks>
	///	   If in your derived frame this flag is set to true prior to the OnStartUp
	///    method the main form will be suppressed. This feature is used currently for
	///    derived applications in which the applications manages all visible windows
	///    and the own frame does not exist. In such an environment the hidden frame
	///    is used as a central place to perform DFL application managment actions.
	/// </remarks>
	public bool ShouldHideTheFrame
	{
		get    { return hideFrame;}
		set    { hideFrame = value;}
	}

	public virtual System.Windows.Forms.Control StatusBarContainer
	{
		get 
		{
			return null;
		}
	}

	public bool SuppressFireResizeEvent
	{
		get { return suppressFireResizeEvent; }
	}

#endregion

#region Methods
	protected internal virtual bool HoldsFocus
	{
		get { return ContainsFocus; }
	}

	/// <summary>
	///    Rearrange the containers after resize
	/// </summary>
	public virtual void RePositionContainers()
	{
		return;
	}

	public virtual void AnchorDocumentContainer(bool anchor)
	{
		return;
	}
	
	public virtual void ShutDownSequence()
	{
    
		try
		{
			// The flag is set first so that OnVisibleChanged stops correcting visibility while the
			// desktop closes. Any failure is wrapped in ShutDownException, which OnClosing
			// catches.
			_shuttingDown = true;
			keyStrokeManager.SaveKeyInfo();
			desktopApplicationManager.CloseDesktop();
			GlobalResourceManager.OnShutDown();
		}
		catch(Exception e)
		{
			throw new ShutDownException(e); 
		}
	}

	public bool IsFrameClosing()
	{
		// The frame counts as closing only while the SHUTTING_DOWN flag is set in DesktopState.
		if ((((IDesktopFrameManager)desktopFrameManager).DesktopState & DesktopState.IsShuttingDown) != DesktopState.IsShuttingDown)
		{
			return false;
		}
		return true;
	}


	/// <summary>
	///   SimpleFrame Set current bookmark before closing
	///   for FileEntries in recent opened File
	/// </summary>
	public virtual bool CanDocumentsClose()
	{
		return true;
	}

	/// <summary>
	///   Gets wether the application is in startup sequence
	/// </summary>
	public bool IsInStartUpSequence
	{
		get { return startingUp; }
	}

	/// <summary>
	///   XMLSchemaSet shared between applications 
	/// </summary>
	public static XmlSchemaSet XMLSchemaSet
	{
		get 
		{
			if( _xmlSchemaSet == null )
				_xmlSchemaSet= new XmlSchemaSet();
			return _xmlSchemaSet;
		}
		set{ _xmlSchemaSet = value;}
	}

	public virtual void PreFullScreenChange(bool changing2FullScreen)
	{
	}

	public virtual void PostFullScreenChange(bool changing2FullScreen)
	{
	}
	/// <summary>
	/// Overriden to allow Frame exchange.
	/// </summary>
	public new string Text
	{
		get {return base.Text;}
		set {ApplyWindowText( value );}
	}

	protected virtual void ApplyWindowText(string text)
	{
		base.Text = text;
	}

	public new FormBorderStyle FormBorderStyle
	{
		get {return base.FormBorderStyle;}
		set {ApplyFormBorderStyle ( value );}
	}

	protected virtual void ApplyFormBorderStyle( FormBorderStyle style )
	{
		// An unchanged style is not set again: under Mono that would shrink the frame by the
		// height of the menu a maximized MDI child adds.
		if (base.FormBorderStyle != style)
			base.FormBorderStyle = style;
	}

	/// <summary>
	///   Checks if there are more than one desktop frames and brings the first one to the desktop.
	/// </summary>
	public static bool BringRunningSecondInstanceToFront
	{
		get 
		{
			System.Diagnostics.Process process;
			Process[] processes;
			try
			{
				process = Process.GetCurrentProcess();
				// Reading process names can throw InvalidOperationException when performance
				// counters are disabled. The user is told, and the exception is rethrown.
				processes = Process.GetProcessesByName(process.ProcessName);
			}  
			// InvalidOperationException will be thrown if performance counter aren't enabled
			catch (InvalidOperationException)
			{
				// Show a message box
				ResourceManager resManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", Assembly.GetExecutingAssembly());
				string message = resManager.GetString("PerformanceCounterDisabled");

				MessageBox.Show(message, "Callalor IndraWorks", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// report exception
				throw;
			}

			// if the main module isn't accessable return
			if (process.MainModule == null)
			{
				return false;
			}

			// The first other process running the same executable (path compared without case)
			// decides the result. If it has no main window yet, the result is false and nothing is
			// brought forward.
			foreach (Process p in processes)
			{
				if (p.MainModule != null)
				{
					if (p.MainModule.FileName.ToLower() == process.MainModule.FileName.ToLower())
					{
						if (p.Id != process.Id)
						{
							if (p.MainWindowHandle != IntPtr.Zero)
							{
								NativeAPI.SetForegroundWindow(p.MainWindowHandle);

							}
							else
							{
								return false;
							}
							return true;
						}
					}
				}
			}
			return false;
		}
	}

	public static bool DesktopActive
	{
		get
		{
			// The flag lives in StaticObjectsPool under a fixed key, so every frame in the process
			// shares it. It is registered lazily with a default of true.
			if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive"))
			{
				StaticObjectsPool.RegisterStaticObject("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive", true);
			}

			return (bool)StaticObjectsPool.GetValue("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive");
		}

		set
		{
			if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive"))
			{
				StaticObjectsPool.RegisterStaticObject("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive", true);
			}

			StaticObjectsPool.SetValue("Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.desktopActive", value);
		}
	}

	protected virtual void OnDesktopReady()
	{
	}

	/// <summary>
	///   Keeps the visible state in line with the native window before notifying.
	/// </summary>
	protected override void OnVisibleChanged( EventArgs e )
	{
		// A change that came through SetVisibleCore is passed on as is. Only changes from
		// elsewhere are checked against the native window.
		if ( _setVisibleCoreWasCalled )
		{
			_setVisibleCoreWasCalled = false;
			base.OnVisibleChanged( e );
			return;
		}

		bool visibilityCorrected = false;
		if ( IsHandleCreated && !startingUp && !IsInShutDownSequence )
		{
			// Pending messages are pumped first so the native visibility is up to date. When
			// Visible is corrected, the assignment raises the notification again, so this one is
			// dropped.
			Application.DoEvents();
			if ( NativeAPI.IsWindowVisible( Handle ) != Visible )
			{
				visibilityCorrected = true;
				Visible = NativeAPI.IsWindowVisible( Handle );
			}
		}

		if ( !visibilityCorrected )
			base.OnVisibleChanged( e );
	}

	protected override void SetVisibleCore( bool value )
	{
		_setVisibleCoreWasCalled = true;
		try
		{
			base.SetVisibleCore( value );
		}
		catch ( ObjectDisposedException ex )
		{
			// An ObjectDisposedException is swallowed only when it names this form's own type.
			// That covers showing or hiding a form that has already been disposed.
			if ( ex.ObjectName != GetType().Name )
				throw;
		}
	}
#endregion

#region Notifier
	public event System.EventHandler DesktopStarting = null;

	protected void OnDesktopStarting()
	{
		if (DesktopStarting != null)
		{
			// Each handler is invoked on its own, so an exception in one is reported without
			// stopping the rest. Timing is recorded only when PerformanceManager is initialized.
			Delegate[] methodList = DesktopStarting.GetInvocationList();
			foreach (Delegate del in methodList)
			{
				try
				{
					object[] args = {this, EventArgs.Empty};
					long key = 0;
					if (PerformanceManager.IsInitialized)
						key = PerformanceManager.GetInstance().Start("DesktopFoundationLayer", "OnDesktopStarting",	del.Target.ToString(), "");
					del.Method.Invoke(del.Target,args);
					if (PerformanceManager.IsInitialized)
						PerformanceManager.GetInstance().Stop(key);
				}
				catch( Exception exception )
				{
					ExceptionReport.DoReport( exception );
				}
			}
		}
	}

	public event System.EventHandler DesktopStarted	= null;

	protected void OnDesktopStarted()
	{			
		// Set application title, after we are sure that all modules are well initiated!
		if ((desktopFrameManager != null) && (!string.IsNullOrEmpty(configurationFileLoader.TitlebarText)))
		{
			IDesktopFrameManager dfm = desktopFrameManager; // COM cast required to overcome ambiguity
			if (string.IsNullOrEmpty(dfm.FrameWindowTitle))
			{
				dfm.FrameWindowTitle = configurationFileLoader.TitlebarText;
			}
		}

		if ( DesktopStarted != null )
		{
			Delegate[] methodList = DesktopStarted.GetInvocationList();
			foreach(Delegate del in methodList)
			{
				try
				{
					object[] args = {this, EventArgs.Empty};
					long key = 0;
					if (PerformanceManager.IsInitialized)
						key = PerformanceManager.GetInstance().Start("DesktopFoundationLayer", "OnDesktopStarted",	 del.Target.ToString(), "");
					// invoke callback
					del.Method.Invoke( del.Target, args );
					if (PerformanceManager.IsInitialized)
						PerformanceManager.GetInstance().Stop(key);
				}
				catch ( Exception exception )
				{
					ExceptionReport.DoReport( exception );
				}
			}
		}

		// finishedStarting turns on activation tracking in WndProc.
		finishedStarting = true;
	}
  
	public event EventHandler DesktopShutdown = null;
  
	protected void OnDesktopShutdown()
	{
		DFLFrameWindow_Deactivated();    
		if ( DesktopShutdown != null )
			DesktopShutdown( this, EventArgs.Empty );
	}

	public event EventHandler DesktopActivated = null;

	protected virtual void DFLFrameWindow_Activated()
	{
		if ( DesktopActivated != null )
			DesktopActivated( this, EventArgs.Empty );
	}

	public event EventHandler DesktopDeactivated = null;
  
	protected virtual void DFLFrameWindow_Deactivated()
	{
		if ( DesktopDeactivated != null )
			DesktopDeactivated( this, EventArgs.Empty );
	}

	protected void RaiseDesktopDeactivated()
	{
		if ( DesktopDeactivated != null )
			DesktopDeactivated( this, EventArgs.Empty );
	}

	protected void RaiseDesktopActivated()
	{
		if ( DesktopActivated != null )
			DesktopActivated( this, EventArgs.Empty );
	}
#endregion

#region Windows Notifier

	void WindowsMessenger_WindowsMessageRecieved( int id, IntPtr args )
	{
		switch ( id )
		{
			case PANEL_SERVICE_MESSAGE :
				int value = args.ToInt32();
				DesktopShutdownReasons shutdownReason = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_USER;
				// The panel-service lParam maps to a shutdown reason: 1 is OS, 2 is application,
				// and any other value is user.
				if ( value == 1 )
					shutdownReason = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_OS;
				else if ( value == 2 )
					shutdownReason = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_APPLICATION;
				OnDesktopQueryClose( shutdownReason );               
				break;

		}
	}

	private void UICultureChanged( object sender, UICultureChangedEventArgs args )
	{
		IBarGUIManager barManager = GuiBarManager;
		if ( barManager != null )
			barManager.ResetResourceManager();
	}

#endregion

#region Implementation of abstract event handlers of Form
	/// <summary>
	/// Overrides the OnFormClosed-Event to set the application handle to null
	/// </summary>
	/// <param name="e"></param>
	protected override void OnFormClosed (FormClosedEventArgs e)
	{
		base.OnFormClosed (e);
		_frameHwnd = IntPtr.Zero;
	}

  
	/// <summary>
	/// Implements OnHandleCreated-Event
	/// </summary>
	/// <param name="e"></param>
	protected override void OnHandleCreated(EventArgs e)
	{
		_frameHwnd = Handle;
		base.OnHandleCreated(e);
	}

	/// <summary>
	/// Implements the OnHandleDestroyed-Event.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnHandleDestroyed(EventArgs e)
	{   
		_frameHwnd = IntPtr.Zero;
		base.OnHandleDestroyed(e);
	}
  
	/// <summary>
	/// Overriden OnLoadEvent
	/// </summary>
	/// <param name="args"></param>
	protected override void OnLoad( EventArgs args )
	{
		base.OnLoad( args );
	  
		try
		{
			_frameHwnd = Handle;
			StartUpSequence();
		}
		/*
		 * CAUTION!  Don't add any Exception handlers here! 
		 * The exception handling is made in the App's Main!
		 */  
		catch(StartUpException ex)
		{
		  // The window is moved off-screen so the failed frame isn't seen before Application.Exit
		  // takes effect. _crashOnLoadMethod makes OnClosing skip the user query.
		  Location = new Point( -10000, -10000 );
		  _crashOnLoadMethod = true;
		  ExceptionReport.DoReport( ex );
		  Application.Exit();
		}
	}

  private void Application_LeaveThreadModal(object sender, EventArgs e)
  {
      _modalLoopEntered = false;
      OnApplicationLeaveThreadModal();
  }

  private void Application_EnterThreadModal(object sender, EventArgs e)
  {
      _modalLoopEntered = true; 
      OnApplicationEnterThreadModal();
  }

  #endregion

  #region Overrideables

  /// <summary>
  ///   Sets the endSession Flag to the given value
  /// </summary>
  /// <param name="endSession"></param>
  protected virtual void SetEndSession( bool endSession )
  {
    _dataQueryEndSession.SetData( endSession );
    desktopFrameManager.EndSession = endSession;
    _endSession = endSession;
  }

  protected virtual void OnApplicationEnterThreadModal ()
  {
  }
  protected virtual void OnApplicationLeaveThreadModal()
  {
  }

  /// <summary>
  ///   Closes the panel service; returns false if closing was refused.
  /// </summary>
  protected virtual bool ClosePanelService( bool closeWithoutQuery )
  {
    return true;
  }

	/// <summary>
	/// By default this method will execute the window manager close
	/// and cancel, if the ResourceDispatcher recommends a cancel
	/// decision.
	/// By default the args.Cancel property will be set to true and 
	/// window manager will be cancelled. If the desktop should be 
	/// closed properly the args.Cancel propetry should be set to false.
	/// </summary>
	/// <param name="args"></param>
	protected override void OnClosing( CancelEventArgs args )
	{
		//the windows manager is querying if the session could be end
		//if the session could be end - the desktop should be closed 
		//so cancel this command, to end the session
		if (_queryEndSession)
			return;

		// Ignore OnClosing while in StartingUp (PrimaryMainFrame)
		if ( FrameManagerShutdown || startingUp)
			return;

		// When startup failed in OnLoad, the panel service is closed without a query and no other
		// checks run.
		if ( _crashOnLoadMethod )
		{
			ClosePanelService( true );
			return;
		}

		try
		{
			if ( desktopFrameManager != null )
			{
				// These checks run in order: frame manager veto, then application unload, then the
				// panel service. Any refusal cancels the close and removes the closing state that
				// WM_CLOSE set.
				bool cancelFlag = desktopFrameManager.OnDesktopQueryCancelClose(this, DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_USER);
				if ( cancelFlag == true )
				{
					args.Cancel = true;
					desktopFrameManager.RemoveDesktopClosingState();
					return;
				}
			}
      
			if ( desktopApplicationManager != null )
			{
				// Check if all applications allow the shutdown
				if (!desktopApplicationManager.CanUnLoadAllApplications())
				{
					args.Cancel = true;
					desktopFrameManager.RemoveDesktopClosingState();
					return;
				}
			}

			if ( !ClosePanelService( false ) )
			{
				args.Cancel = true;
				desktopFrameManager.RemoveDesktopClosingState();
				return;
			}


			// If the desktop framework is not shutdown until here (caused by the window manager)
			if ( ( FrameManagerShutdown != true ) && ( desktopFrameManager != null ) )
			{
				desktopFrameManager.ShutDownFrame( false, DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_USER );
				args.Cancel = false;
			}
		}
		catch(ShutDownException e)
		{
			ExceptionReport.DoReport( e );
			Application.Exit();
		}
	}
#endregion

#region Windows message handling

	private int KeyboardObserver( int nCode, int wParam, int lParam )
	{
		// Only process, if key is up, else return (FWK ignored)
		if ( ( ( lParam >> 16 ) & 0xFFFF & 0x8000 ) != 0 )
			return 0;

		if ( ( NativeAPI.GetKeyState ( 0x70 ) ) < 0 )
		{
			_lastHandle = IntPtr.Zero;
		}

		return 0;
	}

	[PermissionSet( SecurityAction.Demand,	Name="FullTrust")]
	protected override void WndProc( ref Message m )
	{
		bool handled = false;

		switch( m.Msg )
		{
#region Windows input events
			case WM_HELP:
				NativeAPI.HELPINFO helpInfo = (NativeAPI.HELPINFO) ( m.GetLParam(typeof ( NativeAPI.HELPINFO ) )) ;

				// A repeat help request for the same item is swallowed and never reaches
				// base.WndProc. Pressing F1 (key code 0x70) clears _lastHandle in
				// KeyboardObserver, so the next request is passed on again.
				if ( _lastHandle != IntPtr.Zero && _lastHandle == helpInfo.hItemHandle )
					return;

				_lastHandle = helpInfo.hItemHandle;
				
				if ( _frameHelpRequested != null )
					_frameHelpRequested( helpInfo );

				
				break;
#endregion	// Windows input events

#region Windows Borderstyles handling
			case WM_WINDOWPOSCHANGING:
				// Check if the window position is changing, then change the form window state for 
				// future changes
				if ( WindowState == FormWindowState.Minimized )
					break;
				
				previousFormWindowState = this.WindowState;
				break;
#endregion	// Window border styles

#region Windows session handling

			// A positive lParam marks an OS-driven request. Later WM_QUERYENDSESSION messages are
			// then ignored, and OnClosing stops querying. The message is reposted through the
			// messenger and handled later in WindowsMessenger_WindowsMessageRecieved.
			case PANEL_SERVICE_MESSAGE :

			{
				IntPtr windowsMessageValue = m.LParam;
				if ( windowsMessageValue.ToInt32() > 0 )
				{
					_queryEndSession = true;
					_ignoreQueryEndSession = true;
				}
				WindowsMessenger.PostWindowsMessage( PANEL_SERVICE_MESSAGE, m.LParam );
			}
			return;

			case PANEL_SERVICE_MESSAGE_SHUTDOWN :
			{
				// While a session-end query is pending, the shutdown is deferred to WM_ENDSESSION.
				// The message still reaches base.WndProc.
				if ( _queryEndSession )
				{
					_doShutdownInEndSession = true;
					break;
				}
				else
				{
					// The closing state and FrameManagerShutdown have to be set before
					// ShutDownFrame, so that the resulting OnClosing skips the user query.
					desktopFrameManager.SetDesktopClosingState();
					FrameManagerShutdown = true;
					desktopFrameManager.ShutDownFrame( false, DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_USER );
					return;
				}
			}


#endregion
#region Windows activation and session handling
			// Showing the window arms a one-shot 2-second timer. OnMemoryTick stops it before
			// trimming the working set.
			case ( WM_SHOWWINDOW ):
				_memoryTimer.Interval = 2000;
				_memoryTimer.Start( );
			break;

			case ( WM_ACTIVATEAPP ):
				IntPtr wParam = m.WParam;
				
				// Activation is reported only after startup has finished and while the frame is
				// not closing. Other wParam values, such as minimized-activation codes, change
				// nothing.
				if (wParam.ToInt32() == WA_ACTIVE && finishedStarting == true && IsFrameClosing() == false)
				{
					DFLFrameWindow_Activated();
					DesktopActive = true;
          // The static DesktopActive (shared through StaticObjectsPool) and the instance
          // desktopActive are kept in step.
          desktopActive = true;
				}
				//should be called when the application is active but not active any more
				else
				{
					IntPtr param2 = m.WParam;
					if (param2.ToInt32() == WA_INACTIVE && finishedStarting == true && IsFrameClosing() == false)
					{
						desktopActive = false;
						DesktopActive = false;
						DFLFrameWindow_Deactivated();
					}
				}
				break;

			case ( WM_CLOSE ):
				desktopFrameManager.SetDesktopClosingState();
			break;

			// The handler is called twice, because of UPS or OS shutdown or restart
      // Yepp, Win Forms is calling this message 3 times due to the session ending after determing, that all apps will shutdown
      // This bastard is calling this message again after a query end session (the first message call), and the result was a
      // messed up shutdown process
			case ( WM_QUERYENDSESSION ):

        SetEndSession( true );

				desktopFrameManager.SetDesktopClosingState();

				// "Workaround / Kludge / Hack"  
				// Sometimes a session gets ended after query end session, even if the final query Close returns cancelled.
				// The PanelService was already canceled, but not the session .So ignore the subsequent WM_QUERYENDSESSION
				if ( _ignoreQueryEndSession )
				{
					break;
				}


				// To prevent a second unwanted query end session message, because of query end session result true
				// ( Windows is sending the message a second time, without choice ), the endSession flag for internal use
				// is set accordingly
				_queryEndSession = true;
				DesktopShutdownReasons foreignReason  = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_APPLICATION;
				IntPtr lparam = m.LParam;
				// lParam is truncated to 32 bits and widened to long before masking. That means
				// the logoff bit 0x80000000 is found both when the value sign-extends and when it
				// doesn't.
				if ( ( lparam.ToInt32() &  ENDSESSION_LOGOFF ) == ENDSESSION_LOGOFF )
				{
					foreignReason = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_OS;
				}

        // The layout has to be saved before the query, because a permitted query leads to the
        // frame being closed.
        SaveCurrentLayout(); // Touchscreen shutdown / windows shutdown button
				// save current layout, because after this step the frame will be closed !
				bool cancelResult = desktopFrameManager.OnDesktopQueryCancelClose(this, foreignReason);


				// Check the result of the window manager cancel evaluation
				// The return value has two different meanings:
				// return value = false ==> everything what is needed to make a total
				// shutdown is permitted. Be sure to cancel all steps to permit the
				// session end. The desktop will be destroyed by OnClosing
				// return value = true ==> something went wrong and we have to perform the
				// complete cancel logoff action and cancel it ourselves.

        // ClosePanelService first!
        if (!cancelResult)
        {
          cancelResult = !ClosePanelService(false);
        }

				// Workaround / Kludge / Hack
				// below (carefully)
				if ( cancelResult == true )
				{
					desktopFrameManager.RemoveDesktopClosingState();
					_queryEndSession = false;
					m.Result = new IntPtr(0);
				}
				else
				{
					// PrimaryMainFrame
					_doShutdownInEndSession = true;

					m.Result = new IntPtr (-1);
				}
				// handled keeps base.WndProc from processing the message, so the Form's own
				// session handling never overrides m.Result.
				handled = true;
        // EndSession is true only while this message is being handled. It is reset before
        // returning in both the cancel and the agree cases.
        SetEndSession( false );
			break;
        
			// Gets called if logoff was canceled and the session get ended after this.
			// Workaround / Kludge / Hack
			// to handle ending session after query close cancel (weird windows behaviour, hacked here)
			case ( WM_ENDSESSION ):

				SetEndSession( true );
                
				IntPtr endSessionValue = m.WParam;
				// Both branches set the same flag. Any nonzero wParam (the session really ends)
				// forces the shutdown, whatever the earlier query decided.
				if ( endSessionValue.ToInt32() > 0 )
				{
					if ( _queryEndSession )
					{
						_doShutdownInEndSession = true;
					}
					else
					{
						_doShutdownInEndSession = true;
					}
				}

				// This is also reached with wParam 0 when an earlier query or panel-service
				// shutdown message left the flag set.
				if ( _doShutdownInEndSession )
				{
				  DesktopShutdownReasons shutdownReason  = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_APPLICATION;
					IntPtr logOffResult	=	m.LParam;
					if ( ( logOffResult.ToInt32() &  ENDSESSION_LOGOFF ) == ENDSESSION_LOGOFF )
					{
						shutdownReason = DesktopShutdownReasons.DESKTOP_SHUTDOWN_REASON_OS;
					}
					
					desktopFrameManager.SetDesktopClosingState();
					_queryEndSession = false;
					// FrameManagerShutdown is set before ShutDownFrame so that the OnClosing
					// raised by the shutdown returns early and doesn't query a second time.
					FrameManagerShutdown = true;
					desktopFrameManager.ShutDownFrame( false, shutdownReason );
				}
				handled = true;
        SetEndSession( false );
				break;
#endregion
			default :
				break;
		}

		if ( !handled )
			base.WndProc( ref m );
	}

	private void OnDesktopQueryClose( DesktopShutdownReasons reason )
	{
		// The cancel decision is published to other processes through the "DesktopQueryClose"
		// shared memory: 1 means cancelled, 0 means allowed.
		SharedMemory.SharedMemory dataQueryClose = new SharedMemory.SharedMemory("DesktopQueryClose", SharedMemoryCreationFlag.Create, 100);
		bool cancelResult = desktopFrameManager.OnDesktopQueryCancelClose(this, reason);
		if ( cancelResult )
		{
		  dataQueryClose.SetData( 1 );
		}
		else
		{
		  dataQueryClose.SetData( 0 );
		}
		
		//should be executed becaus in this case possobly an OnClosing is not executed
		if ((cancelResult) && (_queryEndSession == true))
		{
			_queryEndSession = false;
		}
	}

	private void OnMemoryTick( object sender, EventArgs args )
	{
		try
		{
		  _memoryTimer.Stop();
		  IntPtr handle = System.Diagnostics.Process.GetCurrentProcess().Handle;
		  // The process handle is narrowed to an int here. Failures are swallowed, because
		  // trimming is optional.
		  int pid = handle.ToInt32();
		  IntPtr intPtrMinWS = Process.GetCurrentProcess().MinWorkingSet;
		  int minWorkingSet = intPtrMinWS.ToInt32();
		  int maxWorkingSet = Process.GetCurrentProcess().MaxWorkingSet.ToInt32();
  
  
		  // Passing -1 for both sizes asks Windows to trim the working set. Only when that
		  // succeeds are the earlier limits written back.
		  int result = NativeAPI.SetProcessWorkingSetSize( pid, -1, -1 );
		  if ( result != 0 )
		  {
			  NativeAPI.SetProcessWorkingSetSize( pid, minWorkingSet, maxWorkingSet );
		  }
		}
		catch
		{
		}
	}
#endregion // Windows message handling

#region General helper classes

	/// <summary>
	/// Replaces % Arguments with the given Arguments and 
	/// returns the string with the replacements.
	/// </summary>
	/// <param name="resManager"></param>
	/// <param name="stringToGet"></param>
	/// <param name="string1"></param>
	/// <param name="string2"></param>
	/// <param name="string3"></param>
	/// <param name="string4"></param>
	/// <param name="string5"></param>
	/// <returns></returns>
	protected static string GetResourceString(ResourceManager resManager, string stringToGet, string string1, string string2, string string3, string string4, string string5)
	{
		// A missing resource returns null. The placeholders %1 to %5 are replaced in order, and a
		// literal "\n" becomes a real newline. For example, with "%1 missing" and string1 "X", the
		// result is "X missing".
		string returnString = resManager.GetString(stringToGet);
		if ( returnString != null )
		{
			returnString = returnString.Replace("%1",string1);
			returnString = returnString.Replace("%2",string2);
			returnString = returnString.Replace("%3",string3);
			returnString = returnString.Replace("%4",string4);
			returnString = returnString.Replace("%5",string5);
			return returnString.Replace("\\n","\n");
		}
		return null;
	}

  protected bool CompareCOMFileVersion( string uuid, string expectedVersion, string name )
  {
    if ( langBaseResMan == null ) 
    {
      langBaseResMan = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", Assembly.GetExecutingAssembly());
    }
 
    Version expVersion = new Version( expectedVersion );
    RegistryKey regKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + uuid + "\\InprocServer32");

    string message;

    if ( regKey == null )
    {
      message = GetResourceString( langBaseResMan, "NotRegistered", name, uuid, string.Empty, string.Empty, string.Empty );				
      MessageBox.Show( message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error );
      return false;
    }

    string path = regKey.GetValue( string.Empty ) as string;

    // A missing default value gives null, not an empty string, and then fails the File.Exists
    // check.
    if ( path == string.Empty )
    {
      message = GetResourceString( langBaseResMan, "UuidNotFound", name, uuid, string.Empty, string.Empty, string.Empty );
      MessageBox.Show( message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error );
      return false;
    }

    if (!File.Exists( path ))
    {
      message = GetResourceString( langBaseResMan, "FileNotFound", path, name, string.Empty, string.Empty, string.Empty );
      MessageBox.Show( message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error );
      return false;
    }

    if ( path != null )
    {
      Version versionActual =  new Version( FileVersionInfo.GetVersionInfo( path ).FileVersion );

      // Only a version lower than expected is rejected. For example, with "2.1" expected, 2.0.5
      // fails and 2.1.0 or 3.0 passes. The Version constructor throws on malformed input.
      if ( versionActual < expVersion )
      {

        message = GetResourceString( langBaseResMan, "WrongVersion", name, FileVersionInfo.GetVersionInfo( path ).FileVersion, expectedVersion, uuid, path );
        MessageBox.Show( message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error );
        return false;
      }
    }

    return true;
  }

  /// <summary>
  ///   UPS Shutdown in place
  /// </summary>
  protected bool UPSShutdownWindowActive
  {
    get
    {
      return ( _upsShutdownWindow != null && _upsShutdownWindow.Visible );
    }
    set
    {
      if ( value )
      {
        if ( _upsShutdownWindow == null )
        {
          _upsShutdownWindow = new DFLUPSShutdownNotificationForm( Icon );
        }
        _upsShutdownWindow.Show();
        // Messages are pumped so the notification form is painted at once.
        Application.DoEvents();
      }
      else
      {
				if ( _upsShutdownWindow != null )
				{
					_upsShutdownWindow.Hide();
					_upsShutdownWindow.Dispose();
					_upsShutdownWindow = null;
				}
      }
    }
  }
  /// <summary>
  ///   Takes entry from shared memory for a possible pending shutdown caused by PanelService
  /// </summary>
  protected static bool PanelServiceCausedShutdown
  {
    get
    {
      try
      {
        SharedMemory.SharedMemory dataPanelServiceShutdown = new SharedMemory.SharedMemory("PanelServiceShutdown", SharedMemoryCreationFlag.Create, 100);
			
        object obj = dataPanelServiceShutdown.GetData();
        if ( obj != null )
        {
          // A missing entry or a read failure reads as true, so the OS shutdown is assumed.
          return (bool)obj;
        }
        else
        {
          // no entry -> default ( shutdown OS, because security level 2 )
          return true;
        }
      }
      catch
      {
        // If an exception occurs, assume safe mode  ( shutdown OS )
        return true;
      }

    }
  }
#endregion


#region Dispose

  /// <summary>
  /// Dispose (override default).
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    try
    {
      Application.EnterThreadModal -= new EventHandler( Application_EnterThreadModal );
      Application.LeaveThreadModal -= new EventHandler( Application_LeaveThreadModal );
      // An exception while disposing ends the application instead of propagating.
      base.Dispose( disposing );
    }
    catch 
    {
      Application.Exit();
    }
    return;
  }

  /// <summary>
  ///   Gets the title fot MessageBox's if already accessible from DLC.
  /// </summary>
  /// <returns></returns>
  private string GetMessageBoxTitle()
  {
    string messageBoxTitle = string.Empty;
    if ( desktopFrameManager != null )
    {
      messageBoxTitle = ((IDesktopFrameManager)desktopFrameManager).MessageBoxTitle;
    }
    return messageBoxTitle;
  }

  #endregion // Dispose

#region Constructor
	/// <summary>
	///	  Default designer constructor, inits all components by calling InitializeComponent
	///   Sets up the messenger for inter form message objects and returns.
	/// </summary>
	public DFLFrameWindow()
	{
    InitializeComponent();

    keyboardHook = new DFLKeyboardHook();
    // The hook is installed in the constructor and lives as long as the frame.
    keyboardHook.NotifyKeyDown += new NativeAPI.HookProc( KeyboardObserver );
    keyboardHook.SetHook();

    langBaseResMan = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", Assembly.GetExecutingAssembly());

		// dflWindowsMessenger is created in InitializeComponent, which must run before this line.
		_refWindowsMessenger = dflWindowsMessenger;
		_refWindowsMessenger.WindowsMessageRecieved += new WindowsMessageHandler( WindowsMessenger_WindowsMessageRecieved );

    _memoryTimer = new System.Windows.Forms.Timer();
    _memoryTimer.Tick += new EventHandler( OnMemoryTick );

    GlobalResourceManager.GetInstance().UICultureChanged += new UICultureChangedHandler( UICultureChanged );

    Application.EnterThreadModal += new EventHandler( Application_EnterThreadModal );
    Application.LeaveThreadModal += new EventHandler( Application_LeaveThreadModal );
	}
      
	/// <summary>
	/// Implements the necessary Windows Form Designer code!
	/// </summary>
	private void InitializeComponent()
	{
    this.dflWindowsMessenger = new DFLWindowsMessenger();
    this._refWindowsMessenger = this.dflWindowsMessenger;
    this.SuspendLayout();
    // 
    // dflWindowsMessenger
    // 
    this.dflWindowsMessenger.Location = new System.Drawing.Point(-8, 184);
    this.dflWindowsMessenger.Name = "dflWindowsMessenger";
    this.dflWindowsMessenger.Size = new System.Drawing.Size(1, 1);
    this.dflWindowsMessenger.TabIndex = 0;
    // 
    // DFLFrameWindow
    // 
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.Controls.AddRange(new System.Windows.Forms.Control[] { this.dflWindowsMessenger});
    this.Name = "DFLFrameWindow";
    this.ResumeLayout(false);
	}
#endregion

#region Committal Methods
	protected virtual void SaveCurrentLayout ()
	{
	}
  
	/// <summary>
	/// Mandatory startingSequence that supports the start over of the application.
	/// </summary>
	protected virtual void StartUpSequence ()
	{
	}

	/// <summary>
	/// Create all the managers that we need. The creation order is important
	/// since some managers might request services from other managers during
	/// their lifetimes.
	/// </summary>
	protected virtual void CreateFactory ()
	{
	}
  
	/// <summary>
	/// Creates the resource description for that DFL
	/// </summary>
	protected virtual void CreateResourceDescription( string baseName, string assemblyName )
	{
		// Create the DFL desktop ogject pool
		frameWindowDesktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
		frameWindowDesktopObjectPool.GUID = Guid.NewGuid().ToString();
   
		// Create the DFL assembly resource object
		resourceDescription = frameWindowDesktopObjectPool.NewAssemblyResourceDescription();
		resourceDescription.GUID = Guid.NewGuid().ToString();
		
		resourceDescription.BaseName = baseName;
		resourceDescription.Assembly = assemblyName;
		
		frameWindowDesktopObjectPool.ResourceDescriptions.Add( resourceDescription );

		// Notify the desktop object pool manager about the new desktop object pool that is associated with DFL
		IDesktopObjectPoolManager desktopObjectPoolManagerService = ServiceManager.GetInstance().QueryService( DesktopObjectPoolManagerService.GUID ) as IDesktopObjectPoolManager;
		desktopObjectPoolManagerService.CreateDesktopObjectPool( frameWindowDesktopObjectPool );
	}
  
	/// <summary>
	///	   Do your overrides here
	/// </summary>
	protected virtual void CreateManagers()
	{
	}

	protected virtual void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
	{
		Text = frameWindowTitle.Text;
	}
   
	/// <summary>
	/// Attempts to read the Derived LoadingSequence from the 
	/// local config document
	/// </summary>
	/// <returns></returns>
	protected virtual string GetDerivedLoadingSequenceWildcard()
	{
		return string.Empty;
	}

#endregion

#region Overridable peer methods
  /// <summary>
  /// Override to handle when the window has been actiated
  /// </summary>
  public virtual void OnDDPFrameActivated()
  {
  }
  /// <summary>
  /// Override to handle when the window has been deactivated
  /// </summary>
  public virtual void OnDDPFrameDeactivated()
  {
  }

#endregion

  #region Private Members

  // For checking so that we can regulate mouse clicks correct
    protected bool desktopActive = true;
    
    /// <summary>
    /// CreateNew is used here, while the other shared-memory areas use Create. SetEndSession
    /// publishes the end-session flag through this area.
    /// </summary>
    protected SharedMemory.SharedMemory _dataQueryEndSession = new SharedMemory.SharedMemory("QueryEndSession", SharedMemoryCreationFlag.CreateNew, 100);

    private DFLUPSShutdownNotificationForm _upsShutdownWindow;

    protected DFLAssembliesManager _assembliesManager;

    protected bool _modalLoopEntered;

    protected bool _crashOnLoadMethod;

    protected IBarGUIManager _barManager;

    private bool _queryEndSession;

    private bool _ignoreQueryEndSession;

    private bool _doShutdownInEndSession;

    private bool _setVisibleCoreWasCalled;

  #endregion
}
}
