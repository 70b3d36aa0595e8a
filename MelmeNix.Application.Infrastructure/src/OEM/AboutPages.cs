namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// Being const, these strings are copied into each calling assembly at compile time.
    /// </summary>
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
}
