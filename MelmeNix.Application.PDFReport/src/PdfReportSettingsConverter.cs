namespace MelmeNix.Application.PDFReport
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using CommonServiceLocator;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Turns a header or footer choice of the PDF report settings (a HeaderAndFooterOption key) into
    /// the text drawn on a page.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PdfReportSettingsConverter
    {
        private const string UnnamedProjectFileName = "PdfReport_Text_UnnamedProjectFileName";

        /// <summary>
        /// The number of pages of the report, set once all pages are merged.
        /// </summary>
        public int PageNumbers { get; set; }

        /// <summary>
        /// The text of the option for the page; page-bound options (page number, device name) give
        /// empty text without a page, and an unknown or empty option gives empty text.
        /// </summary>
        internal string GetInfoByPdfReportSettings(string option, PdfPageWrapper page)
        {
            switch (option)
            {
                case HeaderAndFooterOption.OptionApplicationName:
                    return ServiceLocator.Current.GetInstance<IOEMSettings>().ApplicationName;
                case HeaderAndFooterOption.OptionCompanyName:
                    return ServiceLocator.Current.GetInstance<IOEMSettings>().CompanyName;
                case HeaderAndFooterOption.OptionPageNumber:
                    return page == null ? string.Empty : string.Format(CultureInfo.CurrentCulture, "{0}/{1}", page.Index + 1, PageNumbers);
                case HeaderAndFooterOption.OptionDatetime:
                    return DateTime.Now.ToString(CultureInfo.CurrentCulture);
                case HeaderAndFooterOption.OptionProjectName:
                    return GetProjectName();
                case HeaderAndFooterOption.OptionDeviceName:
                    return page == null ? string.Empty : page.DeviceName ?? string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The file name of the saved project without its extension, or the unnamed project text.
        /// </summary>
        private static string GetProjectName()
        {
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            var projectPersistence = ServiceLocator.Current.GetInstance<IProjectPersistence>();
            if (projectService.IsNew || projectPersistence.SaveLocation == null)
            {
                return ServiceLocator.Current.GetInstance<ILocalizeService>().GetLocalizedStringByKey(ResourceCategory.Text, UnnamedProjectFileName);
            }

            return Path.GetFileNameWithoutExtension(projectPersistence.SaveLocation.LocalPath);
        }
    }
}
