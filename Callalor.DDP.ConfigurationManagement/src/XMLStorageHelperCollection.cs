/*
 * Stores XMLStorageHelper instances under string keys on NameObjectCollectionBase, readable by key
 * or by index; enumeration yields the helpers by index through XMLStorageHelperEnumerator.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Callalor.DDP.ConfigurationManagement
{
    internal class XMLStorageHelperCollection : NameObjectCollectionBase, IEnumerable
    {
        public void Add(XMLStorageHelper xmlStorageHelper, string key)
        {
            BaseAdd(key, xmlStorageHelper);
        }

        public void Remove(string key)
        {
            BaseRemove(key);
        }

        public XMLStorageHelper Get(string key)
        {
            // Returns null when the key is absent.
            return BaseGet(key) as XMLStorageHelper;
        }

        public XMLStorageHelper this[int index]
        {
            get
            {
                return BaseGet(index) as XMLStorageHelper;
            }
        }

        public void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Hides the base enumerator, which yields keys, so foreach over this collection yields
        /// helpers instead.
        /// </summary>
        public new IEnumerator GetEnumerator()
        {
            return new XMLStorageHelperEnumerator(this);
        }
    }
}
