namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// These are the arguments of the desktop application unloaded event dispatched by
	/// the Desktop Application Manager.
	/// </summary>
	public interface IDesktopApplicationUnLoadedEventArgs
	{
		/// <summary>
		/// This is the DesktopApplication object.
		/// </summary>
		object DesktopApplication
		{
			// The application that was unloaded, typed as object.
			get;
		}
	}
}
