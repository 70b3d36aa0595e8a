// Stand-in for Prism 4's region view list (Microsoft.Practices.Prism.Regions).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Read-only view on a list of views that passes on its change notifications.
    /// </summary>
    public class ViewsCollection : IViewsCollection
    {
        private readonly ObservableCollection<object> _items;

        public ViewsCollection(ObservableCollection<object> items)
        {
            _items = items;
            _items.CollectionChanged += (sender, e) =>
            {
                var handler = CollectionChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value)
        {
            return _items.Contains(value);
        }

        public IEnumerator<object> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
