/*
 * Read-only view of an unregistered service's guid.
 */
namespace Callalor.DDP.FoundationObjects.Services
{
    public interface IServiceUnRegisteredEventArgs
    {
        string Guid
        {
            get;
        }
    }
}
