namespace Callalor.DDP.DesktopServices.FactoryHookManager
{
	/// <summary>
	/// The event handler delegate for the DesktopObjectInstantiated event.
	/// </summary>
	public delegate void DesktopObjectInstantiated(object sender, FactoryHookServiceEventArgs args);
}
