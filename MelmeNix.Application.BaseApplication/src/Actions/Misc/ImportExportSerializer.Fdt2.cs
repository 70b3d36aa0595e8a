using System;
using System.IO;
using System.Runtime.Serialization;
using Fdt.Frame.ImportExport;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions.Misc
{
    static partial class ImportExportSerializer
    {
        static ImportExportSerializer()
        {
            // The node types of the FDT import/export contract; the FDT 2 nodes are read as the
            // contract's own FDT 2 node type.
            TopologyImportExportKnownTypes = new[] { typeof(Fdt1DtmNode), typeof(Fdt2DtmNode) };
            TopologyImportExportKnownTypesFdt2 = new[] { typeof(Fdt2DtmNode), typeof(Fdt1DtmNode) };
        }

        /// <summary>
        /// Reads topology data whose FDT 2 nodes stand in the FDT 2 namespace.
        /// </summary>
        static TopologyImportExport GetImportDataFromFdt2Content(FileStream stream)
        {
            var serializer = new DataContractSerializer(typeof(TopologyImportExport), TopologyImportExportKnownTypesFdt2);
            try
            {
                // Rewinds because the device data check has already read the stream to its end.
                stream.Seek(0, SeekOrigin.Begin);
                return (TopologyImportExport)serializer.ReadObject(stream);
            }
            catch (SerializationException e)
            {
                throw new ImportFileWrongFormatException("Deserialize topology import data failed.", e);
            }
        }
    }
}
