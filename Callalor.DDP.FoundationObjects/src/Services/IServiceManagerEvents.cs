/*
 * Declares handler signatures for a ServiceManager registering or unregistering a service, and an
 * interface whose two methods match them.
 */
namespace Callalor.DDP.FoundationObjects.Services
{
    public delegate void ServiceRegisteredHandler(ServiceManager sender, ServiceRegisteredEventArgs args);
    public delegate void ServiceUnRegisteredHandler(ServiceManager sender, ServiceUnRegisteredEventArgs args);

    public interface IServiceManagerEvents
    {
        void ServiceRegistered(ServiceManager sender, ServiceRegisteredEventArgs args);
        void ServiceUnRegistered(ServiceManager sender, ServiceUnRegisteredEventArgs args);
    }
}
