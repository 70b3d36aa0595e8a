using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using SydaRio.FdtContainer.ExportXmlConverters;

using Fdt.Frame.ImportExport;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using System.Xml;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions.Misc
{
    /// <summary>
    /// Constants for topology XML version.
    /// </summary>
    enum TopologyXmlVersion : byte
    {
        /// <summary>
        /// Content of the topology XML file is invalid.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Content of the topology XML file is FDT1.
        /// </summary>
        Fdt = 1,

        /// <summary>
        /// Content of the topology XML file is FDT3 or FDT2.
        /// </summary>
        TopologyImportExport = 2
    }


    static partial class ImportExportSerializer
    {
        /// <summary>
        /// Known types passed to every DataContractSerializer that reads or writes a
        /// TopologyImportExport, so derived node types round-trip.
        /// </summary>
        static readonly Type[] TopologyImportExportKnownTypes;

        // While importing FDT2 XML, DataContractSerializer is unable to deserialize
        // a FDT2 DtmNode, because the deserialized type can only be an FDT3 DtmNode,
        // which will fail when serializing it back during the import process.
        //
        // This is a known issue of DataContractSerializer that an element deserialized in one namespace
        // can not be serialized back using another namespace
        // https://msdn.microsoft.com/en-us/library/ms731073(v=vs.90).aspx
        //
        // To workaround this FDT2 DtmNode deserializing problem, an intermediate class was introduced.
        // The FDT2 ImportExport class will first deserialize XML to intermediate classes,
        // then turn them back to FDT3 DtmNode LATER in FDT2 ImportExport class
        static readonly Type[] TopologyImportExportKnownTypesFdt2;

        /// <summary>
        /// Picks the loader from the root element name; an empty path or an unrecognized root
        /// throws ImportFileWrongFormatException.
        /// </summary>
        public static TopologyImportExport LoadImportData(string filePath)
        {
            var fileType = GetTopologyXmlVersion(filePath);

            switch (fileType)
            {
                case TopologyXmlVersion.Fdt:
                    return LoadFdtImportData(filePath);
                case TopologyXmlVersion.TopologyImportExport:
                    return LoadTopologyImportExportData(filePath);
                default:
                    throw new ImportFileWrongFormatException("Invalid topology XML file.");
            }
        }

        /// <summary>
        /// Any failure while creating the file or serializing is wrapped in
        /// ExportToFileFailedException; File.Create overwrites an existing file.
        /// </summary>
        public static void SaveExportedData(TopologyImportExport exportedData, string filePath)
        {
            var serializer = new DataContractSerializer(typeof(TopologyImportExport),
                TopologyImportExportKnownTypes);
            try
            {
                using (var stream = File.Create(filePath))
                {
                    serializer.WriteObject(stream, exportedData);
                }
            }
            catch (Exception e)
            {
                //Catch and translate serialization exceptions since we don't want these leaking out of the
                //service layer to the client
                var message = String.Format("Failed to save exported data to file: {0}", filePath);
                throw new ExportToFileFailedException(message, e);
            }
        }
        
        /// <summary>
        /// Throws for unparsable XML or for any DTMNode that has no Dataset child; a document with
        /// no DTMNode at all passes.
        /// </summary>
        private static void VerifyFdt1ContentContainsDeviceData(string contents)
        {
            var xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(contents);
            }
            catch (XmlException e)
            {
                throw new ImportFileWrongFormatException("The topology import data is invalid XML.", e);
            }
            
            var namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
            // Fdt ns
            namespaceManager.AddNamespace("default", "x-schema:FDTTopologyImportExportSchema.xml");

            XmlContentContainsDtmNodesWithDeviceData(xmlDoc, namespaceManager, "//default:DTMNode", "default:Dataset");
        }


        /// <summary>
        /// The stream is left at its end after loading, so callers must seek back to the start
        /// before deserializing again.
        /// </summary>
        private static bool VerifyTopologyDataContainsDeviceData(FileStream stream)
        {
            var xmlDoc = new XmlDocument();
            
            try
            {
                xmlDoc.Load(stream);
            }
            catch (XmlException e)
            {
                throw new ImportFileWrongFormatException("The topology import data is invalid XML.", e);
            }
            
            var namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
            // Fdt 3 ns
            namespaceManager.AddNamespace("default", "http://schemas.datacontract.org/2004/07/Fdt.Frame.ImportExport");
            namespaceManager.AddNamespace("i", "http://www.w3.org/2001/XMLSchema-instance");
            namespaceManager.AddNamespace("a", "http://schemas.datacontract.org/2004/07/Fdt.Dtm");

            // Older node types carry their data in Dataset, newer ones in ImportExportDataset;
            // each type is checked against its own element name.
            XmlContentContainsDtmNodesWithDeviceData(xmlDoc, namespaceManager, "//default:DtmNode[@i:type='Fdt1DtmNode']", "default:Dataset");
            XmlContentContainsDtmNodesWithDeviceData(xmlDoc, namespaceManager, "//default:DtmNode[@i:type='Fdt2DtmNode']", "default:ImportExportDataset");
            XmlContentContainsDtmNodesWithDeviceData(xmlDoc, namespaceManager, "//default:DtmNode[@i:type='Fdt3DtmNode']", "default:ImportExportDataset");

            // The return value tells the caller which deserializer to use, not whether device data
            // was found; missing data has already thrown.
            return HasFdt2NodeInFdt2Ns(xmlDoc, namespaceManager);
        }

        /// <summary>
        /// Throws ImportFileNoDatasetException if any matched node lacks the dataset child; no
        /// matches means nothing to check.
        /// </summary>
        private static void XmlContentContainsDtmNodesWithDeviceData(
            XmlDocument xmlDoc, XmlNamespaceManager namespaceManager, string xPathDtmNode, string xPathDataSetNode)
        {
            var dtmNodes = xmlDoc.SelectNodes(xPathDtmNode, namespaceManager);
            if (dtmNodes == null || dtmNodes.Count == 0)
            {
                return;
            }
            if (dtmNodes.Cast<XmlNode>().Any(xmlNode => xmlNode != null && 
                    (xmlNode.SelectSingleNode(xPathDataSetNode, namespaceManager) == null)))
            {
                throw new ImportFileNoDatasetException();
            }
        }

        // All children of an FDT2 DtmNode in Fdt2 ns will have a DtmRef. All FDT2 DtmNode in Fdt3 ns must be a child of FDT2 DtmNode in Fdt2 ns,
        // therefore, XML file only contains FDT2 DtmNode in Fdt3 ns if there is a FDT2 DtmNode in Fdt2 ns.
        private static bool HasFdt2NodeInFdt2Ns(XmlDocument xmlDoc, XmlNamespaceManager namespaceManager)
        {
            // Only the first node of this type is examined, which is enough given the namespace
            // rule described above.
            var fdt2Node = xmlDoc.SelectSingleNode("//default:DtmNode[@i:type='Fdt2DtmNode']", namespaceManager);
            if (fdt2Node == null)
            {
                return false;
            }

            var childNode = fdt2Node.SelectSingleNode("default:DtmInfo/a:DtmRef", namespaceManager);

            // FDT2 DtmNode in Fdt2 ns
            if (childNode != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the conversion reports failure, so callers must handle a null result.
        /// </summary>
        static TopologyImportExport GetImportDataFromFdt1Content(string contents)
        {
            IExportXmlConverter converter = new ExportXmlConverter();
            var result = converter.ConvertFdt1ExportXmlToFdt3ImportData(contents);
            return result ? converter.ImportData : null;
        }

        static TopologyImportExport GetImportDataFromFdt3Content(FileStream stream)
        {
            var serializer = new DataContractSerializer(typeof(TopologyImportExport),
                    TopologyImportExportKnownTypes);         
            TopologyImportExport importData;
            try
            {
                // Rewinds because the device data check has already read the stream to its end.
                stream.Seek(0, SeekOrigin.Begin);
                importData = (TopologyImportExport)serializer.ReadObject(stream);
            }
            catch (SerializationException e)
            {
                throw new ImportFileWrongFormatException("Deserialize topology import data failed.", e);
            }

            return importData;
        }

        private static TopologyXmlVersion GetTopologyXmlVersion(string topologyXmlFilePath)
        {
            if (String.IsNullOrWhiteSpace(topologyXmlFilePath))
            {
                return TopologyXmlVersion.Unknown;
            }

            // Resolved through the service locator on each call rather than injected, since this
            // class is static.
            var xmlDocumentHelper = ServiceLocator.Current.GetInstance<IXmlDocumentHelper>();

            var rootName = xmlDocumentHelper.GetRootName(topologyXmlFilePath);
            switch (rootName)
            {
                // An FDT 1 export as 075's converter reads it (root Fdt:Data).
                case "Data":
                case "FDT":
                    return TopologyXmlVersion.Fdt;
                case "TopologyImportExport":
                    return TopologyXmlVersion.TopologyImportExport;
                default:
                    return TopologyXmlVersion.Unknown;
            }
        }

        /// <summary>
        /// The whole file is read into memory as text, because both the check and the converter
        /// work on strings.
        /// </summary>
        private static TopologyImportExport LoadFdtImportData(string topologyXmlFilePath)
        {
            var content = File.ReadAllText(topologyXmlFilePath);

            VerifyFdt1ContentContainsDeviceData(content);

            var importData = GetImportDataFromFdt1Content(content);

            return importData;
        }

        private static TopologyImportExport LoadTopologyImportExportData(string topologyXmlFilePath)
        {
            // One stream is shared by the check and the deserializer, which is why the
            // deserializer seeks back to the start.
            using (var stream = File.OpenRead(topologyXmlFilePath))
            {
                var isFdt2Data = VerifyTopologyDataContainsDeviceData(stream);

                if (!isFdt2Data)
                {
                    return GetImportDataFromFdt3Content(stream);
                }
                return GetImportDataFromFdt2Content(stream);
            }
        }
    }
}
