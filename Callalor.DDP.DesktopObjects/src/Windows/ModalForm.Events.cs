using System;

namespace Callalor.DDP.DesktopObjects.Windows
{
	// This type defines an event which is fired when the a modal dialogue is activated
	public delegate void ModalFormActivatedEventHandler(DesktopObject sender, EventArgs args);

	// This type defines an event which is fired when the a modal dialogue is closed
	public delegate void ModalFormClosedEventHandler(DesktopObject sender, EventArgs args);

	/// <summary>
	/// Events raised by a modal form.
	/// </summary>
	public interface IModalFormEvents
	{
		/// <summary>
		/// Raised when the maximise box setting changes.
		/// </summary>
		void MaximiseBoxChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the minimise box setting changes.
		/// </summary>
		void MinimiseBoxChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the control box setting changes.
		/// </summary>
		void ControlBoxChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the ModalDialogLayoutStyle changes.
		/// </summary>
		void ModalDialogLayoutStyleChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the ModalDialogButtons set changes.
		/// </summary>
		void ModalDialogButtonsChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the Resizable setting changes.
		/// </summary>
		void ResizableChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the help button setting changes.
		/// </summary>
		void HelpButtonChanged(Object sender, EventArgs args);

		/// <summary>
		/// Raised when the modal form closes; unlike the setting events, the sender is a
		/// DesktopObject.
		/// </summary>
		void ModalFormClosed(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the modal form is activated.
		/// </summary>
		void ModalFormActivated(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the ShowInTaskBar setting changes.
		/// </summary>
		void ShowInTaskBarChanged(DesktopObject sender, EventArgs args);
	}
}
