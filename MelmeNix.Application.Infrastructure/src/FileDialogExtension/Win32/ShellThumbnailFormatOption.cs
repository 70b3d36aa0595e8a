using System;
using System.Diagnostics.CodeAnalysis;

namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    /// <summary>
    /// A combined bitflag version of the SIIGBF_FLAGS that can be used
    /// for a shell item's thumbnail format options.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ShellThumbnailFormatOption
    {
        /// <summary>
        /// Shrink the bitmap as necessary to maintain its aspect ratio.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Return only the thumbnail, never the icon.
        /// </summary>
        ThumbnailOnly = (ShellThumbnailFormatOption.IconOnly << 1),

        /// <summary>
        /// Return only the icon, never the thumbnail.
        /// </summary>
        IconOnly = 0x0004,
    }
}
