// Stand-in for the FDT standard's XML schema transformers (namespace Fdt.Transformers), written from the repo's callers.
// The transformers themselves come with installed protocol packages; these are their bases.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Fdt.Deployment;
using Fdt.Dtm;
using Fdt.Dtm.Channels;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Network;
using Fdt.Dtm.ProcessImage;

namespace Fdt.Transformers
{
    /// <summary>
    /// Thrown when an XML document can't be transformed.
    /// </summary>
    [Serializable]
    public class FdtXmlTransformationException : FdtException
    {
        public FdtXmlTransformationException()
        {
        }

        public FdtXmlTransformationException(string message)
            : base(message)
        {
        }

        public FdtXmlTransformationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtXmlTransformationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Writes a DTM's parameters as an FDT 1.2 parameter document of one protocol.
    /// </summary>
    public abstract class DtmParameterSchemaTransformer
    {
        public abstract IEnumerable<Guid> ProtocolId { get; }

        public abstract string CreateParameterXml(DeviceTypeInfo typeInfo, ModificationInDtm modifiedInDtm, ModificationInDevice? modifiedInDevice, AddressInfo addressInfo, NetworkDataInfo networkDataInfo, CommunicationChannelInfo channelInfo, ProcessDataInfo processDataInfo, string deviceName, List<Guid> protocolIds);
    }

    /// <summary>
    /// Translates FDT 1.2 communication documents of one protocol.
    /// </summary>
    public abstract class FdtCommunicationSchemaTransformer
    {
    }

    /// <summary>
    /// Reads FDT 1.2 scan documents of one protocol.
    /// </summary>
    public abstract class FdtScanSchemaTransformer2
    {
        public abstract FdtList<DeviceIdentInfo> CreateDeviceIdentInfoFromXML(string xml);
    }

    /// <summary>
    /// Hands out the transformers of the installed protocols.
    /// </summary>
    public interface IFdtTransformerManager
    {
        FdtList<BusCategory> SupportedProtocols { get; }

        DtmParameterSchemaTransformer GetDtmParameterSchemaTransformer(Guid protocolId);

        FdtCommunicationSchemaTransformer GetFdtCommunicationSchemaTransformer(Guid communicationReference);

        FdtScanSchemaTransformer2 GetFdtScanSchemaTransformer2(Guid protocolId);
    }

    /// <summary>
    /// Manifest of an installed transformer.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TransformerManifest : FdtDatatype<TransformerManifest>
    {
        [DataMember]
        public AssemblyInfo AssemblyInfo { get; set; }
    }
}
