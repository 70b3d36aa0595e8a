// Stand-in for Prism 4's collection extensions (Microsoft.Practices.Prism): only the members the repo calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Extension methods for collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items to the collection one after the other, in their order, and returns the collection.
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (T item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
