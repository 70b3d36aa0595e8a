/*
 * Collects the string keys for the start page. They cover two XAML entries for the name logo and
 * banner, navigator brushes, and fonts for the recent-projects heading, file name and directory.
 * They also cover recent-project highlight states and the content foreground and separator
 * brushes. Each value matches its constant name.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// Values are const and inlined into callers at build time, so a changed key needs those
    /// callers rebuilt.
    /// </summary>
    public static class StartPages
    {
        public const string StartPageApplicationNameLogoXaml = "StartPageApplicationNameLogoXaml";
        public const string StartPageBannerXaml = "StartPageBannerXaml";

        public const string StartPageNavigatorBackgroundBrush = "StartPageNavigatorBackgroundBrush";
        public const string StartPageNavigatorForegroundBrush = "StartPageNavigatorForegroundBrush";

        /// <summary>
        /// The heading, the file name and the file directory each get a Family, a Size and a Style
        /// key.
        /// </summary>
        public const string StartPageRecentProjectsHeadingFontFamily = "StartPageRecentProjectsHeadingFontFamily";
        public const string StartPageRecentProjectsHeadingFontSize = "StartPageRecentProjectsHeadingFontSize";
        public const string StartPageRecentProjectsHeadingFontStyle = "StartPageRecentProjectsHeadingFontStyle";

        public const string StartPageRecentProjectFileFontFamily = "StartPageRecentProjectFileFontFamily";
        public const string StartPageRecentProjectFileFontSize = "StartPageRecentProjectFileFontSize";
        public const string StartPageRecentProjectFileFontStyle = "StartPageRecentProjectFileFontStyle";

        public const string StartPageRecentProjectFileDirectoryFontFamily = "StartPageRecentProjectFileDirectoryFontFamily";
        public const string StartPageRecentProjectFileDirectoryFontSize = "StartPageRecentProjectFileDirectoryFontSize";
        public const string StartPageRecentProjectFileDirectoryFontStyle = "StartPageRecentProjectFileDirectoryFontStyle";

        /// <summary>
        /// Mouse-over and selected are Brush keys, but the pressed state has a Color key instead.
        /// </summary>
        public const string StartPageRecentProjectMouseOverBackgroundBrush = "StartPageRecentProjectMouseOverBackgroundBrush";
        public const string StartPageRecentProjectSelectedBackgroundBrush = "StartPageRecentProjectSelectedBackgroundBrush";
        public const string StartPageRecentProjectMousePressedBackgroundColor = "StartPageRecentProjectMousePressedBackgroundColor";

        public const string StartPageContentForegroundBrush = "StartPageContentForegroundBrush";
        public const string StartPageSeparatorBrush = "StartPageSeparatorBrush";
    }
}
