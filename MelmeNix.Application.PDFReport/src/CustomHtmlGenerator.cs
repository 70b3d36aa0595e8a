/*
 * Builds an HTML page file from a template kept in the application install folder. The banner
 * height, font family and page title placeholders are filled first. The body placeholder is then
 * replaced by whatever the overridable GenerateHtmlContent returns, and the result is written into
 * the given temporary folder. Subclasses supply the title and body by overriding GetPageTitle and
 * GenerateHtmlContent, which both return empty strings here. The injected report settings decide
 * whether room is kept for a logo banner.
 */
namespace MelmeNix.Application.PDFReport
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using CommonServiceLocator;
    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Runtime.Exceptions;

    [Export]
    public class CustomHtmlGenerator
    {
        private const string FontFamilyPlaceHolder = "@OEMFONTFAMILY";

        private const string ProjectTitlePlaceHolder = "@PROJECTOVERVIEWTITLE";

        private const string PageBannerHeightPlaceHolder = "@PAGELOGOBANNERHEIGHT";

        private const string PageContentPlaceHolder = "@CONTENT";

        private readonly IPdfReportSettings _pdfReportSettings;

        /// <summary>
        /// MEF composition supplies the settings object here; it is only read later, when
        /// GenerateHtmlFile works out the banner height.
        /// </summary>
        [ImportingConstructor]
        public CustomHtmlGenerator(IPdfReportSettings pdfReportSettings)
        {
            _pdfReportSettings = pdfReportSettings;
        }

        public virtual string GetPageTitle()
        {
            return string.Empty;
        }

        public virtual string GenerateHtmlFile(string tempFolderPath, string fontFamily, string fileName)
        {
            // If either logo is printed, 128 is reserved for the banner; if neither is, the height
            // placeholder becomes 0. Invariant culture keeps the number free of locale formatting.
            var bannerHeight = (_pdfReportSettings.PrintCompanyLogo || _pdfReportSettings.PrintApplicationLogo) ? 128 : 0;
            var htmlTemplate = GetHtmlTemplate().Replace(PageBannerHeightPlaceHolder, bannerHeight.ToString(CultureInfo.InvariantCulture))
                .Replace(FontFamilyPlaceHolder, fontFamily)
                .Replace(ProjectTitlePlaceHolder, GetPageTitle());
            // The content is inserted only after the other placeholders are replaced, so any
            // placeholder-like text produced by GenerateHtmlContent stays as written.
            var htmlContent = GenerateHtmlContent(tempFolderPath);
            var formatHtmlContent = htmlTemplate.Replace(PageContentPlaceHolder, htmlContent);
            // The folder and file name are joined with a backslash, so a trailing separator on
            // tempFolderPath gives a doubled one. StreamWriter overwrites any existing file with
            // this name.
            var htmlFilePath = string.Format("{0}\\{1}", tempFolderPath, fileName);
            using (var sw = new StreamWriter(htmlFilePath))
            {
                sw.Write(formatHtmlContent);
            }

            return htmlFilePath;
        }

        protected virtual string GenerateHtmlContent(string tempFolderPath)
        {
            return string.Empty;
        }

        private string GetHtmlTemplate()
        {
            var htmlTemplate = string.Empty;
            StreamReader sr = null;

            try
            {
                var templateHtmlFile = Path.Combine(PathHelper.Instance.GetApplicationInstallPath(), @"Xsl Style Sheet\ProjectOverriewPage.html");
                sr = File.OpenText(templateHtmlFile);
                htmlTemplate = sr.ReadToEnd();
            }
            catch (FileNotFoundException)
            {
                // A missing template is shown to the user as a localized message and then raised
                // as EnvironmentBrokenException, so this case never returns an empty template.
                var message = ServiceLocator.Current.GetInstance<ILocalizeService>().GetLocalizedStringByKey(ResourceCategory.Label, "PdfReport_Text_FileNotFound");
                ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message);
                throw new EnvironmentBrokenException();
            }
            finally
            {
                // The reader is closed whether reading finished or threw.
                if (sr != null)
                {
                    sr.Close();
                }
            }

            return htmlTemplate;
        }
    }
}
