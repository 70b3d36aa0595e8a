/*
 * Gathers the descriptive data of a device and of its DTM into one settable object, filled in a
 * single constructor call.
 */
using System.Collections.Generic;
using System.Drawing;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    public class DeviceProperties
    {
        /// <summary>
        /// Arguments are positional and many are strings, so swapping two of them, such as
        /// deviceName and dtmName, compiles and stores wrong values; follow the parameter order
        /// exactly.
        /// </summary>
        public DeviceProperties(string deviceDate,
                                string deviceName,
                                string deviceVendor,
                                string deviceVersion,
                                List<string> deviceClassification,
                                IHelpInfo[] availableIHelpInfos,
                                Icon deviceIcon,
                                string dtmDate,
                                string dtmName,
                                string dtmVendor,
                                string dtmVersion,
                                string fdtVersion,
                                bool isBtm)
        {
            DeviceDate = deviceDate;
            DeviceName = deviceName;
            DeviceVendor = deviceVendor;
            DeviceVersion = deviceVersion;
            // The list is stored by reference, not copied: later changes the caller makes to it
            // show up here.
            DeviceClassification = deviceClassification;
            // The same holds for the help array: this object and the caller share one array.
            AvailableHelp = availableIHelpInfos;
            DeviceIcon = deviceIcon;
            DtmDate = dtmDate;
            DtmName = dtmName;
            DtmVendor = dtmVendor;
            DtmVersion = dtmVersion;
            FdtVersion = fdtVersion;
            IsBtm = isBtm;
        }

        public string DeviceDate { get; set; }

        public string DeviceName { get; set; }

        public string DeviceVendor { get; set; }

        public string DeviceVersion { get; set; }

        public List<string> DeviceClassification { get; set; }

        public string DtmDate { get; set; }

        public string DtmName { get; set; }

        public string DtmVendor { get; set; }

        public string DtmVersion { get; set; }

        public string FdtVersion { get; set; }

        /// <summary>
        /// The icon is shared by reference too; this class does not dispose it.
        /// </summary>
        public Icon DeviceIcon { get; set; }

        public IHelpInfo[] AvailableHelp { get; set; }

        public bool IsBtm { get; set; }
    }
}
