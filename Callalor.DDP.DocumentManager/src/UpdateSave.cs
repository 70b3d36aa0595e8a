namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Delegate for UpdateSave Event.
	/// </summary>
	public delegate void	UpdateSave(bool flag);
}
