/*
 * Defines two static classes of string constants, one for about-page entries and one for
 * application-wide entries, so callers can use a compile-checked identifier instead of a literal
 * string. Each value is read directly, with no shared state and no required call order. Most
 * values repeat their field name exactly; the exceptions are marked below. Because the fields are
 * const, their values are copied into every assembly that uses them when that assembly is
 * compiled, so a changed value reaches that assembly only after it is rebuilt.
 */
using MelmeNix.Application.Resources.Properties;

namespace MelmeNix.Application.Resources
{ 
    public static class AboutPages
    {
        public const string AboutPageXaml = "AboutPageXaml";
        public const string BackstageAboutPageSecondLevelCompanyIcon = "BackstageAboutPageSecondLevelCompanyIcon";
        public const string ProductWebsite = "ProductWebsite";
        public const string SupportEmail = "SupportEmail";
        public const string CompanyEmail = "CompanyEmail";
        public const string CopyrightText = "CopyrightText";
        public const string IsContactSupportPageVisible = "IsContactSupportPageVisible";
        public const string IsProductWebsiteVisible = "IsProductWebsiteVisible";
        public const string EmailSubject = "EmailSubject";
        public const string SupportPrintOrFax = "SupportPrintOrFax";
    }
 
    /// <summary>
    /// Keys for application identity, a folder name, a registry key path, a report logo, the
    /// project file extension and theme values.
    /// </summary>
    public static class Applications
    {
        // ApplicationInfo
        public const string ApplicationIcon = "ApplicationIcon";
        /// <summary>
        /// The value ends in Xaml while the field name does not, so code that writes the field's
        /// name as a literal string will not match this key.
        /// </summary>
        public const string ApplicationNameLogo = "ApplicationNameLogoXaml";
        public const string ApplicationName = "ApplicationName";
        public const string ApplicationName_InAboutPageTabHeader = "ApplicationName_InAboutPageTabHeader";
        public const string ApplicationName_InAboutPageContent = "ApplicationName_InAboutPageContent";

        /// <summary>
        /// Despite the count-like name, this is only the key string, like every other field here.
        /// </summary>
        public const string FieldCountOfApplicationVersion = "FieldCountOfApplicationVersion";
        public const string ProductName = "ProductName";
        public const string Copyright = "Copyright";
        public const string CompanyName = "CompanyName";

        //Folder Path
        public const string ApplicationFolderUnderUserPublic = "ApplicationFolderUnderUserPublic";

        //User Account Register Key Path
        public const string UserAccountRegisterKeyPath = "UserAccountRegisterKeyPath";

        //Logo for Report Html
        public const string HtmlReportLogo = "HtmlReportLogo";
        
        //Common - Project File Extension
        public const string ProjectFileExtension = "ProjectFileExtension";
        
        /// <summary>
        /// Most theme entries come in color and brush pairs for the same part: foreground,
        /// background, accent with its mouse-over and pressed states, title, border and window
        /// background.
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
        /// This value and the next add an Application prefix that the field names leave out,
        /// matching the other keys in this class.
        /// </summary>
        public const string WindowBackgroundColor = "ApplicationWindowBackgroundColor";

        public const string WindowBackgroundBrush = "ApplicationWindowBackgroundBrush";

        /// <summary>
        /// Unlike the other background entries, this brush key has no matching color key.
        /// </summary>
        public const string ApplicationBackgroundImageBrush = "ApplicationBackgroundImageBrush";

    }
}
