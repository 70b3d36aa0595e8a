using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.ModalFormManager
{
	/// <summary>
	/// Event handler delegate for the ModalFormCreated events.
	/// </summary>
	public delegate void ModalFormCreatedEventHandler(object sender, ModalFormCreatedEventArgs args);
}
