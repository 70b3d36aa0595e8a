namespace MelmeNix.Application.Infrastructure
{
    using System.Collections.Generic;
    using Fdt.Dtm;
    using System;

    /// <summary>
    /// Describes one DTM type for the catalogue and the UI. Most members are read-only; only DtmId,
    /// Classifications, the protocol lists and DtmCategory can be set.
    /// </summary>
    public interface IDtmInfo
    {
        /// <summary>
        /// Gets an automation id for an element
        /// </summary>
        string AutomationId { get; }

        /// <summary>
        /// Gets the ID of a Dtm.
        /// </summary>
        string DtmId { get; set; }

        /// <summary>
        /// Gets the Device name of a Dtm
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Gets the Dtm Version
        /// </summary>
        string DtmVersion { get; }

        /// <summary>
        /// Gets the Device icon.
        /// </summary>
        System.Drawing.Icon DeviceIcon { get; }

        /// <summary>
        /// Gets the Fdt version
        /// </summary>
        string FdtVersion { get; }

        /// <summary>
        /// Gets the name of this Dtm.
        /// </summary>
        string DtmName { get; }

        /// <summary>
        /// Gets the vendor of the Dtm
        /// </summary>
        string DtmVendor { get; }

        /// <summary>
        /// Gets the date of the Dtm.
        /// </summary>
        string DtmDate { get; }

        /// <summary>
        /// Gets the protocol of the device.
        /// </summary>
        string Protocol { get; }

        /// <summary>
        /// Gets the version of the device.
        /// </summary>
        string DeviceVersion { get; }

        /// <summary>
        /// Gets or sets the classifications of a device.
        /// </summary>
        string Classifications { get; set; }

        /// <summary>
        /// Gets the category of a Dtm.
        /// </summary>
        string DtmCategoryName { get; }

        /// <summary>
        /// Gets the date of the device.
        /// </summary>
        string DeviceDate { get; }

        /// <summary>
        /// Gets the vendor of the device.
        /// </summary>
        string DeviceVendor { get; }

        /// <summary>
        /// Gets the IDeviceTypeInfoEntry, which contains all the infomation needed to find the Dtm.
        /// </summary>
        MelmeNix.Runtime.IDeviceTypeInfoEntry TypeInfoEntry { get; }

        /// <summary>
        /// Gets the IDeviceTypeInfoProvider, which contains all the infomation needed to find the Dtm.
        /// </summary>
        MelmeNix.Runtime.ITypeInfoProvider TypeInfo { get; }

        /// <summary>
        /// Gets the protocols required by the device.
        /// </summary>
        IReadOnlyCollection<MelmeNix.Runtime.BusProtocol> RequiredProtocols { get; set; }

        /// <summary>
        /// Gets the protocols supported by the device.
        /// </summary>
        IReadOnlyCollection<MelmeNix.Runtime.BusProtocol> SupportedProtocols { get; set; }

        /// <summary>
        /// Typed category value that sits beside the string DtmCategoryName.
        /// </summary>
        DtmCategory DtmCategory { get; set; }


    }
}
