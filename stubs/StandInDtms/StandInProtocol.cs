// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Runtime.Serialization;
using Fdt;
using Fdt.Communication;

namespace StandInDtms
{
    /// <summary>
    /// The bus protocol the two stand-in DTMs speak: HART, by the id the program's HART
    /// protocol handler serves, with its polling addresses.
    /// </summary>
    public static class StandInProtocol
    {
        public static readonly Guid ProtocolId = new Guid("036d1498-387b-11d4-86e1-00e0987270b9");

        public const string ProtocolName = "HART";

        public static BusCategory Create(BusCategory.CategoryType communicationType)
        {
            return new BusCategory(ProtocolId, ProtocolName, communicationType);
        }
    }

    /// <summary>
    /// Reads (Value null) or writes one parameter of the device at an address.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParameterTransactionRequest : TransactionRequest
    {
        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// The device's answer: the parameter's value after the read or write.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParameterTransactionResponse : TransactionResponse
    {
        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
