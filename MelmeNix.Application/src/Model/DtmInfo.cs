using System.Collections.Generic;
using Fdt.Dtm;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// The description of one DTM type that the DTM info service builds from a catalogue entry or a
    /// project item; the extended fields are filled later, once, and marked by HasExtendedInfo.
    /// </summary>
    public class DtmInfo : IDtmExtendedInfo
    {
        public string AutomationId { get; set; }

        public string DtmId { get; set; }

        public string DeviceName { get; set; }

        public string DtmVersion { get; set; }

        public System.Drawing.Icon DeviceIcon { get; set; }

        public string FdtVersion { get; set; }

        public string DtmName { get; set; }

        public string DtmVendor { get; set; }

        public string DtmDate { get; set; }

        public string Protocol { get; set; }

        public string DeviceVersion { get; set; }

        public string Classifications { get; set; }

        public string DtmCategoryName { get; set; }

        public string DeviceDate { get; set; }

        public string DeviceVendor { get; set; }

        public IDeviceTypeInfoEntry TypeInfoEntry { get; set; }

        public ITypeInfoProvider TypeInfo { get; set; }

        public IReadOnlyCollection<BusProtocol> RequiredProtocols { get; set; }

        public IReadOnlyCollection<BusProtocol> SupportedProtocols { get; set; }

        public DtmCategory DtmCategory { get; set; }

        public string ExtendedInfo { get; set; }

        public string DtmExecutablePath { get; set; }

        public string DtmProgId { get; set; }

        public bool HasExtendedInfo { get; set; }
    }
}
