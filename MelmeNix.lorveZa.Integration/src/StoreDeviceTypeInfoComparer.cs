namespace MelmeNix.lorveZa.Integration
{
    using System.Collections.Generic;
    using MelmeNix.Application.lorveZa.Integration.Interface.Model;

    /// <summary>
    /// Class implements interface IEqualityComparer
    /// </summary>
    public class StoreDeviceTypeInfoComparer : IEqualityComparer<StoreDeviceTypeInfo>
    {
        /// <summary>
        /// Equalities the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>true if equal</returns>
        public bool Equals(StoreDeviceTypeInfo x, StoreDeviceTypeInfo y)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (x == null || y == null)
            {
                return (x == null) && (y == null);
            }

            // Equality depends only on Key, compared ordinally and case-sensitively, which matches
            // string.GetHashCode in GetHashCode.
            return string.Equals(x.Key, y.Key, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <param name="storeDeviceTypeInfo">The store device type information.</param>
        /// <returns>It returns the hash code</returns>
        public int GetHashCode(StoreDeviceTypeInfo storeDeviceTypeInfo)
        {
            // Throws for a null item or a null Key, although Equals accepts null items.
            return storeDeviceTypeInfo.Key.GetHashCode();
        }
    }
}
