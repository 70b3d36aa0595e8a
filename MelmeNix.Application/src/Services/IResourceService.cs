/*
 * Looks up a resource object by its key name and returns it.
 */
namespace MelmeNix.Application.Services
{
    public interface IResourceService
    {
        object GetResourceByKey(string resourceKeyName);
    }
}
