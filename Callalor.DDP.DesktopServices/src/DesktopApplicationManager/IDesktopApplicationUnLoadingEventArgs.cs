namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// These are the arguments of the desktop application unloading event dispatched by
	/// the Desktop Application Manager.
	/// </summary>
	public interface IDesktopApplicationUnLoadingEventArgs
	{
		/// <summary>
		/// This is the DesktopApplication object.
		/// </summary>
		object DesktopApplication
		{
			// The application about to be unloaded, typed as object.
			get;
		}
		
		/// <summary>
		/// Can be set by the client to cancel the unload process.
		/// </summary>
		bool Cancel
		{
			// Setting this to true lets a handler cancel the unload.
			get;
			set;
		}
	}
}
