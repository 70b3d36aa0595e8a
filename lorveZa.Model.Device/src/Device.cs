/*
 * Declares two data-contract enums: one sorts devices by role and one names icon image formats. In
 * both, Unknown comes first, so a default or uninitialized value reads as Unknown.
 */
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorveZa.Model.Device
{
    [DataContract]
    public enum DeviceCategory
    {
        /// <summary>
        /// Unknown is value zero, so any enum field of this type that was never set shows up as
        /// Unknown.
        /// </summary>
        [EnumMember]
        Unknown,
        [EnumMember]
        Device,
        [EnumMember]
        Gateway,
        [EnumMember]
        Communication,
        [EnumMember]
        HandHeldTerminal,
        [EnumMember]
        HostSubNetwork
    }

    [DataContract]
    public enum IconType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        BMP,
        [EnumMember]
        ICO,
        [EnumMember]
        JPG,
        [EnumMember]
        PNG

    }
}
