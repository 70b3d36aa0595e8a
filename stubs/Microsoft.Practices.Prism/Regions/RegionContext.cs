// Stand-in for Prism 4's RegionContext (Microsoft.Practices.Prism.Regions): the context a region hands to its views.
using System;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Each view of a region gets the region's context (set on the region's control through
    /// RegionManager.RegionContext) in an observable holder.
    /// </summary>
    public static class RegionContext
    {
        private static readonly DependencyProperty ObservableRegionContextProperty = DependencyProperty.RegisterAttached(
            "ObservableRegionContext",
            typeof(ObservableObject<object>),
            typeof(RegionContext),
            new PropertyMetadata(null));

        public static ObservableObject<object> GetObservableContext(DependencyObject view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            var context = (ObservableObject<object>)view.GetValue(ObservableRegionContextProperty);
            if (context == null)
            {
                context = new ObservableObject<object>();
                view.SetValue(ObservableRegionContextProperty, context);
            }

            return context;
        }
    }
}
