/*
 * Declares the contract for working with the LorveZa store. It checks a DTM's state there, lists
 * DTMs found only in the store or matching or newer ones, and downloads and uploads DTM setups
 * with progress callbacks and a Func<bool> that can be polled to cancel. GetRepositoryItems,
 * GetThirdPartySettings and TestConnection return nothing. Their results are carried by the
 * RepositoryItemRetrived, ThirdpartySettingRetrived and ConnectionFinished events.
 */
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface ILorveZaService
    {
        #region Public Events

        event EventHandler<ConnectionStateEventArgs> ConnectionFinished;

        event EventHandler<RepositoryItemRetrivedEventArgs> RepositoryItemRetrived;

        event EventHandler<ThirdpartySettingsRetrivedEventArgs> ThirdpartySettingRetrived;

        event EventHandler Updated;

        #endregion Public Events

        #region Public Methods

        LorveZaState CheckLorveZaState(IDtmInfo dtmInfo, bool isLocalInstalled = true);

        DownloadDtmSetupInformation DownloadDtmSetupFromLorveZa(DownloadDtmEntry downloadDtmEntry, Action<int> onProgress,
            Func<bool> checkCancel);

        IList<IDtmInfo> GetDtmsOnlyExistsInLorveZa(IEnumerable<IDtmInfo> dtmInfos);

        IList<StoreDeviceTypeInfo> GetMatchedDtmInfosFromLorveZa(IDtmInfo dtmInfo);

        IList<StoreDeviceTypeInfo> GetNewerDtmInfosFromLorveZa(IDtmInfo dtmInfo);

        /// <summary>
        /// The onlyWritable value comes back as RepositoryItemRetrivedEventArgs.OnlyWritable, so a
        /// handler can tell which request a list answers.
        /// </summary>
        void GetRepositoryItems(bool onlyWritable, bool inTestMode = false);

        List<RepositoryItem> GetRepositoryItemsFromCache();

        void GetThirdPartySettings(bool isForTesting = false);

        void Initialize();

        void SetThirdPartySettings(IThirdPartySettings value);

        void TestConnection(string url, string userName, string password);

        UploadDtmSetupResult UploadDtmSetupToLorveZa(IList<IDtmInfo> dtmInfos, UploadDtmSetupInformation uploadDtmSetupInformation,
            Action<int, string> onProgress, Func<bool> checkCancel);

        #endregion Public Methods
    }
}
