/*
 * Gathers the string keys for the backstage pages: a banner XAML, the navigator strip, and the
 * interactive elements, heading levels, navigator items and details text inside the content area,
 * plus a separator brush. Each value equals its constant's name. Every text element is styled
 * through a Family, Size and Style key. Colors come mostly as Brush keys, except the navigator
 * strip, which uses Color keys, and the interactive elements, which have both.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// As const fields these strings are inlined into callers at compile time, so editing one
    /// requires rebuilding every assembly that uses it.
    /// </summary>
    public static class BackstagePages
    {
        public const string BackstageBannerXaml = "BackstageBannerXaml";
        /// <summary>
        /// The navigator strip has Color keys for background, item foreground, mouse-over and
        /// selected background, and its own item font triple.
        /// </summary>
        public const string BackstageNavigatorBackgroundColor = "BackstageNavigatorBackgroundColor";
        public const string BackstageNavigatorItemForegroundColor = "BackstageNavigatorItemForegroundColor";
        public const string BackstageNavigatorItemMouseOverColor = "BackstageNavigatorItemMouseOverColor";
        public const string BackstageNavigatorItemSelectedBackgroundColor = "BackstageNavigatorItemSelectedBackgroundColor";
        public const string BackstageNavigatorItemFontFamily = "BackstageNavigatorItemFontFamily";
        public const string BackstageNavigatorItemFontSize = "BackstageNavigatorItemFontSize";
        public const string BackstageNavigatorItemFontStyle = "BackstageNavigatorItemFontStyle";

        /// <summary>
        /// Interactive elements are the one content group with both a Color and a Brush key for the
        /// mouse-over and pressed states.
        /// </summary>
        public const string BackstageContentInteractiveElementMouseOverColor = "BackstageContentInteractiveElementMouseOverColor";
        public const string BackstageContentInteractiveElementMousePressedColor = "BackstageContentInteractiveElementMousePressedColor";
        public const string BackstageContentInteractiveElementMouseOverBrush = "BackstageContentInteractiveElementMouseOverBrush";
        public const string BackstageContentInteractiveElementMousePressedBrush = "BackstageContentInteractiveElementMousePressedBrush";

        /// <summary>
        /// Heading1, ViceHeading and Heading2 each have the same four keys: foreground brush, font
        /// family, font size and font style.
        /// </summary>
        public const string BackstageContentHeading1ForegroundBrush = "BackstageContentHeading1ForegroundBrush";
        public const string BackstageContentHeading1FontFamily = "BackstageContentHeading1FontFamily";
        public const string BackstageContentHeading1FontSize = "BackstageContentHeading1FontSize";
        public const string BackstageContentHeading1FontStyle = "BackstageContentHeading1FontStyle";

        public const string BackstageContentViceHeadingForegroundBrush = "BackstageContentViceHeadingForegroundBrush";
        public const string BackstageContentViceHeadingFontFamily = "BackstageContentViceHeadingFontFamily";
        public const string BackstageContentViceHeadingFontSize = "BackstageContentViceHeadingFontSize";
        public const string BackstageContentViceHeadingFontStyle = "BackstageContentViceHeadingFontStyle";

        public const string BackstageContentHeading2ForegroundBrush = "BackstageContentHeading2ForegroundBrush";
        public const string BackstageContentHeading2FontFamily = "BackstageContentHeading2FontFamily";
        public const string BackstageContentHeading2FontSize = "BackstageContentHeading2FontSize";
        public const string BackstageContentHeading2FontStyle = "BackstageContentHeading2FontStyle";

        /// <summary>
        /// Content navigator items follow the same four-key pattern under their own names, separate
        /// from the navigator strip keys above.
        /// </summary>
        public const string BackstageContentNavigatorItemForegroundBrush = "BackstageContentNavigatorItemForegroundBrush";
        public const string BackstageContentNavigatorItemFontFamily = "BackstageContentNavigatorItemFontFamily";
        public const string BackstageContentNavigatorItemFontSize = "BackstageContentNavigatorItemFontSize";
        public const string BackstageContentNavigatorItemFontStyle = "BackstageContentNavigatorItemFontStyle";

        /// <summary>
        /// The details keys put Font before ForegroundBrush, so they differ from the heading
        /// pattern and should always be referenced through the constants. The button group below
        /// also lists Style before Size, which has no effect on the values.
        /// </summary>
        public const string BackstageContentDetailsHeading1FontForegroundBrush = "BackstageContentDetailsHeading1FontForegroundBrush";
        public const string BackstageContentDetailsHeading1FontFamily = "BackstageContentDetailsHeading1FontFamily";
        public const string BackstageContentDetailsHeading1FontSize = "BackstageContentDetailsHeading1FontSize";
        public const string BackstageContentDetailsHeading1FontStyle = "BackstageContentDetailsHeading1FontStyle";

        public const string BackstageContentDetailsHeading2FontForegroundBrush = "BackstageContentDetailsHeading2FontForegroundBrush";
        public const string BackstageContentDetailsHeading2FontFamily = "BackstageContentDetailsHeading2FontFamily";
        public const string BackstageContentDetailsHeading2FontSize = "BackstageContentDetailsHeading2FontSize";
        public const string BackstageContentDetailsHeading2FontStyle = "BackstageContentDetailsHeading2FontStyle";

        public const string BackstageContentDetailsButtonFontForegroundBrush = "BackstageContentDetailsButtonFontForegroundBrush";
        public const string BackstageContentDetailsButtonFontFamily = "BackstageContentDetailsButtonFontFamily";
        public const string BackstageContentDetailsButtonFontStyle = "BackstageContentDetailsButtonFontStyle";
        public const string BackstageContentDetailsButtonFontSize = "BackstageContentDetailsButtonFontSize";

        /// <summary>
        /// The single separator key is a Brush with no Color counterpart.
        /// </summary>
        public const string BackstageSeparatorBrush = "BackstageSeparatorBrush";
    }
}
