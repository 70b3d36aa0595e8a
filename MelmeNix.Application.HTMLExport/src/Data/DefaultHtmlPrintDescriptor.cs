/*
 * Describes one HTML print job: the node, function id and target path fixed at construction, plus
 * logo, product name, version and stylesheets looked up anew on each property read. File paths
 * come from resource keys combined with the install path, and stylesheet files are read whole on
 * every access.
 */
using System;
using System.Globalization;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.HTMLExport.Resources;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using System.IO;
using System.ComponentModel.Composition;
using CommonServiceLocator;

namespace MelmeNix.Application.HTMLExport.Data
{
    /// <summary />
    internal class DefaultHtmlPrintDescriptor : IPrintDescriptor
    {
        /// <summary>
        /// Set once by the constructor; a null node and function id are passed through unchanged,
        /// as the export-everything action does.
        /// </summary>
        private readonly string _functionId;
        private readonly IProjectNode _node;
        private readonly string _saveLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultHtmlPrintDescriptor"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="functionId">The function id.</param>
        /// <param name="saveLocation">The save location.</param>
        public DefaultHtmlPrintDescriptor(IProjectNode node, string functionId, string saveLocation)
        {
            _node = node;
            _functionId = functionId;
            _saveLocation = saveLocation;
        }

        #region IPrintDescriptor Members

        /// <summary />
        public string FunctionId
        {
            get { return _functionId; }
        }

        /// <summary />
        public bool IncludeSubNodes
        {
            // Fixed value: every job covers the node's sub-nodes.
            get { return true; }
        }

        /// <summary />
        public Uri Logo
        {
            get
            {
                // The logo resource path is joined to the install path; under Path.Combine an
                // absolute resource path replaces the install path.
                string applicationPath = PathHelper.Instance.GetApplicationInstallPath();
                string logoPath = TokenBundle.ResourceManager.GetString(@"HTML_Text_ExportImagesPath");
                string path = Path.Combine(applicationPath, logoPath);
                return new Uri(path);
            }
        }

        /// <summary />
        public IProjectNode Node
        {
            get { return _node; }
        }

        /// <summary />
        public Uri PrintLocation
        {
            // A new Uri is built on each read; the Uri constructor rejects a relative save path.
            get { return new Uri(_saveLocation); }
        }

        /// <summary />
        public string ProductName
        {
            get
            {
                // Read from the OEM settings resolved through the service locator on each access.
                return ServiceLocator.Current.GetInstance<IOEMSettings>().ApplicationName;
            }
        }

        /// <summary />
        public string ProductVersion
        {
            get { return GetProductVersion(); }
        }

        /// <summary />
        public string StyleSheet
        {
            get { return GetStyleSheet(@"HTML_Text_ExportStyleSheetPath"); }
        }

        /// <summary />
        public string StyleSheetForPdfReport
        {
            get
            {
                IPdfReportSettings pdfReportSettings = ServiceLocator.Current.GetInstance<IPdfReportSettings>();
                // The banner height placeholder becomes 128 when either the application or the
                // company logo is printed and 0 otherwise; the OEM font family then replaces its
                // own placeholder throughout the text.
                int logoHeight = (pdfReportSettings.PrintApplicationLogo ||
                                  pdfReportSettings.PrintCompanyLogo)
                                     ? 128
                                     : 0;

                IOEMSettings oemSetting = ServiceLocator.Current.GetInstance<IOEMSettings>();

                string styleSheet = GetStyleSheet(@"HTML_Text_ExportPdfReportStyleSheetPath");
                styleSheet = styleSheet.Replace("@DEVICEINFOBANNERHEIGHT", logoHeight.ToString(CultureInfo.InvariantCulture));
                styleSheet = styleSheet.Replace("@OEMFONTFAMILY", oemSetting.PDFReportFontFamily);
                return styleSheet;
            }
        }

        #endregion

        /// <summary>
        /// Reads the file named by the resource key under the install path; the finally block
        /// closes the reader even when reading throws, and the exception still reaches the caller.
        /// </summary>
        private string GetStyleSheet(string resourceKey)
        {
            string styleSheet;

            StreamReader streamReader = null;
            try
            {
                string applicationPath = PathHelper.Instance.GetApplicationInstallPath();
                string stylesheetPath = TokenBundle.ResourceManager.GetString(resourceKey);
                string path = Path.Combine(applicationPath, stylesheetPath);
                streamReader = File.OpenText(path);
                styleSheet = streamReader.ReadToEnd();
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }

            return styleSheet;
        }

        private string GetProductVersion()
        {
            string productVersion = TokenBundle.ResourceManager.GetString(@"Application_Text_Version");
            // A version resource starting with ## counts as unset, and the entry assembly's
            // version with all four components is used instead.
            if (productVersion.StartsWith("##", StringComparison.Ordinal) || string.IsNullOrEmpty(productVersion))
            {
                // Get FRAME version
                var asm = System.Reflection.Assembly.GetEntryAssembly();
                productVersion = asm.GetName().Version.ToString(4);
            }

            return productVersion;
        }
    }
}
