/*
 * Collects the string keys for application-wide branding and styling: identity and file settings,
 * then foreground, background, accent, title, border and window colors and brushes. Most values
 * repeat the constant's own name. ApplicationNameLogo, WindowBackgroundColor and
 * WindowBackgroundBrush map to different strings, so callers must key by the constants, not by the
 * names. The class holds no state, and its members are compile-time constants.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// Because these are const fields, a changed value only reaches other assemblies once they are
    /// rebuilt against this one.
    /// </summary>
    public static class Applications
    {
        public const string ApplicationIcon = "ApplicationIcon";
        /// <summary>
        /// The value adds a Xaml suffix that the constant name lacks.
        /// </summary>
        public const string ApplicationNameLogo = "ApplicationNameLogoXaml";
        public const string ApplicationName = "ApplicationName";
        public const string ApplicationName_InAboutPageTabHeader = "ApplicationName_InAboutPageTabHeader";
        public const string ApplicationName_InAboutPageContent = "ApplicationName_InAboutPageContent";
        public const string ProductName = "ProductName";
        public const string Copyright = "Copyright";
        public const string CompanyName = "CompanyName";
        /// <summary>
        /// Values such as this one are setting names, not the folder or registry path itself.
        /// </summary>
        public const string ApplicationFolderUnderUserPublic = "ApplicationFolderUnderUserPublic";
        public const string UserAccountRegisterKeyPath = "UserAccountRegisterKeyPath";
        public const string HtmlReportLogo = "HtmlReportLogo";
        public const string ProjectFileExtension = "ProjectFileExtension";

        /// <summary>
        /// Most colors appear twice, as a Color key and a Brush key with the same stem, for example
        /// ApplicationForegroundColor and ApplicationForegroundBrush.
        /// </summary>
        public const string ApplicationForegroundBrush = "ApplicationForegroundBrush";
        public const string ApplicationForegroundColor = "ApplicationForegroundColor";
        public const string ApplicationFontFamily = "ApplicationFontFamily";
        public const string ApplicationFontSize = "ApplicationFontSize";
        public const string ApplicationFontStyle = "ApplicationFontStyle";
        public const string ApplicationBackgroundBrush = "ApplicationBackgroundBrush";
        public const string ApplicationBackgroundColor = "ApplicationBackgroundColor";
        public const string ApplicationAccentBrush = "ApplicationAccentBrush";
        public const string ApplicationAccentMouseOverBrush = "ApplicationAccentMouseOverBrush";
        public const string ApplicationAccentMousePressedBrush = "ApplicationAccentMousePressedBrush";
        public const string ApplicationAccentColor = "ApplicationAccentColor";
        public const string ApplicationAccentMousePressedColor = "ApplicationAccentMousePressedColor";
        public const string ApplicationAccentMouseOverColor = "ApplicationAccentMouseOverColor";

        /// <summary>
        /// Title keys mirror the general foreground, background and font keys with a Title infix.
        /// </summary>
        public const string ApplicationTitleForegroundColor = "ApplicationTitleForegroundColor";
        public const string ApplicationTitleBackgroundColor = "ApplicationTitleBackgroundColor";
        public const string ApplicationTitleForegroundBrush = "ApplicationTitleForegroundBrush";
        public const string ApplicationTitleBackgroundBrush = "ApplicationTitleBackgroundBrush";

        public const string ApplicationTitleFontFamily = "ApplicationTitleFontFamily";
        public const string ApplicationTitleFontSize = "ApplicationTitleFontSize";
        public const string ApplicationTitleFontStyle = "ApplicationTitleFontStyle";
        
        public const string ApplicationBorderColor = "ApplicationBorderColor";
        public const string ApplicationBorderBrush = "ApplicationBorderBrush";

        /// <summary>
        /// These two values carry an Application prefix that the constant names drop.
        /// </summary>
        public const string WindowBackgroundColor = "ApplicationWindowBackgroundColor";
        public const string WindowBackgroundBrush = "ApplicationWindowBackgroundBrush";

        /// <summary>
        /// This is the only image-brush key here, and it has no matching Color key.
        /// </summary>
        public const string ApplicationBackgroundImageBrush = "ApplicationBackgroundImageBrush";

        /// <summary>
        /// Resource key for the store feature flag. LorveZaFeaturesSwitcher keeps its own separate
        /// default of true.
        /// </summary>
        public const string IsLorveZaFeatureEnabled = "IsLorveZaFeatureEnabled";
    }
}
