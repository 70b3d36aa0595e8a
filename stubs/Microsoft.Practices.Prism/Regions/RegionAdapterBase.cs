// Stand-in for Prism 4's region adapters (Microsoft.Practices.Prism.Regions).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Base of an adapter for controls of type T: makes the region, lets the subclass tie the
    /// control to the region's views, then attaches the registered behaviours.
    /// </summary>
    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        protected IRegionBehaviorFactory RegionBehaviorFactory { get; set; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionTarget == null)
            {
                throw new ArgumentNullException("regionTarget");
            }

            if (regionName == null)
            {
                throw new ArgumentNullException("regionName");
            }

            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            AttachBehaviors(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            var target = regionTarget as T;
            if (target == null)
            {
                throw new InvalidOperationException(string.Format("The adapter works on {0}, not on {1}.", typeof(T).Name, regionTarget == null ? "null" : regionTarget.GetType().Name));
            }

            return Initialize(target, regionName);
        }

        protected virtual void AttachBehaviors(IRegion region, T regionTarget)
        {
            if (RegionBehaviorFactory == null)
            {
                return;
            }

            foreach (var behaviorKey in RegionBehaviorFactory.ToList())
            {
                if (!region.Behaviors.ContainsKey(behaviorKey))
                {
                    region.Behaviors.Add(behaviorKey, RegionBehaviorFactory.CreateFromKey(behaviorKey));
                }
            }
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// Which adapter serves which control type; a type without an own mapping takes the mapping of
    /// its nearest base type.
    /// </summary>
    [Export(typeof(RegionAdapterMappings))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (controlType == null)
            {
                throw new ArgumentNullException("controlType");
            }

            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }

            if (_mappings.ContainsKey(controlType))
            {
                throw new InvalidOperationException(string.Format("An adapter for {0} is already registered.", controlType.Name));
            }

            _mappings.Add(controlType, adapter);
        }

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (_mappings.TryGetValue(type, out adapter))
                {
                    return adapter;
                }
            }

            throw new KeyNotFoundException(string.Format("No region adapter is registered for {0}.", controlType.Name));
        }
    }

    /// <summary>
    /// A ContentControl region shows its one active view; a view added while none is active
    /// becomes active.
    /// </summary>
    [Export]
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        [ImportingConstructor]
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        /// <summary>
        /// Prism throws InvalidOperationException when the ContentControl already has content or a
        /// Content binding; this stub adapts it anyway.
        /// </summary>
        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            region.ActiveViews.CollectionChanged += (sender, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            // Runs on every change, removals included, and activates the first view; Prism acts
            // only on an Add while no view is active, and activates the added view.
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (!region.ActiveViews.Any() && region.Views.Any())
                {
                    region.Activate(region.Views.First());
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }

    /// <summary>
    /// An ItemsControl region lists all its views.
    /// </summary>
    [Export]
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        [ImportingConstructor]
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        /// <summary>
        /// Prism throws when ItemsSource is already set and first moves declared items into the
        /// region; this stub just assigns ItemsSource, so a control with declared items makes WPF
        /// throw InvalidOperationException.
        /// </summary>
        protected override void Adapt(IRegion region, ItemsControl regionTarget)
        {
            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion()
        {
            return new AllActiveRegion();
        }
    }
}
