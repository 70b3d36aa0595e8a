using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ConfigurationFileManager
{
	/// <summary>
	/// The ConfigurationFileManagerService offers an unified way to access all
	/// configuration files for engineering, designer and optimizer format configuration.
	/// </summary>
	/// <remarks>
	/// In the current version, the designer of desktop frameworks and desktop
	/// applications use special implementations of this service to specify the
	/// locations of the files, i.e. the service is actually implemented in several
	/// framework components.
	/// Clients should not check for the existence of the service, because it is
	/// a performance overhead that should be avoided. They can rely upon it
	/// to be always available. If a call to a member of this service object does
	/// not get any response, the configuration consumer should behave properly if
	/// nothing is configured at all.
	/// </remarks>
	public class ConfigurationFileManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the ConfigurationFileManagerService as desktop service.
		/// </summary>
		public static readonly string GUID = "{BC703E85-6963-44ea-87DC-5FCE2554C8C8}";
	}
}
