using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ModalFormManager
{
	/// <summary>
	/// Defines the notification events related to the creation and closing of the 
	/// desktop's modal forms.
	/// </summary>
	public interface IModalFormManagerEvents
	{
		/// <summary>
		/// Raised when a modal form is created.
		/// </summary>
		void ModalFormCreated(object sender, ModalFormCreatedEventArgs args);
		/// <summary>
		/// Raised when a modal form is closed.
		/// </summary>
		void ModalFormClosed(object sender, ModalFormClosedEventArgs args);
	}
}
