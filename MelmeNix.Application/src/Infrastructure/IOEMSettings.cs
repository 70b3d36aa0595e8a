using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// OEM branding and product settings. It includes the project template settings and raises
    /// property-change notifications.
    /// </summary>
    public interface IOEMSettings : IProjectTemplateSetting, INotifyPropertyChanged
    {
        string ApplicationName { get; }

        string ApplicationName_InAboutPageTabHeader { get; }

        string ApplicationName_InAboutPageContent { get; }

        string EmailSubject { get; }

        string ProductName { get; }

        string CompanyName { get; }

        string ApplicationFolderUnderUserPublic { get; }

        /// <summary>
        /// A registry key path under which user account data is kept.
        /// </summary>
        string UserAccountRegisterKeyPath { get; }

        string ProjectFileExtension { get; }

        string ProductWebSite { get; }
        
        string SupportEmail { get; }

        bool SupportPrintOrFax { get; }

        string CompanyEmail { get; }

        /// <summary>
        /// The address that the product registration is mailed to.
        /// </summary>
        string RegistrationEmail { get; }

        /// <summary>
        /// The fax number that the printed product registration is sent to.
        /// </summary>
        string ProductRegistrationFaxNumber { get; }

        bool IsContactSupportPageVisible { get; }
        
        bool IsProductWebSiteVisible { get; }

        bool IsSplashScreenLoadingTextVisible { get; }

        bool IsSplashScreenLoadingAnimationVisible { get; }

        string PDFReportFontFamily { get; }

        string PDFReportProjectTitle { get; }

        /// <summary>
        /// Gets Bitmap of company logo
        /// Can't return null.
        /// </summary>
        BitmapImage PDFReportCompanyLogo { get; }

        /// <summary>
        /// Gets Bitmap of Application logo 
        /// can't return null.
        /// </summary>
        BitmapImage PDFReportApplicationLogo { get; }

        /// <summary>
        /// This setting is to specifity the field count of the application version.
        /// e.g. 1 > 1.0 ; 2 > 1.0.0 ; 3 > 1.0.0.0
        /// The default value is 2.
        /// </summary>
        int FieldCountOfApplicationVersion { get; }
    }
}
