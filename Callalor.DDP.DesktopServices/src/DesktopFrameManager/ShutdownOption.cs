/*
 * Enumerates shutdown choices; None, the zero value, is the default.
 */
namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	public enum ShutdownOption
	{
		None = 0,
		Cancel = 1,
		IWShutdown = 2,
		TurnOff = 3,
		Reboot = 4
	}
}
