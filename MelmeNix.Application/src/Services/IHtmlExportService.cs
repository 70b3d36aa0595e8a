/*
 * Exports a node's function as HTML to a location, returning report info, or a success flag for
 * parameters; Cancel ends an export.
 */
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Services
{
    public interface IHtmlExportService
    {
        HtmlExportServiceEvents Events { get; }

        HtmlInfoForReport Export(IProjectNode node, string functionId, string saveLocation, bool isForPdfReport);

        bool ExportDtmParameters(IProjectNode node, string functionId, string saveLocation, bool isPdfReport);

        void Cancel();
    }
}
