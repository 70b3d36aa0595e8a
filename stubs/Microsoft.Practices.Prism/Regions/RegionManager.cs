// Stand-in for Prism 4's RegionManager (Microsoft.Practices.Prism.Regions): creates a region where a control is given a region name.
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Holds the regions of a window. A control that gets the attached RegionName becomes a region
    /// of the region manager it inherits (attached RegionManager, set on the shell), through the
    /// adapter mapped to its type in RegionAdapterMappings.
    /// </summary>
    [Export(typeof(IRegionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager",
            typeof(IRegionManager),
            typeof(RegionManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnRegionTargetChanged));

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName",
            typeof(string),
            typeof(RegionManager),
            new PropertyMetadata(null, OnRegionTargetChanged));

        public static readonly DependencyProperty RegionContextProperty = DependencyProperty.RegisterAttached(
            "RegionContext",
            typeof(object),
            typeof(RegionManager),
            new PropertyMetadata(null, OnRegionContextChanged));

        // The region made for a control, so that it is made once and its context can follow the
        // attached RegionContext.
        private static readonly DependencyProperty CreatedRegionProperty = DependencyProperty.RegisterAttached(
            "CreatedRegion",
            typeof(IRegion),
            typeof(RegionManager),
            new PropertyMetadata(null));

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; private set; }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static object GetRegionContext(DependencyObject target)
        {
            return target.GetValue(RegionContextProperty);
        }

        public static void SetRegionContext(DependencyObject target, object value)
        {
            target.SetValue(RegionContextProperty, value);
        }

        private static void OnRegionTargetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(target))
            {
                return;
            }

            CreateRegion(target);
        }

        private static void OnRegionContextChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var region = (IRegion)target.GetValue(CreatedRegionProperty);
            if (region != null)
            {
                region.Context = e.NewValue;
            }
        }

        /// <summary>
        /// Makes the region once the control has both a name and a region manager; until then
        /// nothing happens, and the change that brings the missing one calls this again.
        /// </summary>
        private static void CreateRegion(DependencyObject target)
        {
            var regionName = GetRegionName(target);
            var regionManager = GetRegionManager(target);
            if (string.IsNullOrEmpty(regionName) || regionManager == null || target.GetValue(CreatedRegionProperty) != null)
            {
                return;
            }

            var regionAdapterMappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            var regionAdapter = regionAdapterMappings.GetMapping(target.GetType());
            var region = regionAdapter.Initialize(target, regionName);
            target.SetValue(CreatedRegionProperty, region);
            region.Context = GetRegionContext(target);
            regionManager.Regions.Add(region);
        }
    }
}
