using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.HelpFileManager
{
	/// <summary>
	/// The HelpFileManagerService acts as a manager for the help file.
	/// </summary>
	public class HelpFileManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the HelpFileManagerService as desktop service.
		/// </summary>
		public static readonly string GUID = "{9D50CB0F-B64F-4a01-95B7-48F28A47DC97}";
	}
}
