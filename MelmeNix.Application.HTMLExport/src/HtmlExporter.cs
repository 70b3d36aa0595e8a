using System;
using System.IO;
using System.Text;
using MelmeNix.Application.Exceptions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// exporter
    /// </summary>
    internal class HtmlExporter
    {
        /// <summary>
        /// stylesheet
        /// </summary>
        protected string m_styleSheet;

        /// <summary>
        /// schema location
        /// </summary>
        protected Uri m_schemaLocation;

        /// <summary>
        /// percentage of progress bar a single page is allowd to use
        /// this exists to allow a minimum amount of progress to be displayed at per page rather than per topic in page
        /// </summary>
        protected const float m_allowedProgressPercentage = 20.00F;

        /// <summary>
        /// lower bound of the currently allowed progress percentage
        /// </summary>
        protected float m_lowerProgressPercentage;

        /// <summary>
        /// upper bound of the currently allowed progress percentage
        /// </summary>
        protected float m_upperProgressPercentage;

        /// <summary>
        /// user has requested cancel
        /// </summary>
        protected bool m_cancelRequest;

        /// <summary>
        /// print manager
        /// </summary>
        private HtmlPrintManager m_manager;

        /// <summary>
        /// event object
        /// </summary>
        protected ExporterEvents m_events;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="printManager">print manager</param>
        public HtmlExporter(HtmlPrintManager printManager)
        {
            m_manager = printManager;
            m_events = new ExporterEvents();
        }

        /// <summary>
        /// if user has requested a cancel then cancel abandon the export and cause an exception to be thrown
        /// </summary>
        protected void CheckCancelStatus()
        {
            if (m_cancelRequest)
            {
                // The flag is reset before throwing so the next export on this instance is not
                // cancelled at once.
                m_cancelRequest = false;  //set 'not cancel' in case the object is reused
                throw new CancelException();
            }
        }

        /// <summary>
        /// Process Project Export Job
        /// </summary>
        protected void ProcessProjectExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob == null)
                return;

            // Project export: the main page gets the 80 to 85 band and the added pages share the
            // rest.
            m_lowerProgressPercentage = 80.0F;
            m_upperProgressPercentage = m_lowerProgressPercentage + 5.0f;
            DocumentationPage mainPage = exportJob.MainPage;
            SavePage(mainPage, exportJob, false);

            if (exportJob.PageCount <= 0)
                return;

            // Example: with 3 added pages each gets (100 - 85) / 3 = 5 percent.
            float sliceProgressAmount = (100.0f - m_upperProgressPercentage) / exportJob.PageCount;

            for (int i = 0; i < exportJob.PageCount; i++)
            {
                m_lowerProgressPercentage = m_upperProgressPercentage;
                m_upperProgressPercentage += sliceProgressAmount;

                SavePage(exportJob.GetPage(i), exportJob, false);
            }
        }

        /// <summary>
        /// Process Device Export Job
        /// </summary>
        /// <param name="exportJob">export job</param>
        protected void ProcessDeviceExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob == null)
                return;

            // Device export gives the main page the band up to 100, so any added pages get a slice
            // of zero and progress stays at 100.
            m_lowerProgressPercentage = 80.0f;
            m_upperProgressPercentage = 100.0f;

            DocumentationPage mainPage = exportJob.MainPage;
            SavePage(mainPage, exportJob, false);

            if (exportJob.PageCount <= 0)
                return;

            float sliceProgressAmount = (100.0f - m_upperProgressPercentage) / exportJob.PageCount;

            for (int i = 0; i < exportJob.PageCount; i++)
            {
                m_lowerProgressPercentage = m_upperProgressPercentage;
                m_upperProgressPercentage += sliceProgressAmount;

                SavePage(exportJob.GetPage(i), exportJob, false);
            }
        }

        /// <summary>
        /// Process Device Parameters Export Job
        /// </summary>
        /// <param name="exportJob">export job</param>
        protected bool ProcessDeviceParametersExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob == null)
                return false;

            m_lowerProgressPercentage = 80.0f;
            m_upperProgressPercentage = 100.0f;

            DocumentationPage mainPage = exportJob.MainPage;
            // Only the main page is written, and the transform is told it holds parameters only.
            return SavePage(mainPage, exportJob, true);
        }

        /// <summary>
        /// save page
        /// </summary>
        /// <param name="page">Documentation Page</param>
        /// <param name="exportJob">export job</param>
        /// <param name="isOnlyParameters">is only parameters</param>
        protected bool SavePage(DocumentationPage page, ExportJob exportJob, bool isOnlyParameters)
        {
            CheckCancelStatus();

            if (page == null || exportJob == null)
                return false;

            float lowerProgressBandBoundary = m_upperProgressPercentage - m_lowerProgressPercentage;
            // Each page reports in five equal steps; example band 80 to 85 gives steps of 1
            // percent.
            float sliceProgressAmount = lowerProgressBandBoundary / 5.0f;
            float progress = m_lowerProgressPercentage;
            string progressMessage = new StringBuilder(
                PrintResourceBundle.Resources.GetString("Print_Text_HtmlGeneration")).Append(page.Filename).ToString();

            FireProgress(progressMessage, progress, true);

            string saveLocation = exportJob.SaveLocation;
            string saveFile = page.Filename;
            string fullSaveFileLocation = Path.Combine(saveLocation, saveFile);
            // Path is normalised to forward slashes before the file is opened.
            fullSaveFileLocation = fullSaveFileLocation.Replace("\\", "/");

            // attempt save
            progress += sliceProgressAmount;
            FireProgress(progressMessage, progress, true);
            CheckCancelStatus();

            Xml2HtmlTransformer transformer = new Xml2HtmlTransformer();
            transformer.SetStyleSheet(m_styleSheet);
            progress += sliceProgressAmount;
            FireProgress(progressMessage, progress, true);
            
            // Read file
            StringBuilder strContent = new StringBuilder();
            string data;
            // The page file must already hold the XML; OpenOrCreate yields an empty file if it is
            // missing.
            FileStream fs = new FileStream(fullSaveFileLocation, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            StreamReader r = new StreamReader(fs);
            while ((data = r.ReadLine()) != null)
            {
                // Lines are joined with no separator, so line breaks inside the XML are dropped
                // before the transform.
                strContent.Append(data);  //adding file contentS
            }                                                       
            r.Close();

            string strDocFile = transformer.Transform(strContent.ToString(), isOnlyParameters);

            if (string.IsNullOrEmpty(strDocFile))
            {
                // An empty transform result leaves the XML file untouched and reports failure.
                return false;
            }

            progress += sliceProgressAmount;
            FireProgress(progressMessage, progress, true);
            progress += sliceProgressAmount;
            FireProgress(progressMessage, progress, true);

            // Create truncates, so the HTML overwrites the source XML in the same file.
            FileStream file = new FileStream(fullSaveFileLocation, FileMode.Create, FileAccess.ReadWrite);
            // The HTML is written as UTF-16.
            StreamWriter writer = new StreamWriter(file, Encoding.Unicode);
            writer.Write(strDocFile);
            writer.Close();

            progress += sliceProgressAmount;
            FireProgress(progressMessage, progress, true);
            
            return true;
        }

        /// <summary>
        /// on progress
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">progress arguments</param>
        protected virtual void OnProgress(object sender, ProgressEventArgs args)
        {
            m_manager.Events.OnProgress(sender, args);
        }

        /// <summary>
        /// Fire Progress Bar
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="progress">progress percentage</param>
        /// <param name="show">whether to show the message</param>
        protected virtual void FireProgress(string message, float progress, bool show)
        {
            // Progress is truncated to an int, so fractional steps below 1 percent may not move
            // the bar.
            ProgressEventArgs args = new ProgressEventArgs(ProgressEventArgs.ProgressType.Known,
                                                            (int)progress,
                                                            message,
                                                            show);
            OnProgress(this, args);
        }
        #region Public Member Functions

        /// <summary>
        /// Export
        /// </summary>
        /// <param name="exportJob">export job</param>
        public void Export(ExportJob exportJob)
        {
            if (exportJob != null)
            {
                CheckCancelStatus();

                // Device jobs use the device band layout; IsProject comes from the job having no
                // start node.
                if (exportJob.IsProject)
                    ProcessProjectExportJob(exportJob);
                else
                    ProcessDeviceExportJob(exportJob);

                // A cancel requested while the last page was written is still reported as an
                // exception here.
                CheckCancelStatus();
            }
        }

        /// <summary>
        /// Export Dtm Parameters
        /// </summary>
        /// <param name="exportJob">export job</param>
        public bool ExportDtmParameters(ExportJob exportJob)
        {
            bool isResult = false;
            if (exportJob != null)
            {
                CheckCancelStatus();
                isResult = ProcessDeviceParametersExportJob(exportJob);
                CheckCancelStatus();
            }

            return isResult;
        }

        /// <summary>
        /// Initialise
        /// </summary>
        /// <param name="exporterInit">HTML exporter initializer</param>
        public void Initialise(HtmlExporterInit exporterInit)
        {
            if (exporterInit != null)
            {
                // A null initializer keeps the previous stylesheet and schema location.
                m_styleSheet = exporterInit.StyleSheet;
                m_schemaLocation = exporterInit.SchemaFiles;
            }
        }
        /// <summary>
        /// raised when the user requests the export to cancel 
        /// </summary>
        public void CancelHandler()
        {
            // Only sets a flag; the export stops at the next CheckCancelStatus call by throwing a
            // CancelException.
            m_cancelRequest = true;
        }

        /// <summary>
        /// Events
        /// </summary>
        public ExporterEvents Events => m_events;

        #endregion
    }
}
