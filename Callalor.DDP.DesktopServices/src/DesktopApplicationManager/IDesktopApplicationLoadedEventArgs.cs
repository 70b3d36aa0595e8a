namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// These are the arguments of the desktop application loaded event dispatched by
	/// the Desktop Application Manager.
	/// </summary>
	public interface IDesktopApplicationLoadedEventArgs
	{
		/// <summary>
		/// This is the DesktopApplication object.
		/// </summary>
		object DesktopApplication
		{
			// Typed as object; cast it to the application interface you expect.
			get;
		}
	}
}
