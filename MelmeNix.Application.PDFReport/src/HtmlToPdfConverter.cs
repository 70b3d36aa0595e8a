/*
 * Converts HTML files to PDF by running an external wkhtmltopdf executable. A single file can be
 * converted with a blocking wait, or a batch can be handed to a ProcessRunner. The executable path
 * and an operating-system notice are settled once in the constructor. Every command line carries a
 * DPI derived from the UI transform matrix, which is read on the UI thread. The runner's progress
 * and completion are forwarded to the Progress and GeneratePdfFilesFinished events, which start
 * with empty handlers so they can be raised without a null check.
 */
namespace MelmeNix.Application.PDFReport
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.Services;

    /// <summary>
    /// The shared creation policy gives one instance per container, so every importer shares the
    /// same runner and the same events.
    /// </summary>
    [Export(typeof(IHtmlToPdfConverter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HtmlToPdfConverter : IHtmlToPdfConverter
    {
        private const string PdfPageStyleArgumentsFormat = "--margin-top 10mm --dpi {0}";

        private const string WkhtmltopdfPath = @"wkhtmltopdf\wkhtmltopdf.exe";

        private const string WkhtmltopdfPathSetting = "WkhtmltopdfPath";

        private const string OSConditions = "PdfReport_Text_OSConditions";

        private readonly ISystemInfoProvider _systemInfoProvider;

        private readonly IMarshal _marshal;

        private readonly ProcessRunner _processRunner;

        /// <summary>
        /// Assigned once in InitializeWkhtmltopdfPath: it is either the configured value as given,
        /// or the bundled path under the application base directory.
        /// </summary>
        private string _wkhtmltopdfFullPath;

        private ILocalizeService _localizeService;

        private IMessageBoxService _messageBoxService;

        [ImportingConstructor]
        public HtmlToPdfConverter(
            ISystemInfoProvider systemInfoProvider,
            IMarshal marshal,
            ILocalizeService localizeService,
            IMessageBoxService messageBoxService)
        {
            _systemInfoProvider = systemInfoProvider;
            _marshal = marshal;
            _localizeService = localizeService;
            _messageBoxService = messageBoxService;
            _processRunner = new ProcessRunner();
            _processRunner.ProgressUpdated += ProcessRunner_Progress;
            // On completion, subscribers receive the runner's flag saying whether any process in
            // the batch failed.
            _processRunner.TasksFinished += (sender, args) =>
            {
                GeneratePdfFilesFinished(_processRunner.SomeErrorOccured);
            };

            // This call comes last because it uses the localize and message box services assigned
            // above.
            InitializeWkhtmltopdfPath();
        }

        public event Action<bool> GeneratePdfFilesFinished = errorOccured => { };

        public event Action<double> Progress = progress => { };

        /// <summary>
        /// Keys are HTML paths and values are PDF targets. Entries whose HTML file is missing are
        /// skipped without notice, so the runner may get fewer processes than entries, or an empty
        /// list. Unlike GeneratePdf, this method does not check that the executable exists.
        /// </summary>
        public void AsyncGeneratePdfFromHtmlFiles(Dictionary<string, string> htmlAndPdfFileNames)
        {
            var processStartInfos = new List<ProcessStartInfo>();
            foreach (var kvp in htmlAndPdfFileNames)
            {
                var htmlFileInfo = new FileInfo(kvp.Key);
                if (htmlFileInfo.Exists)
                {
                    var htmlSource = htmlFileInfo.FullName;
                    var pdfTarget = kvp.Value;
                    var arguments = ComposePdfGeneratorArgument(htmlSource, pdfTarget);

                    var p = new ProcessStartInfo(_wkhtmltopdfFullPath)
                    {
                        Arguments = arguments,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };                    
                    processStartInfos.Add(p);
                }
            }

            _processRunner.StartProcesses(processStartInfos);
        }

        private void InitializeWkhtmltopdfPath()
        {
           // When the OS major version is 5 or lower, the user sees an information message, but
           // initialisation still continues.
           if (Environment.OSVersion.Version.Major <= 5)
           {
               var osConditionsText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Label, OSConditions);
               _messageBoxService.Show(osConditionsText, MessageBoxButtons.OK, MessageBoxIcon.Information);
           }

            // A machine that has the converter installed elsewhere names it in the frame's configuration.
            var configuredPath = ConfigurationManager.AppSettings[WkhtmltopdfPathSetting];
            _wkhtmltopdfFullPath = string.IsNullOrEmpty(configuredPath)
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WkhtmltopdfPath)
                : configuredPath;
        }

        private void ProcessRunner_Progress(object sender, EventArgs args)
        {
            // The runner's EventArgs is cast to ProgressEventArgs to extract the progress value.
            Progress((args as ProgressEventArgs).Progress);
        }

        public void Cancel()
        {
            _processRunner.Cancel();
        }

        /// <summary>
        /// Blocks until the conversion ends. The PDF gets a new GUID name in the HTML file's
        /// folder, so C:\tmp\a.html gives C:\tmp\&lt;guid&gt;.pdf. An empty string means the HTML
        /// file or the executable was missing, or the process did not exit in time.
        /// </summary>
        public string GeneratePdfFromHtml(string htmlFilesInfo)
        {
            var htmlFileInfo = new FileInfo(htmlFilesInfo);

            if (!htmlFileInfo.Exists)
            {
                return string.Empty;
            }

            var pdfFileFullPath = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}.pdf", htmlFileInfo.DirectoryName, Guid.NewGuid());
            var generatePdfSucceeded = GeneratePdf(htmlFileInfo, pdfFileFullPath);
            if (generatePdfSucceeded)
            {
                return pdfFileFullPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Success means only that the process exited within the wait; its exit code is not
        /// examined.
        /// </summary>
        private bool GeneratePdf(FileInfo htmlFileInfo, string pdfFileFullPath)
        {
            try
            {
                if (!File.Exists(_wkhtmltopdfFullPath))
                {
                    return false;
                }

                var htmlSource = htmlFileInfo.FullName;
                var pdfTarget = pdfFileFullPath;
                var arguments = ComposePdfGeneratorArgument(htmlSource, pdfTarget);

                var p = Process.Start(new ProcessStartInfo(_wkhtmltopdfFullPath)
                {
                    Arguments = arguments,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
                // The wait is 300 × 1000 ms, which is 300 seconds. A process still running after
                // that is killed and counted as a failure.
                p.WaitForExit(300 * 1000);

                if (!p.HasExited)
                {
                    p.Kill();
                    return false;
                }
                
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        private string ComposePdfGeneratorArgument(string htmlSource, string pdfTargetPath)
        {
            double dpiRatio = 0;
            // dpiRatio is assigned inside the delegate, so the value used below depends on
            // ToUiThread running it before returning.
            _marshal.ToUiThread(() =>
            {
                dpiRatio = Math.Max(_systemInfoProvider.GetMatrix().M11, _systemInfoProvider.GetMatrix().M22);
            });
            // The larger of the two scale factors sets the DPI. For example, scales of 1.25 and
            // 1.0 give a ratio of 1.25 and a DPI of 125, so the arguments begin "--margin-top 10mm
            // --dpi 125".
            var dpi = dpiRatio * 100;
            var pageStyleArguments = string.Format(PdfPageStyleArgumentsFormat, dpi);

            // Both paths are quoted so spaces in them survive. The page style options come first,
            // then the source, then the target.
            return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" \"{2}\"", pageStyleArguments, htmlSource, pdfTargetPath);
        }
    }
}
