namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// Implemented by desktop applications that do preload work on a thread.
	/// </summary>
	public interface IPreloadDesktopApplication
	{
		/// <summary>
		/// Runs on a preload thread, so it must not touch user interface objects directly.
		/// </summary>
		void PreloadThreadProc();
	}
}
