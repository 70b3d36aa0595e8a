/*
 * Holds the service's GUID string as a static readonly field.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
	public class StatusbarManagerService : IServiceInfo
	{
		public static readonly string GUID = "{5DCD37B4-2352-4b84-8E19-59B6A0E7F176}";
	}
}
