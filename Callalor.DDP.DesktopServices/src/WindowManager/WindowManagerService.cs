/*
 * Service info type exposing the window manager's GUID string.
 */
using Callalor.DDP.FoundationObjects.Services;
namespace Callalor.DDP.DesktopServices.WindowManager
{
	public class WindowManagerService : IServiceInfo
	{
		public static readonly string GUID = "{1B3C6CFB-7B12-4d71-962B-AFB77AFBC0A8}";
	}
}
