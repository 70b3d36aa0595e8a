// Stand-in for Prism 4's regions (Microsoft.Practices.Prism.Regions): a region keeps its views and which of them are active.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A region whose views become active only when activated. The region context is handed on to
    /// every view that is a DependencyObject (see RegionContext).
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();
        private string _name;
        private object _context;

        public Region()
        {
            Views = new ViewsCollection(_views);
            ActiveViews = new ViewsCollection(_activeViews);
            Behaviors = new RegionBehaviorCollection(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != null && _name != value)
                {
                    throw new InvalidOperationException("The name of a region cannot be changed once set.");
                }

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public IViewsCollection Views { get; private set; }

        public IViewsCollection ActiveViews { get; private set; }

        public IRegionBehaviorCollection Behaviors { get; private set; }

        public IRegionManager RegionManager { get; set; }

        public object Context
        {
            get
            {
                return _context;
            }

            set
            {
                if (Equals(_context, value))
                {
                    return;
                }

                _context = value;
                // In this stub the region itself pushes its context into the observable context of
                // each DependencyObject view, here and in Add; in Prism, Region.Context only
                // stores the value and raises PropertyChanged, and a region behaviour hands it to
                // the views.
                foreach (var view in _views)
                {
                    HandContextTo(view);
                }

                OnPropertyChanged("Context");
            }
        }

        public virtual void Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (_views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region.");
            }

            HandContextTo(view);
            _views.Add(view);
        }

        public virtual void Remove(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", "view");
            }

            _activeViews.Remove(view);
            _views.Remove(view);
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", "view");
            }

            if (!_activeViews.Contains(view))
            {
                _activeViews.Add(view);
            }
        }

        /// <summary>
        /// A view that is not in the region is ignored here, so this never throws; Prism's
        /// Region.Deactivate throws ArgumentException for such a view, as Activate and Remove do.
        /// </summary>
        public virtual void Deactivate(object view)
        {
            _activeViews.Remove(view);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void HandContextTo(object view)
        {
            var dependencyObject = view as DependencyObject;
            if (dependencyObject != null)
            {
                RegionContext.GetObservableContext(dependencyObject).Value = _context;
            }
        }
    }

    /// <summary>
    /// A region that shows one view at a time: activating a view deactivates the others.
    /// </summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            foreach (var activeView in ActiveViews.ToList())
            {
                if (activeView != view)
                {
                    Deactivate(activeView);
                }
            }

            base.Activate(view);
        }
    }

    /// <summary>
    /// A region whose views are all active.
    /// </summary>
    public class AllActiveRegion : Region
    {
        public override void Add(object view)
        {
            base.Add(view);
            base.Activate(view);
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Views of this region cannot be deactivated.");
        }
    }
}
