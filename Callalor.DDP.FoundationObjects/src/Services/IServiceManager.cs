/*
 * Contract for registering, unregistering and looking up service objects by a guid string.
 */
namespace Callalor.DDP.FoundationObjects.Services
{
    public interface IServiceManager
    {
        void RegisterService(string guid, object service);
        void UnRegisterService(string guid);
        object QueryService(string guid);
    }
}
