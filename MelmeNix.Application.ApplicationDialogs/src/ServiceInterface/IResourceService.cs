/*
 * Looks up a resource by its key name and returns it untyped.
 */
using System.Windows;

namespace MelmeNix.Application.ApplicationDialogs.ServiceInterface
{
    public interface IResourceService
    {
        object GetResourceByKey(string resourceKeyName);
    }
}
