using System.Windows.Forms;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Windows;
namespace Callalor.DDP.DesktopServices.WindowManager
{
	/// <summary>
	/// This interface defines the methods and properties available when using the
	/// DDP Window Manager. Services client are able to obtain this service
	/// by querying the Service Manager for the desktopWindowManager GUID.
	/// The services client can then cast to an IWindowManager interface.
	/// This interface provides standard window management and tracking services.
	/// </summary>
	public interface IWindowManager
	{
		/// <summary>
		/// Returns true if CustomizeDialog is active, false otherwise.
		/// </summary>
		bool IsCustomizeDialogActive
		{
			// Lets callers skip focus changes while the customise dialog is open.
			get;
		}
		
		/// <summary>
		/// Sets the focus to the previous attempt to activate.
		/// </summary>
		void SetFocus();
		
		/// <summary>
		/// Reactivates the last focused window.
		/// This method is called by the status bar and
		/// input fields and combo boxes on toolbars to
		/// set the focus back to the engineering desktop
		/// if the status bar pane or other static mutable
		/// control lost its focus.
		/// </summary>
		void ReactivateLastFocusedWindow();
	}
}
