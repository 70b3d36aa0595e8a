namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// The information handed to a desktop application when it is destroyed.
	/// </summary>
	public interface IDesktopApplicationDestroyInfo
	{
	}
}
