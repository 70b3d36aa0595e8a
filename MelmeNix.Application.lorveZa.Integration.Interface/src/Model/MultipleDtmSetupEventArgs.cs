/*
 * Carries batches of DTM entries in event arguments. One class wraps a list of download entries.
 * The other holds a map from each upload setup to its DTMs, plus a callback to run when the upload
 * is done. They match the Run arguments of IDownloadDeviceFileAction and IUploadAllDtmSetupAction.
 */
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class MultipleDtmSetupDownloadEventArgs : EventArgs
    {
        #region Public Constructors

        public MultipleDtmSetupDownloadEventArgs(IList<DownloadDtmEntry> dtmInfo)
        {
            // A null list becomes a new empty one, so handlers can enumerate without a null check.
            // A non-null list is kept as the same instance.
            if (dtmInfo == null)
            {
                DownloadDtmEntries = new List<DownloadDtmEntry>();
            }
            else
            {
                DownloadDtmEntries = dtmInfo;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        public IList<DownloadDtmEntry> DownloadDtmEntries { get; private set; }

        #endregion Public Properties
    }

    public class MultipleDtmSetupUploadEventArgs : EventArgs
    {
        #region Public Constructors

        public MultipleDtmSetupUploadEventArgs(IDictionary<UploadDtmSetupInformation, IList<IDtmInfo>> dtmSetupPackages, Action finishedCallback)
        {
            // Unlike the download arguments, both values are stored as given, so either may be
            // null.
            DtmSetupPackages = dtmSetupPackages;
            FinishedCallback = finishedCallback;
        }

        #endregion Public Constructors

        #region Public Properties

        public Action FinishedCallback { get; private set; }

        public IDictionary<UploadDtmSetupInformation, IList<IDtmInfo>> DtmSetupPackages { get; private set; }

        #endregion Public Properties
    }
}
