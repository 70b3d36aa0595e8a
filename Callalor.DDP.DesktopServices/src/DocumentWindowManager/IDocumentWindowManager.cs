using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// This interface defines the methods and properties available when using the
	/// DDP Document Window Manager. Services client are able to obtain this service
	/// by querying the Service Manager for the desktopDocumentWindowManager GUID.
	/// The services client can then cast to an IDocumentWindowManager interface.
	/// This interface provides standard DocumentWindow management and tracking.
	/// This interface is similar to IToolWindowManager.
	/// </summary>
	public interface IDocumentWindowManager
	{
		/// <summary>
		/// Windows is of type IWindowList, a separate list from Documents.
		/// </summary>
		Window ActiveDocument{get;set;}
		DocumentWindowMDIStyle MDIStyle{get;set;}
		DocumentWindowManagerEvents Events{get;}
		IDocumentWindowList Documents{get;}
		void ActivateNextDocument();
		IWindowList Windows{get;}
		Window GetFocusedWindow();
		/// <summary>
		/// Query this before closing documents; false means at least one must stay open.
		/// </summary>
		bool CanCloseDocuments();
		/// <summary>
		/// Changing this raises the freeze event.
		/// </summary>
		bool Freeze{get;set;}
		void Arrange(DocumentWindowArrangementConstants style);
		System.Drawing.Size GetMDIContainerSize();
		/// <summary>
		/// Sets the MDI window state of one window, for example minimised.
		/// </summary>
		void SetMDIWindowState(Window window, FormWindowState state);
	}

	#region ITabFolder
	/// <summary>
	/// This interface defines the methods and properties available for the
	/// DocumentWindowManager's TabbedMDI tab folders.
	/// </summary>
	public interface ITabFolder
	{
		IWindowList Windows{get;}
		void Close();
		/// <summary>
		/// Moves a window to a new position inside this tab folder.
		/// </summary>
		void ChangeIndex(Window window, int index);
	}
	#endregion

	#region ITabFolderList
	/// <summary>
	/// This interface defines the methods and properties available for the
	/// DocumentWindowManager's TabbedMDI tab folders list.
	/// </summary>
	public interface ITabFolderList
	{
		int Count{get;}
		ITabFolder GetAt(int index);
	}
	#endregion

	#region IWindowList
	/// <summary>
	/// This interface defines the methods and properties available for the
	/// DocumentWindowManager's DocumentWindow list.
	/// </summary>
	public interface IWindowList
	{
		int Count{get;}
		Window GetAt(int index);
	}
	#endregion
}
