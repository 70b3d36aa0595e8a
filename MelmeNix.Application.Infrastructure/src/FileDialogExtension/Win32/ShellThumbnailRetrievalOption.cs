using System;
using System.Diagnostics.CodeAnalysis;

namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    /// <summary>
    /// A combined bitflag version of the SIIGBF_FLAGS that can be used
    /// for a shell item's thumbnail retrieval options.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ShellThumbnailRetrievalOption
    {
        /// <summary>
        /// Shrink the bitmap as necessary to maintain its aspect ratio.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Windows 7 and later. Return the item only if it is already cached.
        /// If the image is not already in the cache, GetImage immediately
        /// returns E_PENDING. The calling application may decide to make
        /// another call with the SIIGBF_MEMORYONLY flag or without any flags
        /// after a period of time instead of calling with
        /// SIIGBF_UPDATEITEM and SIIGBF_UPDATEIMAGE flag set, which
        /// would cause the extraction to be attempted regardless of whether
        /// it was already available the cache.
        /// </summary>
        CacheOnly = 0x0010,

        /// <summary>
        /// Windows Vista and later. Return the item only if it is already in
        /// memory. Do not access the disk.
        /// </summary>
        MemoryOnly = 0x0002,
    }
}
