/*
 * Wraps a version string so it is ordered as a System.Version when it parses, and by its text
 * otherwise.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public class CustomVersion : IComparable
    {
        public CustomVersion(string versionString)
        {
            VersionString = versionString;
            Version version;
            // A string that Version.TryParse rejects, such as "1.2 beta", leaves SystemVersion
            // null and is kept only as text.
            if (Version.TryParse(versionString, out version))
            {
                SystemVersion = version;
            }
        }

        public CustomVersion(Version systemVersion)
        {
            SystemVersion = systemVersion;
            VersionString = systemVersion.ToString();
        }

        /// <summary>
        /// Return version string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return VersionString ?? string.Empty;
        }

        private string VersionString { get; set; }

        public Version SystemVersion { get; set; }

        /// <summary>
        /// Numeric order wins when this side parsed: "1.10" against "1.9" gives a positive result,
        /// where text order would put it first. An unparsed side compared with a parsed one gives
        /// -1, and so does an argument that is not a CustomVersion.
        /// </summary>
        public int CompareTo(object obj)
        {
            var customVersion = obj as CustomVersion;
            if (customVersion == null)
            {
                return -1;
            }
            if (customVersion.SystemVersion == null && SystemVersion == null)
            {
                return string.Compare(VersionString, customVersion.VersionString, StringComparison.CurrentCulture);
            }
            if (SystemVersion == null)
            {
                return -1;
            }
            return SystemVersion.CompareTo(customVersion.SystemVersion);
        }
    }
}
