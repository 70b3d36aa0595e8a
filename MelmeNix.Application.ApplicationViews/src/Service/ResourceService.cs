namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using MelmeNix.Application.Services;

    /// <summary>
    /// The Application's Resource Service
    /// </summary>
    [Export(typeof(IResourceService))]
    public class ResourceService : IResourceService
    {
        /// <summary>
        /// Gets the resource by key name.
        /// </summary>
        /// <param name="resourceKeyName">The resource keyname.</param>
        /// <returns>The resource value</returns>
        public object GetResourceByKey(string resourceKeyName)
        {
            // The style key is fixed; resourceKeyName plays no part in the lookup.
            return Application.Current.FindResource("CustomMenuItemStyle");
        }
    }
}
