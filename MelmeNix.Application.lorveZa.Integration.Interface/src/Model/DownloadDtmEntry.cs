/*
 * A list row for a DTM offered by the store, holding the device id and the store data it came
 * from. LorveZaAccessCommand starts a download only when the inherited LorveZaState is Available
 * or Updateable. It passes the entry itself, in a one-element list, to the injected
 * IDownloadDeviceFileAction. Any other state makes the command do nothing.
 */
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class DownloadDtmEntry : DtmEntry
    {
        #region Private Fields

        private readonly IDownloadDeviceFileAction _downloadDeviceFileAction;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// This constructor leaves the download action and LorveZaAccessCommand null. Only the
        /// three-argument constructor gives a working command.
        /// </summary>
        public DownloadDtmEntry(String deviceId, String version)
        {
            this.DeviceId = deviceId;
            DeviceVersion = version;
        }

        /// <summary>
        /// The chained call reads storeDeviceTypeInfo.DeviceType.Version before this body runs, so
        /// both storeDeviceTypeInfo and its DeviceType must be non-null.
        /// </summary>
        public DownloadDtmEntry(String deviceId, StoreDeviceTypeInfo storeDeviceTypeInfo, IDownloadDeviceFileAction downloadDeviceFileAction)
            : this(deviceId, storeDeviceTypeInfo.DeviceType.Version)
        {
            this._downloadDeviceFileAction = downloadDeviceFileAction;
            this.StoreDeviceTypeInfo = storeDeviceTypeInfo;
            LorveZaAccessCommand = new DelegateCommand(LorveZaAccess);
        }

        #endregion Public Constructors

        #region Public Properties

        public String DeviceId { get; set; }

        public ICommand LorveZaAccessCommand { get; set; }

        public StoreDeviceTypeInfo StoreDeviceTypeInfo { get; private set; }

        #endregion Public Properties

        #region Private Methods

        private void LorveZaAccess()
        {
            // The state is read when the command runs, so it reflects whatever value was last
            // assigned to the entry.
            Services.LorveZaState lorveZaState = this.LorveZaState;
            switch (lorveZaState)
            {
                case MelmeNix.Application.Services.LorveZaState.Available:
                case MelmeNix.Application.Services.LorveZaState.Updateable:
                    this.DownloadDeviceFromLorveZa();
                    break;
                default:
                    break;
            }
        }

        private void DownloadDeviceFromLorveZa()
        {
            // Wraps this entry in a new list because Run takes a batch; the same action can also
            // receive many entries at once.
            this._downloadDeviceFileAction.Run(new List<DownloadDtmEntry> { this });
        }

        #endregion Private Methods
    }
}
