using System.Runtime.Serialization;

namespace MelmeNix.DtmInterop
{
    /// <summary>
    /// Names an installed interop factory: its assembly and class.
    /// </summary>
    [DataContract]
    public class DtmInteropManifest
    {
        [DataMember]
        public string AssemblyName { get; set; }

        [DataMember]
        public string ClassName { get; set; }
    }
}
