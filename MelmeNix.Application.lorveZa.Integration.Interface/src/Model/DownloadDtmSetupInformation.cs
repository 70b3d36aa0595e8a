/*
 * Setup information for a DTM being downloaded, built from plain name, vendor and version strings
 * rather than an IDtmInfo. The collections start empty and the strings are fixed at construction.
 */
using lorveZa.Model.Device;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class DownloadDtmSetupInformation : DtmSetupInformation
    {
        #region Private Fields

        private readonly String _deviceName;
        private readonly String _deviceVendor;
        private readonly String _deviceVersion;

        #endregion Private Fields

        #region Public Constructors

        public DownloadDtmSetupInformation(String deviceName, String deviceVendor, String deviceVersion)
        {
            this._deviceName = deviceName;
            this._deviceVendor = deviceVendor;
            this._deviceVersion = deviceVersion;
            this.AdditionalFiles = new ObservableCollection<AdditionalFileDataEntry>();
            this.DeviceTypes = new List<DeviceType>();
            this.ExecutableFiles = new ObservableCollection<ExecutableFile>();
        }

        #endregion Public Constructors

        #region Public Properties

        public String DtmSummary
        {
            get
            {
                // Name Sensor, vendor VendorA and version 1.2 give "Sensor | VendorA | 1.2". A
                // null part is formatted as an empty string, not an error.
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} | {1} | {2}", this._deviceName, this._deviceVendor, this._deviceVersion);
            }
        }

        #endregion Public Properties
    }
}
