/*
 * Declares two plain value types for native dialog interop: a filter entry whose two strings
 * marshal as wide-character pointers, and a pair of width and height values.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Security;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct FilterSpec
    {
        /// <summary>
        /// Sequential layout keeps Name before Spec in memory, so reordering these fields changes
        /// what native code reads from the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        internal string Name;
        [MarshalAs(UnmanagedType.LPWStr)]
        internal string Spec;

        internal FilterSpec(string name, string spec)
        {
            this.Name = name;
            this.Spec = spec;
        }
    }

    /// <summary>
    /// Represents the size of a cutsom field
    /// </summary>
    struct Size{
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
