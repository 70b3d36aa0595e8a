namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
	/// <summary>
	/// The interface for the DDP about box service 
	/// </summary>
	public interface IAboutBoxManager
	{
        /// <summary>
        /// Shows the about box through the desktop service rather than by opening a form directly.
        /// </summary>
        void ShowDialog();
	}
}
