/*
 * Service info type exposing the tool window manager's GUID string.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
	public class ToolWindowManagerService : IServiceInfo
	{
		public static readonly string GUID = "{DAF7E3E0-C02D-4abb-9937-1970DE2C1E09}";
	}
}
