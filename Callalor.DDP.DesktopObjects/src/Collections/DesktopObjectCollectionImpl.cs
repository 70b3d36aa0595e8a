using System;
using System.Collections.ObjectModel;

namespace Callalor.DDP.DesktopObjects.Collections
{
	/// <summary>
	/// Generic keyed collection.
	/// </summary>
	class DesktopObjectCollectionImpl : KeyedCollection<String, DesktopObject>
    {

		/// <summary>
		/// Returns the key of the object.
		/// </summary>
		/// <param name="item">The Desktop Object.</param>
		/// <returns>The name of the object.</returns>
        protected override string GetKeyForItem(DesktopObject item)
        {
            return item.Name;
        }

		/// <summary>
		/// Accesses Desktop Objects contained in the collection through the DesktopObject name.
		/// </summary>
		/// <param name="key">Name of the Desktop Object.</param>
		/// <returns>The desktop Object instance.</returns>
        new public DesktopObject this[String key]
        {
            get
            {
                // A null or empty key, or a name not present, returns null instead of throwing as
                // the base indexer would.
                if (!string.IsNullOrEmpty(key) && Contains(key))
                {
                    return base[key];
                }
                else
                {
                    return null;
                }
            }
        }

		/// <summary>
		/// Accesses Desktop Objects contained in the collection through the DesktopObject index.
		/// </summary>
		/// <param name="index">Index of the DesktopObject.</param>
		/// <returns>The Desktop Object instance.</returns>
        new public DesktopObject this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing.
                if ((index >= 0) && (index < Count))
                {
                    return Items[index];
                }
                else
                {
                    return null;
                }
            }
        }

    }
}
