/*
 * Declares an action that runs a download for a batch of DownloadDtmEntry items.
 */
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface IDownloadDeviceFileAction
    {
        #region Public Methods

        void Run(IList<DownloadDtmEntry> dtmInfo);

        #endregion Public Methods
    }
}
