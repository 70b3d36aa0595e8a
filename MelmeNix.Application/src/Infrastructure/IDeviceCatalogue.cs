/*
 * Describes one entry of the device catalogue: the device and DTM identity, dates, versions,
 * protocols and category, plus an add command and a copy method.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using Fdt.Dtm;
using MelmeNix.Application.Model;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDeviceCatalogue : INotifyPropertyChanged
    {
        string AutomationId { get; }

        AddButtonState AddButtonState { get; }

        ICommand AddDeviceCommand { get; set; }

        string Category { get; }

        IDtmInfo DtmInfo { get; }

        IDtmExtendedInfo DtmExtendedInfo { get; }

        string DeviceDate { get; }

        Icon DeviceIcon { get; }

        string DeviceName { get; }

        string DeviceVendor { get; }

        /// <summary>
        /// Versions are CustomVersion, so ordering uses numeric Version comparison when the text
        /// parses and text comparison otherwise.
        /// </summary>
        CustomVersion DeviceVersion { get; }

        string DtmDate { get; }

        string DtmName { get; }

        string DtmVendor { get; }

        CustomVersion DtmVersion { get; }

        CustomVersion FdtVersion { get; }

        string Classification { get; set; }

        string Protocol { get; set; }

        /// <summary>
        /// The protocol collections are read-only, but the properties themselves can be replaced.
        /// </summary>
        IReadOnlyCollection<BusProtocol> RequiredProtocols { get; set; }

        IReadOnlyCollection<BusProtocol> SupportedProtocols { get; set; }

        ITypeInfoProvider TypeInfo { get; }

        DtmCategory DtmCategory { get; set; }

        bool IsContextMenuVisible { get; set; }

        /// <summary>
        /// Returns another IDeviceCatalogue; whether it is a deep or shallow copy depends on the
        /// implementation.
        /// </summary>
        IDeviceCatalogue Copy();

        IDeviceTypeInfoEntry DeviceInfoEntry { get; set; }
    }
}
