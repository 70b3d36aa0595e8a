// Stand-in for Prism 4's region behaviours (Microsoft.Practices.Prism.Regions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Base of a behaviour: it is given its region, then attached once.
    /// </summary>
    public abstract class RegionBehavior : IRegionBehavior
    {
        private IRegion _region;

        public IRegion Region
        {
            get
            {
                return _region;
            }

            set
            {
                if (IsAttached)
                {
                    throw new InvalidOperationException("The region of an attached behaviour cannot be changed.");
                }

                _region = value;
            }
        }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (_region == null)
            {
                throw new InvalidOperationException("A behaviour needs its region before it is attached.");
            }

            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    /// <summary>
    /// The behaviours of one region; adding one attaches it to the region.
    /// </summary>
    public class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion _region;
        private readonly Dictionary<string, IRegionBehavior> _behaviors = new Dictionary<string, IRegionBehavior>();

        public RegionBehaviorCollection(IRegion region)
        {
            _region = region;
        }

        public IRegionBehavior this[string key]
        {
            get { return _behaviors[key]; }
        }

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (regionBehavior == null)
            {
                throw new ArgumentNullException("regionBehavior");
            }

            if (_behaviors.ContainsKey(key))
            {
                throw new ArgumentException(string.Format("A behaviour with key {0} is already attached.", key), "key");
            }

            _behaviors.Add(key, regionBehavior);
            regionBehavior.Region = _region;
            regionBehavior.Attach();
        }

        public bool ContainsKey(string key)
        {
            return _behaviors.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator()
        {
            return _behaviors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The behaviour types every new region gets; each is created through the service locator,
    /// so the container fills in its imports.
    /// </summary>
    [Export(typeof(IRegionBehaviorFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly List<KeyValuePair<string, Type>> _registeredBehaviors = new List<KeyValuePair<string, Type>>();

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (behaviorKey == null)
            {
                throw new ArgumentNullException("behaviorKey");
            }

            if (behaviorType == null || !typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
            {
                throw new ArgumentException("The behaviour type must implement IRegionBehavior.", "behaviorType");
            }

            if (!ContainsKey(behaviorKey))
            {
                _registeredBehaviors.Add(new KeyValuePair<string, Type>(behaviorKey, behaviorType));
            }
        }

        public bool ContainsKey(string behaviorKey)
        {
            return _registeredBehaviors.Any(pair => pair.Key == behaviorKey);
        }

        public IRegionBehavior CreateFromKey(string key)
        {
            // An unregistered key makes First throw InvalidOperationException here, where Prism's
            // CreateFromKey throws ArgumentException.
            var registration = _registeredBehaviors.First(pair => pair.Key == key);
            return (IRegionBehavior)ServiceLocator.Current.GetInstance(registration.Value);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _registeredBehaviors.Select(pair => pair.Key).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
