namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
	/// <summary>
	/// The desktop services aboutbox manager interface for extra info.
	/// </summary>
	public interface IExtraInfo
	{
		/// <summary>
		/// Implemented by code that adds its own information to the about box.
		/// </summary>
		void DoExtraInfo();
	}
}
