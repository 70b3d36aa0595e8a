namespace MelmeNix.Application.HTMLExport
{
    #region Using Directives

    using System.ComponentModel.Composition;
    using System.IO;
    using System.Text;
    using CommonServiceLocator;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.Services.Exceptions;

    #endregion

    /// <summary>
    /// This class manages all the printing and exporting actions for an application.
    /// </summary>
    [Export(typeof(IPrintManager))]
    [Export(typeof(HtmlPrintManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HtmlPrintManager : IPrintManager
    {
        /// <summary>
        /// Private reference to event descriptor
        /// </summary>
        private readonly PrintManagerEvents _events;

        /// <summary>
        /// Private reference to cancelation event
        /// </summary>
        private CancelRequestEventHandler _cancelled;

        /// <summary>
        /// Initializes a new instance of the HTMLPrintManager class.
        /// </summary>
        public HtmlPrintManager()
        {
            this._events = new PrintManagerEvents();

            this._cancelled = null;
        }

        /// <summary>
        /// Gets the events handler responsible for eventing through out the printing process.
        /// </summary>
        public PrintManagerEvents Events 
        { 
            get { return this._events; } 
        }

        /// <summary>
        /// Gets or sets the project service used to retrieve project data.
        /// </summary>
        [Import]
        internal IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Gets or sets the application service used to retrieve current user data.
        /// </summary>
        [Import]
        internal IUserAccountService AccountService { get; private set; }

        /// <summary>
        /// Gets or sets the project persistence service used to retrieve project data.
        /// </summary>
        [Import]
        internal IProjectPersistence ProjectPersistenceService { get; private set; }

        /// <summary>
        /// Gets or sets the FDT service used to retrieve project data.
        /// </summary>
        [Import]
        internal IFDTCONTAINERService FdtContainerService { get; private set; }
        
        /// <summary>
        /// Exports the descriptor's node, or the whole project when it has none, as HTML pages.
        /// </summary>
        /// <param name="descriptor">The printable object to be printed</param>
        /// <param name="isForPdfReport">True if print operation is for PDF report</param>
        /// <returns>The main page's path and the project page's XML, which names each device's page.</returns>
        public HtmlInfoForReport Print(IPrintDescriptor descriptor, bool isForPdfReport)
        {
            if (descriptor == null || descriptor.PrintLocation == null)
            {
                throw new PrintException(
                    PrintResourceBundle.Resources.GetString(
                    "Print_Text_InitializationError"));
            }

            try
            {
                ExportJob exportJob = this.CreateExportJob(descriptor, isForPdfReport);

                XmlExporter xmlExporter = ServiceLocator.Current.GetInstance<XmlExporter>();
                xmlExporter.Events.Progress += this._events.OnProgress;
                this._cancelled = new CancelRequestEventHandler(xmlExporter.CancelHandler);
                try
                {
                    xmlExporter.Export(exportJob);
                }
                finally
                {
                    xmlExporter.Events.Progress -= this._events.OnProgress;
                }
                this._cancelled = null;

                // Read before the HTML stage overwrites the main page's XML file.
                HtmlInfoForReport info = new HtmlInfoForReport
                {
                    FileHierarchy = exportJob.MainPage.XmlContents,
                    MainPagePath = Path.Combine(exportJob.SaveLocation, exportJob.MainPage.Filename)
                };

                HtmlExporterInit initExporter
                    = new HtmlExporterInit(
                        isForPdfReport ? descriptor.StyleSheetForPdfReport : descriptor.StyleSheet,
                        this.FdtContainerService.FDTSchemaPath);

                HtmlExporter exporter = new HtmlExporter(this);
                this._cancelled = new CancelRequestEventHandler(exporter.CancelHandler);
                exporter.Initialise(initExporter);
                exporter.Export(exportJob);

                this._cancelled = null;
                return info;
            }
            catch (System.Exception ex)
            {
                throw new PrintException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Prints a the current selection with the specified settings
        /// </summary>
        /// <param name="descriptor">The printable object to be printed</param>
        /// <param name="isPdfReport">True if print operation is for PDF report</param>
        /// <returns>True if the print operation finished without error.</returns>
        public bool PrintDtmParameters(IPrintDescriptor descriptor, bool isPdfReport)
        {
            bool result = false;

            // A missing descriptor or print location is rejected before any file or service work
            // starts.
            if (descriptor == null || descriptor.PrintLocation == null)
            {
                throw new PrintException(
                    PrintResourceBundle.Resources.GetString(
                    "Print_Text_InitializationError"));
            }

            try
            {
                ExportJob exportJob                              
                    = this.CreateExportJob(descriptor, isPdfReport);

                XmlExporter xmlExporter = ServiceLocator.Current.GetInstance<XmlExporter>();
                // Cancel is routed to the stage that is running: first the XML exporter, then the
                // HTML exporter, and between stages and after success it is null so Cancel does
                // nothing.
                this._cancelled = new CancelRequestEventHandler(xmlExporter.CancelHandler);
                xmlExporter.ExportDtmParameters(exportJob);
                // Cleared before the HTML stage is built so a Cancel arriving in this gap is not
                // sent to the finished XML exporter.
                this._cancelled = null;

                HtmlExporterInit initExporter
                    = new HtmlExporterInit(
                        descriptor.StyleSheet,
                        this.FdtContainerService.FDTSchemaPath);

                HtmlExporter exporter = new HtmlExporter(this);
                this._cancelled = new CancelRequestEventHandler(exporter.CancelHandler);
                exporter.Initialise(initExporter);
                result = exporter.ExportDtmParameters(exportJob);

                this._cancelled = null;
                return result;
            }
            catch (System.Exception ex)
            {
                // Every failure, including the cancel exception a stage may raise, reaches the
                // caller as a PrintException carrying the original as inner exception; _cancelled
                // is not reset on this path.
                throw new PrintException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Request a cancelation of the print operation.
        /// </summary>
        public void Cancel()
        {
            if (this._cancelled != null)
            {
                this._cancelled();
            }
        }

        /// <summary>
        /// Creates a new export job initial properties.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor used to populate the export 
        /// job objects with variable information.
        /// </param>
        /// <param name="isPdfReport">True if print operation is for PDF report</param>
        /// <returns>Export job created using the descriptor.</returns>
        protected ExportJob CreateExportJob(IPrintDescriptor descriptor, bool isPdfReport)
        {
            string projectFile;

            if (isPdfReport)
            {
                // PDF reports use a fixed localized prefix as the project file name, whatever the
                // saved location is.
                projectFile = PrintResourceBundle.Resources.GetString("Print_Text_ProjectReportFilePrefix");
            }
            else
            {
                // A new project, or one never saved, has no path to show, so the localized unnamed
                // project text is used instead.
                projectFile = this.ProjectService.IsNew || this.ProjectPersistenceService.SaveLocation == null
                    ? PrintResourceBundle.Resources.GetString(
                                                    "Print_Text_UnnamedProject")
                    : this.ProjectPersistenceService.SaveLocation.LocalPath;                
            }

            ExportJob exportJob = new ExportJob(descriptor.Node, descriptor.FunctionId, isPdfReport) 
            {
                ApplicationName = descriptor.ProductName,
                ApplicationVersion = descriptor.ProductVersion,
                ProjectFile = projectFile, 
                SaveFile = descriptor.PrintLocation.LocalPath 
            };

            string relativePath = string.Empty;

            if (descriptor.Logo != null)
            {
                //// copy the Logo from the theme directory to the temp directory, so relative path works
                DirectoryInfo source = new DirectoryInfo(descriptor.Logo.LocalPath);
                FileInfo[] files = source.GetFiles();
                foreach (FileInfo file in files)
                {
                    string destination = Path.Combine(exportJob.SaveLocation, file.Name);
                    file.CopyTo(destination);
                }

                // The logo path stays empty when there is no logo, so the page gets an empty image
                // attribute rather than a broken one.
                relativePath = exportJob.RelativeSaveLocation;
            }

            exportJob.LogoImagePath = relativePath;

            exportJob.UserRole = this.AccountService.Convert(this.AccountService.CurrentUser.UserRole);

            // Only project exports carry a description; each description line ends with a newline,
            // so three lines give three line breaks, including one after the last line.
            if (exportJob.IsProject)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string line in this.ProjectService.Description) 
                { 
                    builder.Append(line).Append(System.Environment.NewLine); 
                }

                exportJob.Description = builder.ToString();
            }
            else
            {
                exportJob.Description = string.Empty;
            }

            return exportJob;
        }
    }
}
