using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// The Version Comparer class.
    /// </summary>
    public class VersionComparer : IComparer<string>
    {
        /// <summary>
        /// Compare the Versions.
        /// </summary>
        /// <param name="x">x version</param>
        /// <param name="y">y version</param>
        /// <returns>The compare Result</returns>
        public int Compare(string x, string y)
        {
            // Equal strings, including two nulls, return 0 without parsing.
            if (string.Equals(x, y))
            {
                return 0;
            }

            Version first;
            Version second;
            // Numeric order applies only when both strings parse, so "1.10" sorts after "1.9".
            // Otherwise the strings are compared as case-insensitive ordinal text.
            if (Version.TryParse(x, out first) && Version.TryParse(y, out second))
            {
                return first.CompareTo(second);
            }

            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }
    }

}
