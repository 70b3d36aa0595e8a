/*
 * Service info type holding only a static readonly GUID string.
 */
using Callalor.DDP.FoundationObjects.Services;
namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
	public class ThreadSafeEventManagerService : IServiceInfo
	{
		public static readonly string GUID = "{47AA1F75-BA09-41d5-BE87-DB6EE07DF7DA}";
	}
}
