// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Fdt.Dtm;

namespace StandInDtms
{
    /// <summary>
    /// Asks the DTM for its parameter set; with a Name it first sets that parameter to Value.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParameterRequest : DtmRequestMessage
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// The DTM's parameter set.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParameterResponse : DtmResponseMessage
    {
        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }
    }
}
