using Callalor.DDP.DesktopObjects.Contexts;

namespace Callalor.DDP.DesktopServices.ContextManager
{
	/// <summary>
	/// The event handler delegate for the ContextCreated event
	/// </summary>
    public delegate void ContextCreatedEventHandler(object sender, ContextCreatedEventArgs args);

	/// <summary>
	/// The event handler delegate for the ContextStateChanged event
	/// </summary>
    public delegate void ContextStateChangedEventHandler(object sender, ContextStateChangedEventArgs args);
}
