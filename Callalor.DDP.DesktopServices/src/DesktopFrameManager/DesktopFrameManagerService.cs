/*
 * Collects the types that describe the desktop frame: a mutable handled flag for help requests,
 * identifier strings for the desktop implementations, an immutable record for one implementation,
 * argument types for frame style changes and close queries, and the abstract frame event set. Most
 * values are fixed by constructors. HelpHandled.Handled and DesktopQueryCloseEventArgs.Close are
 * the only writable instance members, so they are the two places where a receiver can hand a
 * decision back. The events span starting, started, activation changes and shutdown, plus
 * operating-system log-off and shutdown notices and unhandled exceptions.
 */
using System;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// Wraps a single bool, false until set, so that a receiver can mark a help request as dealt
	/// with on an object the sender still holds.
	/// </summary>
	public class HelpHandled
	{
		private bool _handled;

		public bool Handled
		{
			get => this._handled;
			set => this._handled = value;
		}
	}

	/// <summary>
	/// The DeskTopFrameManagerService offers central accesss to Frame properties of the control center.
	/// </summary>
	public class DesktopFrameManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the Desktop Object Pool
		/// </summary>
		public static readonly string DesktopObjectPoolGUID = "{833793D7-431A-49bc-89BD-982A02024DB0}";

		/// <summary>
		/// The guid of the ExitSlot
		/// </summary>
		public static readonly string ExitSlotGUID = "DB657540-789F-42EB-888E-35294696A575";

		/// <summary>
		/// The guid to get the DesktopFrameManagerService as desktop service
		/// </summary>
		public static readonly string GUID = "{0977E855-2578-46d2-B524-4B8113A18F5B}";

		/// <summary>
		/// The guid to get the Fullschreen Action
		/// </summary>
		public static readonly string FullScreenActionGUID = "1D533671-A017-44fa-951B-B4B1E18B1B6C";

		/// <summary>
		/// The guid of the FullScreenSlot
		/// </summary>
		public static readonly string FullScreenSlotGUID = "65121B6B-B848-4291-B6BC-1391B15606EE";

		/// <summary>
		/// The guid of the FullScreenToolbar
		/// </summary>
		public static readonly string FullScreenToolbarGUID = "A6178224-8D12-4235-A0CE-A9D41AB6C4BA";

		/// <summary>
		/// The guid of the Menu
		/// </summary>
		public static readonly string MenuGUID = "{38DAC79E-001E-473d-9AF6-FCED37395082}";

		/// <summary>
		/// The guid of the MenuBaseSlot
		/// </summary>
		public static readonly string MenuBaseSlotGUID = "{a6a67981-697f-44e0-9d02-4f71361712cf}";
	}

	/// <summary>
	/// Identifier strings, one per desktop implementation. They are static readonly fields rather
	/// than constants, so referencing assemblies read them at run time.
	/// </summary>
	public class DesktopImplementationGuids
	{
		public static readonly string DesktopImplementationBase = "{11CE72C7-0F63-4117-904D-A0ED4ABEB71C}";
		public static readonly string EngineeringDesktopImplementationOne = "{5029BBC7-3F55-4bf5-BB2C-B936FC12FB4D}";
		public static readonly string EngineeringDesktopImplementationTwo = "{608B1486-4539-4036-BA17-AE2A9DC10245}";
		public static readonly string OperationDesktopImplementation = "{68C97E55-9201-4310-9C8C-D154067BA9DE}";
		public static readonly string COEDesktopImplementation = "{96371C28-2310-4d7a-8CCE-3C37DCE70B92}";
	}

	/// <summary>
	/// Immutable description of one desktop implementation, with every field readonly and assigned
	/// once. The constructor takes the id before the guid and the short name before the full name,
	/// so positional callers must keep that order because the string arguments would swap silently.
	/// </summary>
	public class DesktopImplementationInfo
	{
		private readonly string _guid;
		private readonly DesktopImplementationId _id;
		private readonly string _name;
		private readonly string _shortName;
		private readonly bool _isDefaultConfigurationActive;

		public DesktopImplementationInfo(DesktopImplementationId id, string guid, string shortName, string name, bool isDefaultConfigurationActive)
		{
			_id = id;
			_guid = guid;
			_shortName = shortName;
			_name = name;
			_isDefaultConfigurationActive = isDefaultConfigurationActive;
		}

		public bool IsDefaultConfigurationActive => _isDefaultConfigurationActive;

		public DesktopImplementationId Id => _id;

		public string DesktopImplementationGuid => _guid;

		public string ShortName => _shortName;

		public string Name => _name;
	}

	public class DesktopFrameStyleChangedEventArgs : EventArgs
	{
		private readonly DesktopFrameStyle _frameStyle;

		public DesktopFrameStyleChangedEventArgs(DesktopFrameStyle frameStyle)
		{
			_frameStyle = frameStyle;
		}

		public DesktopFrameStyle FrameStyle => _frameStyle;
	}

	/// <summary>
	/// Carries a fixed shutdown reason plus a Close value that starts as the constructor argument
	/// and can be replaced by any receiver.
	/// </summary>
	public class DesktopQueryCloseEventArgs : EventArgs
	{
		private CloseDesktop _close;
		private readonly DesktopShutdownReasons _reason;

		public DesktopQueryCloseEventArgs(CloseDesktop close, DesktopShutdownReasons reason)
		{
			_close = close;
			_reason = reason;
		}

		public CloseDesktop Close
		{
			get => _close;
			set => _close = value;
		}

		public DesktopShutdownReasons Reason => _reason;
	}

	/// <summary>
	/// Frame events that every implementation must override. Most use plain EventHandler, whose
	/// signature passes only a sender and a base EventArgs.
	/// </summary>
	public abstract class DesktopFrameManagerEvents
	{
		public abstract event DesktopFrameStyleChangedEventHandler DesktopFrameStyleChanged;

		public abstract event DesktopQueryCloseEventHandler DesktopQueryClose;

		public abstract event EventHandler DesktopBoundsChanged;

		public abstract event EventHandler FrameWindowTitleChanged;

		public abstract event EventHandler ShowMenuBarsAndTitleBarChanged;

		public abstract event EventHandler DesktopStarted;

		public abstract event EventHandler DesktopShutdown;

		public abstract event EventHandler DesktopActivated;

		public abstract event EventHandler DesktopDeactivated;

		public abstract event DesktopHelpRequestedEvent DesktopHelpRequested;

		public abstract event EventHandler AskOnCloseChanged;

		public abstract event EventHandler DesktopIconChanged;

		public abstract event EventHandler UPSActivated;

		public abstract event EventHandler OSUserLogOff;

		public abstract event EventHandler OSShutdown;

		public abstract event EventHandler DesktopStarting;

		/// <summary>
		/// Uses the framework's UnhandledExceptionEventHandler, whose args expose the exception
		/// object and whether the runtime is terminating.
		/// </summary>
		public abstract event UnhandledExceptionEventHandler UnhandledException;
	}
}
