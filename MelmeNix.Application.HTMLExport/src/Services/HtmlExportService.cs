/*
 * Runs HTML exports by handing a print descriptor for each request to a print manager taken from
 * the service locator on each call. The _printManager field marks a running export: both export
 * methods return at once while it is set and clear it in finally, and Cancel reaches the manager
 * only through it. Progress is relayed to listeners of Events during Export.
 */
using MelmeNix.Application.HTMLExport.Data;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;

namespace MelmeNix.Application.HTMLExport.Services
{
    /// <summary>
    /// Service that allows to create a fdt report in a given location.
    /// </summary>
    [Export(typeof(IHtmlExportService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HtmlExportService : IHtmlExportService
    {
        private readonly ILoggingService _loggingService;
        /// <summary>
        /// Created once in the constructor and returned by Events, so handlers attached by callers
        /// stay in place across exports.
        /// </summary>
        public readonly HtmlExportServiceEvents _events;
        private IPrintManager _printManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlExportService"/> class.
        /// </summary>
        /// <param name="loggingService">The logging service.</param>
        [ImportingConstructor]
        public HtmlExportService(ILoggingService loggingService)
        {
            _loggingService = loggingService;
            _events = new HtmlExportServiceEvents();
        }

        #region IHtmlExportService Members

        /// <summary />
        public HtmlExportServiceEvents Events
        {
            get { return _events; }
        }

        /// <summary />
        public HtmlInfoForReport Export(IProjectNode node, string functionId, string saveLocation, bool isForPdfReport)
        {
            // As for ExportDtmParameters: one export at a time, failures are logged and give null.
            if (_printManager != null) return null;
            try
            {
                _printManager = ServiceLocator.Current.GetInstance<IPrintManager>();
                // Attached before Print so the manager's progress reaches Events listeners during
                // the print; the finally block detaches it before the field is cleared.
                _printManager.Events.Progress += OnPrintManagerProgress;
                return _printManager.Print(new DefaultHtmlPrintDescriptor(node, functionId, saveLocation), isForPdfReport);
            }
            catch (Exception exception)
            {
                if (_loggingService != null)
                {
                    _loggingService.FdtLogEvent(LogEventTypeEnum.Error, exception.Source, exception.Message);
                }
                // The exception's source and message go to the error log only when a logging
                // service was imported.
                return null;
            }
            finally
            {
                if (_printManager != null)
                {
                    _printManager.Events.Progress -= OnPrintManagerProgress;
                }
                _printManager = null;
            }
        }

        /// <summary>
        /// Hands the print manager's progress on to this service's listeners.
        /// </summary>
        private void OnPrintManagerProgress(object sender, ProgressEventArgs args)
        {
            _events.OnProgress(sender, args);
        }

        /// <summary />
        public bool ExportDtmParameters(IProjectNode node, string functionId, string saveLocation, bool isPdfReport)
        {
            // Returns false while any export is running; unlike Export, no progress handler is
            // attached, so listeners of Events hear nothing here.
            if (_printManager != null) return false;
            try
            {
                _printManager = ServiceLocator.Current.GetInstance<IPrintManager>();
                return _printManager.PrintDtmParameters(new DefaultHtmlPrintDescriptor(node, functionId, saveLocation), isPdfReport);   
            }
            catch (Exception exception)
            {
                if (_loggingService != null)
                {
                    _loggingService.FdtLogEvent(LogEventTypeEnum.Error, exception.Source, exception.Message);
                }
                return false;
            }
            finally
            {
                _printManager = null;
            }
        }

        /// <summary />
        public void Cancel()
        {
            // With no export running, Cancel does nothing.
            if (_printManager != null)
            {
                _printManager.Cancel();
            }
        }	
        #endregion
    }
}
