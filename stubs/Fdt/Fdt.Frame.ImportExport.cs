// Stand-in for the FDT standard's topology import/export data contracts (namespace Fdt.Frame.ImportExport), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Frame.ImportExport
{
    /// <summary>
    /// Root of an exported topology.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(Fdt1DtmNode))]
    [KnownType(typeof(Fdt2DtmNode))]
    public class TopologyImportExport : FdtDatatype<TopologyImportExport>
    {
        [DataMember]
        public SourceInfo SourceInfo { get; set; }

        [DataMember]
        public FdtList<DtmNode> DtmNodes { get; set; }
    }

    /// <summary>
    /// The frame an export came from.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SourceInfo : FdtDatatype<SourceInfo>
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Label { get; set; }
    }

    /// <summary>
    /// An exported DTM instance with its channels.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(Fdt1DtmNode))]
    [KnownType(typeof(Fdt2DtmNode))]
    public class DtmNode : FdtDatatype<DtmNode>
    {
        [DataMember]
        public Guid DtmSystemTag { get; set; }

        [DataMember]
        public string DtmSystemGuiLabel { get; set; }

        [DataMember]
        public FdtList<CommunicationChannelNode> ChannelNodes { get; set; }
    }

    /// <summary>
    /// An exported FDT 1.2 DTM instance.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Fdt1DtmNode : DtmNode
    {
        [DataMember]
        public string Dataset { get; set; }

        [DataMember]
        public string DtmInfoXml { get; set; }
    }

    /// <summary>
    /// An exported FDT 2 DTM instance.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Fdt2DtmNode : DtmNode
    {
        /// <summary>
        /// The DTM instance's data as the exporting frame keeps it; an export without data sets
        /// leaves it out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ImportExportDataset { get; set; }
    }

    /// <summary>
    /// An exported communication channel with the DTMs below it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CommunicationChannelNode : FdtDatatype<CommunicationChannelNode>
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Descriptor { get; set; }

        [DataMember]
        public FdtList<DtmNode> ChildDtmNodes { get; set; }
    }
}
