/*
 * Unknown, as value zero, is the default of an unset field.
 */
using System.Runtime.Serialization;

namespace lorveZa.Model.Device.Fdt
{
    [DataContract]
    public enum FdtVersion
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Fdt12x,
        [EnumMember]
        Fdt200
    }
}
