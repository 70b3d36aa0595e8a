/*
 * Imports topology data under a node and channel, or pastes clipboard DtmNode data and returns a
 * project node; Importing is a settable flag.
 */
using Fdt.Frame.ImportExport;

namespace MelmeNix.Application.Services
{
    public interface IImportManager
    {
        bool Importing { get; set; }
        ImportExportManagerEvents Events { get; }

        void Import(IProjectNode node, string channelId, bool topologyOnly, TopologyImportExport importData);

        IProjectNode PasteFromClipboard(DtmNode data, IProjectNode node, string channelId, bool validate);

        void CancelImport();
    }
}
