// Stand-in for Prism 4's region list of a region manager (Microsoft.Practices.Prism.Regions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Regions by name; a name is used once.
    /// </summary>
    public class RegionCollection : IRegionCollection
    {
        private readonly IRegionManager _regionManager;
        private readonly List<IRegion> _regions = new List<IRegion>();

        public RegionCollection(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IRegion this[string regionName]
        {
            get
            {
                // Prism's collection first calls RegionManager.UpdateRegions so that regions
                // waiting for delayed creation exist before the lookup; this stub searches only
                // regions already added.
                var region = GetRegionByName(regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException(string.Format("The region manager does not contain the region {0}.", regionName));
                }

                return region;
            }
        }

        public void Add(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }

            if (region.Name == null)
            {
                throw new InvalidOperationException("A region needs a name before it is added.");
            }

            if (GetRegionByName(region.Name) != null)
            {
                throw new ArgumentException(string.Format("A region named {0} is already registered.", region.Name));
            }

            _regions.Add(region);
            region.RegionManager = _regionManager;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, _regions.Count - 1));
        }

        public bool Remove(string regionName)
        {
            var region = GetRegionByName(regionName);
            if (region == null)
            {
                return false;
            }

            var index = _regions.IndexOf(region);
            _regions.RemoveAt(index);
            region.RegionManager = null;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region, index));
            return true;
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return GetRegionByName(regionName) != null;
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            return _regions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IRegion GetRegionByName(string regionName)
        {
            return _regions.FirstOrDefault(region => region.Name == regionName);
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
