namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// Implemented by applications that are loaded into the desktop.
	/// </summary>
	public interface IDesktopApplication
	{
		/// <summary>
		/// Create and Destroy bracket the lifetime of an application loaded into the desktop.
		/// </summary>
		void Create(IDesktopApplicationCreateInfo info);
		void Destroy(IDesktopApplicationDestroyInfo info);
	}
}
