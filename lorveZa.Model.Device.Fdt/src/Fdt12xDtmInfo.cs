/*
 * Holds six text values (name, vendor, ProgId, version, date, FdtVersion) as a data contract, each
 * a read-write property over a private field with no checks.
 */
using System.Runtime.Serialization;

namespace lorveZa.Model.Device.Fdt
{
    /// <summary>
    /// Under DataContract only DataMember members are serialized, so the properties, not the
    /// private fields, set the serialized names.
    /// </summary>
    [DataContract]
    public class Fdt12xDtmInfo
    {
        private string name;
        private string vendor;
        private string progId;
        private string version;
        /// <summary>
        /// Date stays plain text, so no format is parsed or checked.
        /// </summary>
        private string date;
        private string fdtVersion;

        [DataMember]
        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        [DataMember]
        public string Vendor
        {
            get => this.vendor;
            set => this.vendor = value;
        }

        [DataMember]
        public string ProgId
        {
            get => this.progId;
            set => this.progId = value;
        }

        [DataMember]
        public string Version
        {
            get => this.version;
            set => this.version = value;
        }

        [DataMember]
        public string Date
        {
            get => this.date;
            set => this.date = value;
        }

        [DataMember]
        public string FdtVersion
        {
            get => this.fdtVersion;
            set => this.fdtVersion = value;
        }
    }
}
