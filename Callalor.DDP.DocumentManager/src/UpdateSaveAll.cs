namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Delegate for UpdateSaveAll Event
	/// </summary>
	public delegate void UpdateSaveAll(bool flag);
}
