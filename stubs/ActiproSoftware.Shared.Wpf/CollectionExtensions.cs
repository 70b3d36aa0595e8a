// Stand-in for the Actipro WPF shared library: collection extension methods.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Extensions
{
    /// <summary>
    /// Adds ranges to, and removes matches from, any collection (ObservableCollection included).
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one after the other, in their order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Removes every item that matches and returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            var removed = 0;
            for (var index = list.Count - 1; index >= 0; index--)
            {
                if (match(list[index]))
                {
                    list.RemoveAt(index);
                    removed++;
                }
            }

            return removed;
        }
    }
}
