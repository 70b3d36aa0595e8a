using System.Collections.Generic;
using Fdt.Dtm;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// The details of one installed DTM type that the DTM info service caches; the extended
    /// fields are filled once, on first request.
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

        /// <summary>
        /// Gets or sets whether the extended fields have been filled.
        /// </summary>
        public bool HasExtendedInfo { get; set; }
    }
}
