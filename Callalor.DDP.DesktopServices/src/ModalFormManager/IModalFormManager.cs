using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Windows;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopServices.ModalFormManager
{
	/// <summary>
	/// Modal forms shown through this manager raise created and closed events.
	/// </summary>
	public interface IModalFormManager
	{
		/// <summary>
		/// Shows the modal form.
		/// </summary>
		/// <param name="modalFormToShow">The modal form to show.</param>
		DialogResult Show(ModalForm modalFormToShow);

		/// <summary>
		/// Shows the modal form.
		/// </summary>
		/// <param name="modalFormToShow">The modal form to show.</param>
		DialogResult Show(Form modalFormToShow);

		/// <summary>
		/// Close a modal form.
		/// </summary>
		/// <param name="modalFormToClose">The modal form to close.</param>
		void Close(ModalForm modalFormToClose);

		/// <summary>
		/// Close a modal form.
		/// </summary>
		/// <param name="modalFormToClose">The modal form to close.</param>
		void Close(Form modalFormToClose);

		/// <summary>
		/// The created and closed notifications are raised here.
		/// </summary>
		ModalFormManagerEvents Events
		{ 
			get; 
		}
	}
}
