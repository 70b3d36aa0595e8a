namespace Callalor.DDP.FoundationObjects.Services
{
	/// <summary>
	/// Marks a class that describes a service: it names the service's GUID (a static field "GUID")
	/// under which the implementation is registered at and queried from the ServiceManager.
	/// </summary>
	public interface IServiceInfo
	{
	}
}
