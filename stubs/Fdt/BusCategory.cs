// Stand-in for the FDT standard's bus category data type (Fdt.BusCategory), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt
{
    /// <summary>
    /// A bus protocol a DTM supports or requires, and in which role.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BusCategory : FdtDatatype<BusCategory>
    {
        public enum CategoryType
        {
            Field,
            DeviceInterface,
            CommunicationInterface
        }

        public BusCategory()
        {
        }

        public BusCategory(Guid protocolId, string protocolName)
            : this(protocolId, protocolName, CategoryType.Field)
        {
        }

        public BusCategory(Guid protocolId, string protocolName, CategoryType communicationType)
        {
            ProtocolId = protocolId;
            ProtocolName = protocolName;
            CommunicationType = communicationType;
        }

        [DataMember]
        public Guid ProtocolId { get; set; }

        [DataMember]
        public string ProtocolName { get; set; }

        [DataMember]
        public CategoryType CommunicationType { get; set; }
    }
}
