// Stand-in for the FDT standard's list data type (Fdt.FdtList<T>), written from the repo's callers.
using System;
using System.Collections.Generic;

namespace Fdt
{
    /// <summary>
    /// List used by the FDT data types; a plain generic list that can clone itself. Its items are
    /// written in their own data contract namespace.
    /// </summary>
    [Serializable]
    public class FdtList<T> : List<T>
    {
        public FdtList()
        {
        }

        public FdtList(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>
        /// Returns a new list holding the same items (a shallow copy).
        /// </summary>
        public FdtList<T> Clone()
        {
            return new FdtList<T>(this);
        }
    }
}
