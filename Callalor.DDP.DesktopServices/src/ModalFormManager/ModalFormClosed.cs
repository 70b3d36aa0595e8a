using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;
namespace Callalor.DDP.DesktopServices.ModalFormManager
{
	/// <summary>
	/// Event handler delegate for the ModalFormClosed events.
	/// </summary>
	public delegate void ModalFormClosedEventHandler(object sender, ModalFormClosedEventArgs args);
}
