/*
 * Setup information for a DTM being uploaded, optionally tied to an IDtmInfo whose name, vendor
 * and version make up DtmSummary. It is the type DtmSetupInformation.CompareTo expects.
 */
using lorveZa.Model.Device;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class UploadDtmSetupInformation : DtmSetupInformation
    {
        #region Private Fields

        private readonly IDtmInfo _dtmInfo;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Leaves the DTM info unset. DtmSummary reads from it, so only instances built with an
        /// IDtmInfo can supply a summary.
        /// </summary>
        public UploadDtmSetupInformation()
        {
            this.AdditionalFiles = new ObservableCollection<AdditionalFileDataEntry>();
            this.DeviceTypes = new List<DeviceType>();
            this.ExecutableFiles = new ObservableCollection<ExecutableFile>();
        }

        public UploadDtmSetupInformation(IDtmInfo dtmInfo)
        {
            this._dtmInfo = dtmInfo;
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
                // Built fresh on every read from the stored IDtmInfo, for example "Sensor |
                // VendorA | 1.2".
                return String.Format(CultureInfo.CurrentCulture, "{0} | {1} | {2}", this._dtmInfo.DeviceName, this._dtmInfo.DeviceVendor, this._dtmInfo.DeviceVersion);
            }
        }

        #endregion Public Properties
    }
}
