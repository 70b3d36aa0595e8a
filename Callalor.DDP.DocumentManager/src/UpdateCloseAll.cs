namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Delegate for UpdateCloseAll Event.
	/// </summary>
	public delegate void UpdateCloseAll(bool flag);
}
