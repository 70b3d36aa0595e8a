/*
 * Seven string constants naming the layout accessors for the windows, four views, the quick access
 * bar and the ribbon bar.
 */
namespace MelmeNix.Application.Infrastructure
{
    public static class LayoutAccessorNames
    {
        /// <summary>
        /// Const values are compiled into each calling assembly, so changing one needs those
        /// assemblies rebuilt.
        /// </summary>
        public const string WindowsLayout = "WindowsLayoutAccessor";
        public const string NetworkViewLayoutAccessor = "NetworkViewLayoutAccessor";
        public const string CatalogViewLayoutAccessor = "CatalogViewLayoutAccessor";
        public const string MonitorViewLayoutAccessor = "MonitorViewLayoutAccessor";
        public const string ErrorLogViewLayoutAccessor = "ErrorLogViewLayoutAccessor";
        public const string QuickAccessBarAccessor = "QuickAccessBarAccessor";
        public const string RibbonBarAccessor = "RibbonBarAccessor";
    }
}
