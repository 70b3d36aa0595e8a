/*
 * Produces an HTML page whose body is a single localized label. It takes the font family from OEM
 * resources and writes the file through the base template fill under a fixed name. The page title
 * stays empty because GetPageTitle is not overridden.
 */
namespace MelmeNix.Application.PDFReport
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;

    [Export]
    public class EmptyDeviceHtmlGenerator : CustomHtmlGenerator
    {
        private const string FileName = "EmptyDevice.html";

        private readonly ILocalizeService _localizeService;

        [ImportingConstructor]
        public EmptyDeviceHtmlGenerator(ILocalizeService localizeService, IPdfReportSettings pdfReportSettings)
            : base(pdfReportSettings)
        {
            _localizeService = localizeService;
        }

        /// <summary>
        /// Because the file name is fixed, repeated calls with the same folder overwrite the same
        /// EmptyDevice.html.
        /// </summary>
        public string GenerateEmptyDeviceHtmlHtmlFile(string tempFolderPath)
        {
            var fontFamily = OEMResourcesManager.Current.GetString("PDFReportFontFamily");
            return GenerateHtmlFile(tempFolderPath, fontFamily, FileName);
        }

        protected override string GenerateHtmlContent(string tempFolderPath)
        {
            return _localizeService.GetLocalizedStringByKey(ResourceCategory.Label, "Print_Text_NoReportPrintSetting");
        }
    }
}
