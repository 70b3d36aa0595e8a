/*
 * Read-only view of a registered service: the service object and its guid.
 */
namespace Callalor.DDP.FoundationObjects.Services
{
    public interface IServiceRegisteredEventArgs
    {
        object Service
        {
            get;
        }

        string Guid
        {
            get;
        }
    }
}
