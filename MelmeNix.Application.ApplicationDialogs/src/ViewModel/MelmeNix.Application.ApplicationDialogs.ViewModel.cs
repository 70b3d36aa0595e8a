using System;
using System.Collections.Generic;
using MelmeNix.Application.ApplicationDialogs.Model;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// This class is used as a comparer to sort list of DeviceCatalogItem
    /// </summary>
    public class ChangeAssignmentColumnStringComparer : IComparer<DeviceCatalogItem>
    {
        /// <summary>
        /// The key is matched exactly and case-sensitively against the four property names below,
        /// so "devicename" takes the default branch.
        /// </summary>
        private readonly string _compareBy;

        /// <summary>
        /// Initialize an instance of <c>ChangeAssignmentColumnStringComparer</c> class with
        /// the given criteria to sort the <c>DeviceCatalogItem</c> list
        /// </summary>
        /// <param name="compareBy">the sort key to create the comparer</param>
        public ChangeAssignmentColumnStringComparer(string compareBy)
        {
            _compareBy = compareBy;
        }

        /// <summary>
        /// Compare method to sort the <c>DeviceCatalogItem</c> list by the given criteria
        /// </summary>
        /// <param name="x">first device catalog item</param>
        /// <param name="y">second device catalog item</param>
        /// <returns>a signed value giving the relative order of the two items; -1 for an unknown sort key</returns>
        public int Compare(DeviceCatalogItem x, DeviceCatalogItem y)
        {
            switch (_compareBy)
            {
                case "DeviceName":
                    // Ordinal comparison ignoring case orders by character code, so "abc" and
                    // "ABC" compare equal and the result does not depend on the current culture.
                    return string.Compare(x.DeviceName, y.DeviceName, StringComparison.OrdinalIgnoreCase);

                case "DeviceVendor":
                    return string.Compare(x.DeviceVendor, y.DeviceVendor, StringComparison.OrdinalIgnoreCase);

                case "SupportLevel":
                    return string.Compare(x.SupportLevel, y.SupportLevel, StringComparison.OrdinalIgnoreCase);

                case "Version":
                    // Versions compare as text, not as numbers. For example, "10.0" sorts before
                    // "9.0" because '1' comes before '9'.
                    return string.Compare(x.Version, y.Version, StringComparison.OrdinalIgnoreCase);

                default:
                    return -1;
            }
        }
    }
}
