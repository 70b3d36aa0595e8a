namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// For each document window opened the when desktop is about to close
	/// the following option are possible.
	/// </summary>
	public enum CloseDocumentWindow
	{
		/// <summary>
		/// Do Nothing, cancel close.
		/// </summary>
		CancelClose = 0,

		/// <summary>
		/// Ask The user everytime within a messagebox.
		/// </summary>
		Ask = 1,

		/// <summary>
		/// Do not ask the user for confirmation silently closing the document.
		/// </summary>
		Close = 2
	}
}
