// Stand-in for the FDT standard's deployment types (namespace Fdt.Deployment), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Deployment
{
    public enum TargetPlatform
    {
        X64
    }

    /// <summary>
    /// Where and which assembly a deployed part lives in.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AssemblyInfo : FdtDatatype<AssemblyInfo>
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Uri Path { get; set; }

        [DataMember]
        public Version Version { get; set; }

        [DataMember]
        public string PublicKeyToken { get; set; }

        [DataMember]
        public TargetPlatform SupportedTargetPlatform { get; set; }
    }

    /// <summary>
    /// Manifest of an installed protocol.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProtocolManifest : FdtDatatype<ProtocolManifest>
    {
        [DataMember]
        public AssemblyInfo AssemblyInfo { get; set; }
    }
}
