using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.PersistenceManager
{
	/// <summary>
	/// The PersistenceManagerService serves as a container for objects, which save and load
	/// their persistence data to or from ini or otherwise configured files.
	/// </summary>
	public class PersistenceManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the PersistenceManagerService as desktop service
		/// </summary>
		public static readonly string GUID = "{E762A11F-F015-4cf8-8D1F-675533F027DC}";
	}
}
