using System.ComponentModel.Composition;
using System.Windows.Input;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    /// <summary>
    /// Located by the view through the name "BackstageExportModel".
    /// </summary>
    [ExportViewModel("BackstageExportModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageExportViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the device commands.
        /// </summary>
        /// <value>
        ///The device commands.
        /// </value>
        public IDeviceCommands DeviceCommands { get; set; }

        /// <summary>
        /// Property import, set by MEF after the constructor, so it can't be used during
        /// construction.
        /// </summary>
        [Import]
        public IReportGenerator ReportGenerator { get; set; }

        [ImportingConstructor]
        public BackstageExportViewModel(IDeviceCommands deviceCommands)
        {
            // The backstage buttons reuse the shared device commands, so enablement and behaviour
            // match the main menu.
            this.DeviceCommands = deviceCommands;
            this.BackstageExportProjectToXmlCommand = this.DeviceCommands.ExportProjectToXml;
            this.BackstageCreatePdfReportCommand = deviceCommands.CreateProjectPdfReport;
            this.BackstageCreateHtmlCommand = deviceCommands.ExportToHtml;
        }

        /// <summary>
        /// Bound by the view to track the selected export option.
        /// </summary>
        public int CreateDocumentIndex { get; set; }

        #region Properties

        /// <summary>
        /// Gets or sets the HTML report generation command.
        /// </summary>
        public ICommand BackstageCreateHtmlCommand { get; set; }

        /// <summary>
        /// Gets or sets the ExportProject Xml Command.
        /// </summary>
        /// <value>
        /// The File Export Project Xml Command.
        /// </value>
        public ICommand BackstageExportProjectToXmlCommand { get; set; }

        /// <summary>
        /// Gets or sets the pdf report generation command.
        /// </summary>
        /// <value>
        /// The Create Pdf Report Command.
        /// </value>
        public ICommand BackstageCreatePdfReportCommand { get; set; }

        #endregion
    }
}
