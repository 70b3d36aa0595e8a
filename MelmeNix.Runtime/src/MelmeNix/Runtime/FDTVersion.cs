/*
 * Holds an FDT specification version as three integers, built from numbers or parsed from dotted
 * text, and orders versions by major, then minor, then release. Equality, the hash code and all
 * comparison operators derive from CompareTo, and null sorts below every version.
 */
using System;
using System.Globalization;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// Version of the FDT specification a DTM or a project is written for.
    /// </summary>
    [Serializable]
    public sealed class FDTVersion : IComparable<FDTVersion>, IEquatable<FDTVersion>
    {
        /// <summary>
        /// Shared instances for the known specification levels; ==, Equals and the operators
        /// compare by value, so a version parsed from "1.2.1" equals FdtVersion121.
        /// </summary>
        public static readonly FDTVersion FdtVersion12 = new FDTVersion (1, 2, 0);
        public static readonly FDTVersion FdtVersion121 = new FDTVersion (1, 2, 1);
        public static readonly FDTVersion FdtVersion2 = new FDTVersion (2, 0, 0);
        public static readonly FDTVersion FdtVersion3 = new FDTVersion (3, 0, 0);

        private int m_major;
        private int m_minor;
        private int m_release;

        public FDTVersion (int major, int minor, int release)
        {
            this.m_major = major;
            this.m_minor = minor;
            this.m_release = release;
        }

        /// <summary>
        /// Reads a version written as "1.2.1", "2.0" or "3".
        /// </summary>
        public FDTVersion (string version)
        {
            // A null or empty string leaves all three parts at zero, giving 0.0.0.
            if (string.IsNullOrEmpty (version))
            {
                return;
            }

            // Missing parts and parts that are not integers read as zero: "2.0" gives 2.0.0, "3"
            // gives 3.0.0 and "1.x.5" gives 1.0.5; parts after the third are ignored.
            string [ ] parts = version.Trim ().Split ('.');
            this.m_major = ParsePart (parts, 0);
            this.m_minor = ParsePart (parts, 1);
            this.m_release = ParsePart (parts, 2);
        }

        public int Major
        {
            get { return this.m_major; }
        }

        public int Minor
        {
            get { return this.m_minor; }
        }

        public int Release
        {
            get { return this.m_release; }
        }

        public bool IsFdt1X
        {
            get { return this.m_major == 1; }
        }

        public bool IsFdt2X
        {
            get { return this.m_major == 2; }
        }

        public bool IsFdt3X
        {
            get { return this.m_major == 3; }
        }

        public int CompareTo (FDTVersion other)
        {
            // A null other counts as smaller, so every version sorts after null.
            if (object.ReferenceEquals (other, null))
            {
                return 1;
            }

            // Minor decides only when the majors are equal, and release only when both are, so
            // 2.0.0 is greater than 1.9.9.
            int result = this.m_major.CompareTo (other.m_major);
            if (result == 0)
            {
                result = this.m_minor.CompareTo (other.m_minor);
            }

            if (result == 0)
            {
                result = this.m_release.CompareTo (other.m_release);
            }

            return result;
        }

        public bool Equals (FDTVersion other)
        {
            return !object.ReferenceEquals (other, null) && this.CompareTo (other) == 0;
        }

        public override bool Equals (object obj)
        {
            return this.Equals (obj as FDTVersion);
        }

        public override int GetHashCode ()
        {
            // Equal versions have equal parts and so equal hashes; 1.2.1 gives 100 + 20 + 1 = 121,
            // and different versions such as 1.0.21 can give the same value.
            return (this.m_major * 100) + (this.m_minor * 10) + this.m_release;
        }

        public override string ToString ()
        {
            return string.Format (CultureInfo.InvariantCulture, "{0}.{1}.{2}", this.m_major, this.m_minor, this.m_release);
        }

        public static bool operator == (FDTVersion left, FDTVersion right)
        {
            // Two nulls are equal; a null on one side only is unequal.
            return object.ReferenceEquals (left, null) ? object.ReferenceEquals (right, null) : left.Equals (right);
        }

        public static bool operator != (FDTVersion left, FDTVersion right)
        {
            return !(left == right);
        }

        public static bool operator < (FDTVersion left, FDTVersion right)
        {
            return Compare (left, right) < 0;
        }

        public static bool operator > (FDTVersion left, FDTVersion right)
        {
            return Compare (left, right) > 0;
        }

        public static bool operator <= (FDTVersion left, FDTVersion right)
        {
            return Compare (left, right) <= 0;
        }

        public static bool operator >= (FDTVersion left, FDTVersion right)
        {
            return Compare (left, right) >= 0;
        }

        /// <summary>
        /// Lets the ordering operators accept a null on the left: null against null gives 0, null
        /// against a version gives -1, and a version against null gives 1 through CompareTo.
        /// </summary>
        private static int Compare (FDTVersion left, FDTVersion right)
        {
            if (object.ReferenceEquals (left, null))
            {
                return object.ReferenceEquals (right, null) ? 0 : -1;
            }

            return left.CompareTo (right);
        }

        private static int ParsePart (string [ ] parts, int index)
        {
            int value;
            // The length check makes absent parts zero instead of throwing, and the invariant
            // culture keeps parsing independent of the machine's settings.
            return parts.Length > index && int.TryParse (parts [ index ], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
