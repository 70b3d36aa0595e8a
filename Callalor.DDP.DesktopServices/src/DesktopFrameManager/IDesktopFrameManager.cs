using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// This interface defines the methods and properties available when using the
	/// DDP Desktop Framework Manager. Services client are able to obtain this service
	/// by querying the Service Manager for the desktopFrameManager GUID.
	/// The services client can then cast to an IDesktopFrameManager interface.
	/// This interface provides standard desktop information to clients. This interface
	/// is standard to all DDP desktops.
	/// </summary>
	public interface IDesktopFrameManager
	{
		/// <summary>
		/// Entry point for unhandled exceptions; isTerminating tells whether the runtime is ending
		/// the process.
		/// </summary>
		void HandleUnhandledException(Exception unhandledException, bool isTerminating);

		/// <summary>
		/// Shutsdown the current desktop and all of the specific desktop facilities.
		/// </summary>
		bool Shutdown();

		/// <summary>
		/// Shutsdown the current desktop and all of the specific desktop facilities due
		/// to an impending system restart or other normal user system exit.
		/// </summary>
		void SystemShutdown();

		/// <summary>
		/// Shutsdown the current desktop and all of the specific desktop facilities due
		/// to an impending system restart or other normal user system exit. This overload 
        /// allows for the notification dialog to be enabled or disabled.
		/// </summary>
		void SystemShutdown(bool showDialog);

		/// <summary>
		/// The State of the Main window. Get or set the visible state such as FormWindowState.Minimized.
		/// </summary>
		FormWindowState WindowState { get; set; }

		/// <summary>
		/// Get or set the boundry rectangle for the main desktop window. This can be interpreted for each of the different desktop
		/// styles. This is a memory copy not by reference Rectangle, Point and Size or RectangleF, PointF, and SizeF are all value types (i.e. not reference types).
		/// </summary>
		Rectangle Bounds { get;set; }

		/// <summary>
		/// Gets or Sets the Y extent of the main desktop form.  This maps to the Bounds Rectangle.Y value.
		/// You should not use this property directly because the value is already contained in the Bounds rectangle.  This is a convenience property.
		/// <seealso cref="Rectangle.Y">Rectangle.Y</seealso>
		/// </summary>
		int Top { get; set; }

		/// <summary>
		/// Gets or Sets the X extent of the main desktop form.  This maps to the Bounds Rectangle.X value.
		/// You should not use this property directly because the value is already contained in the Bounds rectangle.  This is a convenience property.
		/// <seealso cref="Rectangle.X">Rectangle.X</seealso>
		/// </summary>
		int Left {get;set;}

		/// <summary>
		/// Gets or Sets the X extend of the main desktop form. This maps to the Bounds Rectangle.Width value.
		/// You should not use this property directly because the value is already contained in the Bounds rectangle.  This is a convenience property.
		/// <seealso cref="Rectangle.Width">Rectangle.Width</seealso>
		/// </summary>
		int Width { get;set;}

		/// <summary>
		/// Gets or Sets the Y extent of the main desktop form. This maps to the Bounds Rectangle.Height value.
		/// You should not use this property directly because the value is already contained in the Bounds rectangle.  This is a convenience property.
		/// <seealso cref="Rectangle.Height">Rectangle.Height</seealso>
		/// </summary>
		int Height { get;set;}

		/// <summary>
		/// Changing the style raises DesktopFrameStyleChanged.
		/// </summary>
		DesktopFrameStyle FrameStyle
		{
			get;
			set;
		}

		/// <summary>
		/// All frame events are raised from this object.
		/// </summary>
		DesktopFrameManagerEvents Events
		{
			get;
		}

		/// <summary>
		/// Changing the title raises FrameWindowTitleChanged.
		/// </summary>
		string FrameWindowTitle
		{
			get;
			set;
		}
		
		/// <summary>
		/// Changing this raises ShowMenuBarsAndTitleBarChanged.
		/// </summary>
		bool ShowMenuBarsAndTitleBar
		{
			get;
			set;
		}

		/// <summary>
		/// Changing this raises AskOnCloseChanged.
		/// </summary>
		bool AskOnClose
		{
			get;
			set;
		}

		/// <summary>
		/// A string that names the icon; changing it raises DesktopIconChanged.
		/// </summary>
		string DesktopIcon
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the handle to the mainframe window.
		/// </summary>
		IntPtr Hwnd 
		{
			get;
		}

		/// <summary>
		/// Use this as the owner when showing dialogs over the main frame.
		/// </summary>
		IWin32Window Win32Window
		{
			get;
		}

		/// <summary>
		/// A flags value, so test single bits with a mask rather than comparing for equality.
		/// </summary>
		DesktopState DesktopState
		{
			get;
		}

		/// <summary>
		/// Controls whether help requests are passed on as events.
		/// </summary>
		bool FireHelpRequest
		{
			get;
			set;
		}

		/// <summary>
		/// Shows and focus's the DDPFrameWindow.
		/// </summary>
		bool ShowFacadeWindow(bool show);

		/// <summary>
		/// Shows or hides the floating windows together.
		/// </summary>
		void ShowFloatingWindows(bool show);

		void Show();

		void Hide();

		/// <summary>
		/// Identifies this desktop, for example when calling the multi-desktop methods.
		/// </summary>
		string CurrentDesktopId
		{
			get;
		}

		/// <summary>
		/// Title to use on message boxes so that they match the desktop.
		/// </summary>
		string MessageBoxTitle
		{
			get;
		}

		string ApplicationName
		{
			get;
		}

		/// <summary>
		/// Describes which desktop implementation is running.
		/// </summary>
		DesktopImplementationInfo DesktopImplementation
		{
			get;
		}

		/// <summary>
		/// This property suspends and restarts layout of dockable bars.
		/// </summary>
		bool SuspendBarLayout 
		{ 
			get; 
			set; 
		}
	}
}
