/*
 * Converts export XML text into import data, read back through ImportData.
 */
using Fdt.Frame.ImportExport;

namespace SydaRio.FdtContainer.ExportXmlConverters
{
    public interface IExportXmlConverter
    {
        TopologyImportExport ImportData { get; }
        bool ConvertFdt1ExportXmlToFdt3ImportData(string fdt1ExportContent);
    }
}
