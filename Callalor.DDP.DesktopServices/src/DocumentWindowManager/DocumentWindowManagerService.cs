/*
 * Supplies the argument types for document window events and the manager's lookup keys. The base
 * args carry the source DocumentWindow, and the query-close args add a Close value that a receiver
 * can overwrite. The active-window, active-document and freeze args do not derive from EventArgs.
 * They keep their state in protected fields and offer a parameterless constructor that leaves
 * those fields null or false.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public class DocumentWindowManagerEventArgs : System.EventArgs
	{
		protected DesktopObjects.Windows.DocumentWindow _source;

		public DocumentWindowManagerEventArgs(DesktopObjects.Windows.DocumentWindow source)
		{
			_source = source;
		}

		public DesktopObjects.Windows.DocumentWindow Source => _source;
	}

	public class DocumentWindowManagerQueryCloseEventArgs : DocumentWindowManagerEventArgs
	{
		/// <summary>
		/// The initializer runs first but is always replaced by closeEnum, because this is the
		/// class's only constructor.
		/// </summary>
		protected CloseDocumentWindow _close = CloseDocumentWindow.Close;

		public DocumentWindowManagerQueryCloseEventArgs(DesktopObjects.Windows.DocumentWindow source,
		    CloseDocumentWindow closeEnum) : base(source)
		{
			_close = closeEnum;
		}

		public CloseDocumentWindow Close
		{
			get => _close;
			set => _close = value;
		}
	}

	/// <summary>
	/// Holds both the window that lost activity and the one that gained it. The fields are
	/// protected, so subclasses can assign them, and the parameterless constructor leaves both
	/// null.
	/// </summary>
	public class DocumentWindowManagerActiveDocumentChangedEventArgs
	{
		protected DesktopObjects.Windows.Window _newWindow;
		protected DesktopObjects.Windows.Window _previousWindow;

		public DocumentWindowManagerActiveDocumentChangedEventArgs()
		{
		}

		public DocumentWindowManagerActiveDocumentChangedEventArgs(DesktopObjects.Windows.Window previousWindow,
		    DesktopObjects.Windows.Window newWindow)
		{
			_previousWindow = previousWindow;
			_newWindow = newWindow;
		}

		public DesktopObjects.Windows.Window PreviousWindow => _previousWindow;

		public DesktopObjects.Windows.Window NewWindow => _newWindow;
	}

	public class DocumentWindowManagerActiveWindowChangedEventArgs
	{
		protected DesktopObjects.Windows.Window _newWindow;

		public DocumentWindowManagerActiveWindowChangedEventArgs()
		{
		}

		public DocumentWindowManagerActiveWindowChangedEventArgs(DesktopObjects.Windows.Window newWindow)
		{
			_newWindow = newWindow;
		}

		public DesktopObjects.Windows.Window NewWindow => _newWindow;
	}

	/// <summary>
	/// Frozen stays false unless the bool constructor is used or a subclass sets the protected
	/// field.
	/// </summary>
	public class DocumentWindowManagerFreezeEventArgs
	{
		protected bool _frozen;

		public DocumentWindowManagerFreezeEventArgs()
		{
		}

		public DocumentWindowManagerFreezeEventArgs(bool frozen)
		{
			_frozen = frozen;
		}

		public bool Frozen => _frozen;
	}

	public class DocumentWindowManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the Desktop Object Pool
		/// </summary>
		public static readonly string DesktopObjectPoolGUID = "{80D2936A-D66D-4a37-8A5C-FB8F48510305}";

		/// <summary>
		/// The guid of your service
		/// </summary>
		public static readonly string GUID = "{0843DFE7-0AB2-4295-8B35-4A72D2FB9B40}";

		// Actions
		public static readonly string MDISwitchSlotGUID = "39C1A763-DF94-45b1-8CF0-71C7E7CCB23A";
	}

	public class DocumentWindowManagerGUIDs
	{
		public static readonly string ActiveDocumentMenuGUID = "{D4136FBC-C37D-4b39-9382-BEA7096C2A74}";

		public static readonly string DocumentWindowListActionGUID = "{C37CF6B8-F2D7-4af8-8A32-6BF622788C8E}";

		public static readonly string DocumentWindowListSlotGUID = "{ACFA279A-A7A3-41BD-B2AF-3844486C7FB9}";

		public static readonly string MDISwitchGUID = "{2A9286C1-5719-4e4b-B63E-FB9BDC94B80B}";
	}
}
