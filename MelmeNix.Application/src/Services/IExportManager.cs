/*
 * Exports a node's topology, optionally the topology only, copies a node into clipboard form, or
 * cancels an export.
 */
using Fdt.Frame.ImportExport;

namespace MelmeNix.Application.Services
{
    public interface IExportManager
    {
        ImportExportManagerEvents Events { get; }

        TopologyImportExport Export(IProjectNode node, bool onlyTopology);

        DtmNode CopyToClipboard(IProjectNode node);
        
        void CancelExport();
    }
}
