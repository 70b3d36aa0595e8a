/*
 * Keeps a session with a remote store of device setup packages and uses it to compare, upload and
 * download DTM setups against the locally installed ones. Initialize queues a connection check,
 * and OnStoreConnected then loads the third-party settings, the readable repository tree, the
 * device manifests of the repositories of interest and the writeable repository tree. The readable
 * tree is handed between threads through a cache guarded by a ManualResetEvent.
 * OnManifestsReceived fills _deviceTypesInStore and sets SessionEstablished, and until then the
 * store queries answer NotExists or empty lists. Results go to the UI thread through _marshal as
 * events, and vendor repositories ask the user to accept their GTC before an upload or a download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using lorveZa.Archive;
using lorveZa.Exceptions;
using lorveZa.Model.Acl;
using lorveZa.Model.Device;
using lorveZa.Model.Device.Fdt;
using lorveZa.Model.Repository;
using lorveZa.Api;
using lorveZa.Api.Exceptions;
using CommonServiceLocator;
using MelmeNix.Application;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Application.lorveZa.Integration.Interface;
using Fdt;
using System.IO.Abstractions;
using Fdt.Dtm;


namespace MelmeNix.lorveZa.Integration
{
    [Export(typeof(ILorveZaService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class StoreService : ILorveZaService
    {
        #region private fields and properties
        /// <summary>
        /// Fixed ids of the two synthetic, non-selectable roots that InitializeRepositoryItems
        /// builds: this one for the user's own repositories, the next for the vendor repositories.
        /// </summary>
        private const string MyRepositoryRootId = "6da45c7b-4fe7-4b1c-86f8-efee6910a4b4";
        private const string VenderRepositoryRootId = "0a05ed40-3023-4b36-84a6-fa0054510597";

        private readonly ICategoryNameService _categoryNameService;
        private readonly ILorveZaSettings _lorveZaSettings;
        private readonly IPropertiesManager _propertiesManager;
        private readonly IProtocolsProvider _protocolsProvider;
        private readonly ILoggingService _loggingService;
        private readonly ArchiveService _archiveService;
        private readonly IClassificationValueProvider _classificationValueProvider;
        private readonly IMarshal _marshal;
        private readonly ILocalizeService _localizeService;
        private readonly ILorveZaDeviceTypeIdentificationHelper _lorveZaDeviceTypeIdentificationHelper;
        private readonly IFileSystem _fileSystem;
        private readonly IDevicePackageGenerator _devicePackageGenerator;
        private readonly IDataContractHelper _dataContractHelper;
        private readonly VersionComparer _versionComparer;

        /// <summary>
        /// Read and written only through the ConnectionState property, apart from the constructor,
        /// so that a change to ConnectionFailed clears the store list.
        /// </summary>
        private ConnectionState _connectionState;
        /// <summary>
        /// Flattened device types from the store manifests, keyed by the FDT DeviceId.
        /// OnManifestsReceived replaces the whole list, and a failure clears it in place.
        /// </summary>
        private List<StoreDeviceTypeInfo> _deviceTypesInStore;
        /// <summary>
        /// Result of the most recent upload; UploadDtmSetupToLorveZa returns it at its end.
        /// </summary>
        private UploadDtmSetupResult _uploadDtmSetupResult;
        /// <summary>
        /// Settings stored on the server under the "fdtCONTAINER" key. Loaded by a non-test
        /// RetrieveThirdPartySettings, replaced by SetThirdPartySettings, and read by
        /// GetSpecifiedRepositories to filter the manifests.
        /// </summary>
        private IThirdPartySettings _thirdPartySettings;
        /// <summary>
        /// Credentials and URL of the live session, set by Initialize. Every CreateSession call
        /// outside test mode uses them.
        /// </summary>
        private SessionProperties _sessionProperties;
        /// <summary>
        /// Separate credentials set by TestConnection, so that a test never replaces the live
        /// session properties.
        /// </summary>
        private SessionProperties _testSessionProperties;
        private ILocalCacheManager _localCacheManager;
        private IMessageBoxService _messageBoxService;
        private IUserSettings _userSettings;
        private IDialogService _dialogService;

        /// <summary>
        /// Readable repository tree from the latest non-test GetRepositoryItems(false).
        /// GetVenderRepository and RetriveAccordingRepositoryEntryItems wait on the event below
        /// before reading it.
        /// </summary>
        private List<RepositoryFolderItem> _readableRepositoryFolderItemsCache;
        /// <summary>
        /// Starts unsignalled and is set once the readable fetch finishes, even after a failure. It
        /// is never reset, so later waits return at once with whatever the cache holds.
        /// </summary>
        private ManualResetEvent _getReadableRepositoriesEvent;
        /// <summary>
        /// Writeable tree, also filled by test-mode fetches; GetRepositoryItemsFromCache builds its
        /// result from it.
        /// </summary>
        private List<RepositoryFolderItem> _writeableRepositoryFolderItemsCache;
        private ManualResetEvent _getWriteableRepositoriesEvent;

        /// <summary>
        /// Changing the state to ConnectionFailed empties the store list and raises Updated, so
        /// every query falls back to NotExists or empty results.
        /// </summary>
        protected ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
            set
            {
                // Unchanged values return early, so setting ConnectionFailed twice clears the list
                // and raises Updated only once.
                if (_connectionState == value)
                {
                    return;
                }
                _connectionState = value;
                if (_connectionState == ConnectionState.ConnectionFailed)
                {
                    _deviceTypesInStore.Clear();
                    OnUpdated();
                }
            }
        }
        #endregion
        #region events, delegates and event raisers
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when no
        /// one has subscribed.
        /// </summary>
        public event EventHandler Updated = (e, x) => { };
        public event EventHandler<ConnectionStateEventArgs> ConnectionFinished = (e, x) => { };
        public event EventHandler<RepositoryItemRetrivedEventArgs> RepositoryItemRetrived = (e, x) => { };
        public event EventHandler<ThirdpartySettingsRetrivedEventArgs> ThirdpartySettingRetrived = (e, x) => { };

        /// <summary>
        /// Raises Updated on the UI thread through _marshal, so subscribers may touch UI state even
        /// when the change came from a pool thread.
        /// </summary>
        protected virtual void OnUpdated()
        {
            var handler = Updated;
            if (handler != null)
            {
                _marshal.AsyncToUiThread(() => handler(this, EventArgs.Empty));
            }
        }
        #endregion
        #region constants
        private const string LogSource = "Device Integration Store";
        #endregion
        #region construction and initialization
        [ImportingConstructor]
        public StoreService(ICategoryNameService categoryNameService, ILorveZaSettings lorveZaSettings,
            IPropertiesManager propertiesManager, IProtocolsProvider protocolsProvider, ILocalizeService localizeService, IMessageBoxService messageBoxService, IDialogService dialogService,
            IMarshal marshal, ILoggingService loggingService, IFileSystem fileSystem, IClassificationValueProvider classificationValueProvider,
            ILorveZaDeviceTypeIdentificationHelper lorveZaDeviceTypeIdentificationHelper, IDevicePackageGenerator devicePackageGenerator,
            IDataContractHelper dataContractHelper, ILocalCacheManager localCacheManager, IUserSettings userSettings)
        {
            _connectionState = ConnectionState.Unconnected;
            _categoryNameService = categoryNameService;
            _lorveZaSettings = lorveZaSettings;
            _propertiesManager = propertiesManager;
            _classificationValueProvider = classificationValueProvider;
            _protocolsProvider = protocolsProvider;
            _loggingService = loggingService;
            _dialogService = dialogService;
            _marshal = marshal;
            _localizeService = localizeService;
            _fileSystem = fileSystem;
            _devicePackageGenerator = devicePackageGenerator;
            _lorveZaDeviceTypeIdentificationHelper = lorveZaDeviceTypeIdentificationHelper;
            _archiveService = new ArchiveService();
            _dataContractHelper = dataContractHelper;
            _versionComparer = new VersionComparer();
            _localCacheManager = localCacheManager;
            _messageBoxService = messageBoxService;
            _userSettings = userSettings;

            _deviceTypesInStore = new List<StoreDeviceTypeInfo>();
            _getReadableRepositoriesEvent = new ManualResetEvent(false);
            _getWriteableRepositoriesEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Checks the given credentials on a pool thread without touching ConnectionState. The
        /// outcome arrives only through ConnectionFinished.
        /// </summary>
        public void TestConnection(string url, string userName, string password)
        {
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Test connection starting.");
            ThreadPool.QueueUserWorkItem(state =>
            {
                _testSessionProperties = new SessionProperties(userName, password, url);
                // The session is created without waiting, because CheckConnection is continued
                // directly with the handler that reports success or failure.
                CreateSession(_testSessionProperties, false).CheckConnection().ContinueWith(OnConnectionTestFinished);
            });
        }

        /// <summary>
        /// Starts the live connection when a URL and a user are both configured; otherwise it
        /// returns and the state stays as it was.
        /// </summary>
        public void Initialize()
        {
            if (string.IsNullOrEmpty(_lorveZaSettings.Url.Trim()))
            {
                return;
            }
            if (string.IsNullOrEmpty(_lorveZaSettings.User.Trim()))
            {
                return;
            }
            // The state is set before the work is queued. CheckLorveZaState and similar queries
            // therefore report NotExists until the manifests arrive.
            ConnectionState = ConnectionState.Connecting;
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Connection starting.");
            // The properties are stored before the work is queued, so later CreateSession calls
            // and GetRepositoryItems use the same credentials.
            var sessionProperties = new SessionProperties(_lorveZaSettings.User, _lorveZaSettings.Password, _lorveZaSettings.Url);
            _sessionProperties = sessionProperties;
            ThreadPool.QueueUserWorkItem(state =>
            {
                // OnStoreConnected continues the chain on the task's thread and starts the
                // settings, repository and manifest loads in order.
                CreateSession(_sessionProperties, false).CheckConnection().ContinueWith(OnStoreConnected);
            });
        }
        #endregion
        #region methods for browsing the lorveZa database
        /// <summary>
        /// Compares the installed DTM against every stored version of the same device type,
        /// ignoring version in the id. It answers NotExists for a null DTM or before the manifests
        /// have arrived.
        /// </summary>
        public LorveZaState CheckLorveZaState(IDtmInfo dtmInfo, bool isLocalInstalled = true)
        {
            if (dtmInfo == null)
            {
                return LorveZaState.NotExists;
            }
            if (ConnectionState != ConnectionState.SessionEstablished)
            {
                return LorveZaState.NotExists;
            }
            // Matching is by prefix: any stored key that begins with the version-less id counts as
            // a version of this device type.
            var nonVersionId = _lorveZaDeviceTypeIdentificationHelper.GenerateDeviceTypeIdWithoutVersion(dtmInfo.TypeInfo);
            var versions = from device in _deviceTypesInStore
                           where device.Key.StartsWith(nonVersionId)
                           select device.DeviceType.Version;

            var isNewVersionExist = false;
            var isSameVersionExist = false;
            var isOldVersionExist = false;

            foreach (var version in versions)
            {
                // A positive result means the stored version is newer than the installed one, zero
                // means equal, and negative means older.
                var result = _versionComparer.Compare(version, dtmInfo.DeviceVersion);
                if (result > 0)
                {
                    isNewVersionExist = true;
                    continue;
                }

                if (result == 0)
                {
                    isSameVersionExist = true;
                    continue;
                }

                isOldVersionExist = true;
            }
            var anyVersionExists = isNewVersionExist || isSameVersionExist || isOldVersionExist;
            // When the device is not installed locally, the result is OnlyExistsInLorveZa even if
            // the store has no matching version. When it is installed but absent from the store,
            // the result is OnlyExistsInLocal.
            if (!(isLocalInstalled && anyVersionExists))
            {
                return !isLocalInstalled
                    ? LorveZaState.OnlyExistsInLorveZa
                    : LorveZaState.OnlyExistsInLocal;
            }
            // Priority is newer, then same, then older. For example, with versions 1.0 and 2.0
            // stored and 1.0 installed, the result is NewerVerisonOnlyExistsInLorveZa.
            if (isNewVersionExist)
            {
                return LorveZaState.NewerVerisonOnlyExistsInLorveZa;
            }
            return isSameVersionExist ? LorveZaState.SameVerisonExistsInBothSides : LorveZaState.OlderVerisonOnlyExistsInLorveZa;
        }

        /// <summary>
        /// Exact match on the full id, version included. It does not check ConnectionState, so
        /// before the manifests arrive the list is empty and so is the result.
        /// </summary>
        public IList<StoreDeviceTypeInfo> GetMatchedDtmInfosFromLorveZa(IDtmInfo dtmInfo)
        {
            var deviceTypeIdInLocal = _lorveZaDeviceTypeIdentificationHelper.GenerateDeviceTypeId(dtmInfo.TypeInfo);
            return
                _deviceTypesInStore.Where(deviceType => deviceType.Key == deviceTypeIdInLocal)
                    .ToList();
        }

        /// <summary>
        /// Returns only stored entries strictly newer than the installed version. For example, with
        /// 1.0 installed and 1.0 and 2.0 stored, only the 2.0 entry is returned.
        /// </summary>
        public IList<StoreDeviceTypeInfo> GetNewerDtmInfosFromLorveZa(IDtmInfo dtmInfo)
        {
            var newerDtmInfos = new List<StoreDeviceTypeInfo>();
            var deviceTypeIdInLocal = _lorveZaDeviceTypeIdentificationHelper.GenerateDeviceTypeIdWithoutVersion(dtmInfo.TypeInfo);
            foreach (var deviceType in _deviceTypesInStore)
            {
                if (!deviceType.Key.StartsWith(deviceTypeIdInLocal))
                {
                    continue;
                }
                // Equal or older versions are skipped, so an installed 2.0 against stored 2.0
                // yields nothing.
                if (_versionComparer.Compare(deviceType.DeviceType.Version, dtmInfo.DeviceVersion) <= 0)
                {
                    continue;
                }
                newerDtmInfos.Add(deviceType);
            }

            return newerDtmInfos;
        }

        /// <summary>
        /// Lists the store device types that none of the given installed DTMs matches by full id.
        /// Before SessionEstablished the result is empty.
        /// </summary>
        public IList<IDtmInfo> GetDtmsOnlyExistsInLorveZa(IEnumerable<IDtmInfo> dtmInfos)
        {
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Get the DTMs which exists in Device Integration Store.");
            var result = new List<IDtmInfo>();
            if (ConnectionState != ConnectionState.SessionEstablished)
            {
                return result;
            }
            // A copy is used so that removing matches does not alter the shared store list.
            var localOnly = new List<StoreDeviceTypeInfo>(_deviceTypesInStore);
            foreach (var dtmInfo in dtmInfos)
            {
                var id = _lorveZaDeviceTypeIdentificationHelper.GenerateDeviceTypeId(dtmInfo.TypeInfo);
                // Each installed DTM removes at most one entry. With keys A, A, B in the store and
                // A installed, one A and the B are left.
                var stored = localOnly.FirstOrDefault(device => device.Key == id);
                if (stored != null)
                {
                    localOnly.Remove(stored);
                }
            }

            // StoreDeviceTypeInfoComparer collapses the remaining duplicates, and entries whose
            // DtmInfo was never built are dropped.
            var distinctType = localOnly.Distinct(new StoreDeviceTypeInfoComparer());
            result.AddRange(distinctType.Select(x => x.DtmInfo).Where(dtmInfo => dtmInfo != null));
            return result;
        }

        /// <summary>
        /// Builds the tree from the writeable cache, or returns an empty list when that cache is
        /// still null or empty.
        /// </summary>
        public List<RepositoryItem> GetRepositoryItemsFromCache()
        {
            return InitializeRepositoryItems(_writeableRepositoryFolderItemsCache);
        }

        /// <summary>
        /// Fetches the repository tree on a task and reports it through RepositoryItemRetrived on
        /// the UI thread. The caller gets nothing back directly.
        /// </summary>
        public void GetRepositoryItems(bool onlyWritable, bool inTestMode = false)
        {
            Task.Factory.StartNew(() =>
            {
                _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "retrive repositories starting.");
                var repositoryFolderItems = new List<RepositoryFolderItem>();
                try
                {
                    // Test mode uses the credentials from TestConnection. Without credentials the
                    // task returns before the cache and event below are touched.
                    var sessionProperties = inTestMode ? _testSessionProperties : _sessionProperties;
                    if (sessionProperties == null)
                    {
                        return;
                    }
                    var session = CreateSession(sessionProperties);
                    // onlyWritable asks only for folders the user may write to; otherwise the
                    // whole readable tree is requested.
                    var result = onlyWritable
                        ? session.GetWriteableRepositoryFoldersAsync()
                        : session.GetRepositoryItems();
                    // Blocks the task until the server answers, so a failure surfaces here and is
                    // caught below.
                    result.Wait();
                    repositoryFolderItems.AddRange(result.Result);
                }
                catch (CannotConnectException)
                {
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, "Connect to server failed.");
                    ConnectionState = ConnectionState.ConnectionFailed;
                }
                catch (Exception)
                {
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, "Unknown error occurs during getting repository list.");
                    // Any failure marks the connection failed, which clears the store list, yet
                    // the code below still runs with the empty folder list.
                    ConnectionState = ConnectionState.ConnectionFailed;
                }
                // Runs after success or failure, so subscribers and waiters always get a result,
                // possibly an empty tree.
                var repositoryItems = InitializeRepositoryItems(repositoryFolderItems);
                // Only the live readable fetch feeds the cache used for GTC lookups and manifest
                // filtering; writeable and test fetches go to the writeable cache.
                if (!onlyWritable && !inTestMode)
                {
                    _readableRepositoryFolderItemsCache = repositoryFolderItems;
                    _getReadableRepositoriesEvent.Set();
                }
                else
                {
                    _writeableRepositoryFolderItemsCache = repositoryFolderItems;
                    _getWriteableRepositoriesEvent.Set();
                }
                // The event carries the onlyWritable flag so listeners can tell the two kinds of
                // result apart.
                _marshal.ToUiThread(() => RepositoryItemRetrived(this, new RepositoryItemRetrivedEventArgs(repositoryItems, onlyWritable)));
            });
        }

        #endregion
        #region methods for updating the lorveZa database

        /// <summary>
        /// Uploads the given DTMs as one device package in a fixed order: GTC check, input checks,
        /// package build, then upload. Cancellation is checked after the build and after the
        /// upload.
        /// </summary>
        public UploadDtmSetupResult UploadDtmSetupToLorveZa(IList<IDtmInfo> dtmInfos,
            UploadDtmSetupInformation dtmSetupInformation, Action<int, string> onProgress, Func<bool> checkCancel)
        {
            try
            {
                _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "choose the Device Integration Store repository to upload.");

                // For a folder inside a vendor repository this may show the GTC dialog. Declining
                // it ends the upload as Failed.
                if (!AcceptVenderGtc(dtmSetupInformation.SelectedRepository.Id))
                {
                    _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "The GTC of the Vendor Repository is not accepted, the upload process aborted.");
                    return UploadDtmSetupResult.Failed;
                }

                // Fails without contacting the server when any DTM lacks a type entry, no
                // executable is chosen, or the executable or main folder is missing on disk.
                if (dtmInfos.Any(dtm => dtm.TypeInfoEntry == null)
                    || dtmSetupInformation.SelectedExecutableFile == null ||
                    !File.Exists(dtmSetupInformation.SelectedExecutableFile.FullPath)
                    || !Directory.Exists(dtmSetupInformation.MainPackageFolder))
                {
                    return UploadDtmSetupResult.Failed;
                }
                var tempFolder = _fileSystem.Path.GetTempPath();
                tempFolder = _fileSystem.Path.Combine(tempFolder, Guid.NewGuid().ToString("D"));
                _fileSystem.Directory.CreateDirectory(tempFolder);
                // Collects everything the package generator needs; the repository id is also
                // passed again to the upload call below.
                var packageUploadContext = new PackageUploadContext()
                {
                    MainPackageDirectory = dtmSetupInformation.MainPackageFolder,
                    PackageName = dtmSetupInformation.PackageName,
                    AdditionalFiles = dtmSetupInformation.AdditionalFiles.Select(file => new FileInfo(file.FullName))
                        .ToList(),
                    ExecutableSetupPath = dtmSetupInformation.SelectedExecutableFile.FullPath,
                    PackageNotes = dtmSetupInformation.PackageHints,
                    RepositoryId = dtmSetupInformation.SelectedRepository.Id
                };
                foreach (var dtmInfo in dtmInfos)
                {
                    packageUploadContext.DeviceTypeInfoEntries.Add(dtmInfo.TypeInfoEntry);
                }
                // The zip goes to its own folder named by a fresh GUID under the temp path, so
                // parallel uploads do not overwrite each other.
                var packageFilePath = Path.Combine(_fileSystem.Path.GetTempPath(), Guid.NewGuid().ToString(), "DevicePackage.zip");
                // Package creation reports progress through the same onProgress callback that the
                // upload uses later.
                var package = _devicePackageGenerator.CreateDevicePackage(packageUploadContext, packageFilePath, onProgress);
                if (checkCancel())
                {
                    return UploadDtmSetupResult.Cancelled;
                }
                // Upload progress reaches the caller with a fixed status text, and checkCancel is
                // handed on so the transfer itself can stop early.
                var uploadTask = CreateSession(_sessionProperties, true)
                    .UploadDevicePackage(packageFilePath, package, string.Format("{0}.zip", package.Name),
                        dtmSetupInformation.SelectedRepository.Id, percentage => onProgress(percentage, "Uploading Setup Package ..."), 30, checkCancel);
                uploadTask.Wait();
                // A cancel during the upload is reported as Cancelled even when the transfer
                // finished.
                if (checkCancel())
                {
                    _uploadDtmSetupResult = UploadDtmSetupResult.Cancelled;
                    return _uploadDtmSetupResult;
                }

                _uploadDtmSetupResult = uploadTask.Result ? UploadDtmSetupResult.Succeeded : UploadDtmSetupResult.Failed;
            }
            catch (Exception ex)
            {

                // An exception caused by cancelling yields Cancelled and leaves ConnectionState
                // alone; any other exception is logged, marks the connection failed and returns
                // Failed.
                if (checkCancel())
                {
                    _uploadDtmSetupResult = UploadDtmSetupResult.Cancelled;
                }
                else
                {
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, ex.Message);
                    ConnectionState = ConnectionState.ConnectionFailed;
                    return UploadDtmSetupResult.Failed;
                }
            }
            return _uploadDtmSetupResult;
        }

        /// <summary>
        /// Picks a matching store entry by the GTC rules, downloads and unpacks it into the local
        /// cache unless the cache already holds it, and describes the result. It returns null on
        /// any refusal, cancel or error.
        /// </summary>
        public DownloadDtmSetupInformation DownloadDtmSetupFromLorveZa(DownloadDtmEntry downloadDtmEntry, Action<int> onProgress, Func<bool> checkCancel)
        {
            try
            {
                _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource,
                    "try to download DTM setup from Device Integration Store.");
                // May show a GTC dialog. A null result means no entry matched or the user refused
                // the vendor terms.
                var repositoryEntryItem = GetRepositoryEntryItemBasedOnRules(downloadDtmEntry);

                if (repositoryEntryItem == null) return null;
                // The Base64 form of the archive hash identifies the package in the download
                // cache, so the same archive is downloaded only once.
                var packageId = Convert.ToBase64String(repositoryEntryItem.DevicePackage.ArchiveInfo.Hash);
                var packageLocalPath = string.Empty;
                var cacheEntry = _localCacheManager.GetDownloadCacheEntry(packageId);
                if (cacheEntry == null)
                {
                    // Space is reserved before the download. If that fails the user is told and
                    // nothing is fetched.
                    if (!_localCacheManager.ReserveSpace(repositoryEntryItem.DevicePackage.ArchiveInfo.FileSize))
                    {
                        var errorMsg = _localizeService.GetLocalizedStringByKey(
                            ResourceCategory.Text,
                            "lorveZa_Text_ReserveSpaceFailed");
                        _messageBoxService.Show(errorMsg, MessageBoxButtons.OK);
                        return null;
                    }
                    // Each package gets a fresh GUID folder inside the configured download cache
                    // folder.
                    var folderName = Guid.NewGuid().ToString("D");
                    packageLocalPath = _fileSystem.Path.Combine(_userSettings.DownloadCacheFolder, folderName);
                    Directory.CreateDirectory(packageLocalPath);
                    var downloadPackageTask =
                        CreateSession(_sessionProperties, true)
                            .DownloadDevicePackage(repositoryEntryItem, packageLocalPath, onProgress, checkCancel);
                    // The session call blocks until the archive is saved; its result is the
                    // archive path, or empty on failure.
                    downloadPackageTask.Wait();
                    // An empty path or a cancel removes the whole new folder, so no half-filled
                    // folder is left in the cache.
                    if (string.IsNullOrEmpty(downloadPackageTask.Result) || checkCancel())
                    {
                        _fileSystem.Directory.Delete(packageLocalPath, true);
                        return null;
                    }

                    var downloadCacheEntry = new DownloadCacheEntry()
                                {
                                    PackageIdent = packageId,
                                    FolderName = folderName,
                                    PackageSize = repositoryEntryItem.DevicePackage.ArchiveInfo.FileSize
                                };
                    // The archive is extracted into the same folder before the cache entry is
                    // recorded, so a failed extraction leaves no entry behind.
                    _archiveService.ExtractDevicePackage(downloadPackageTask.Result, packageLocalPath);
                    UpdateLocalCacheMetaData(downloadCacheEntry);
                }
                else
                {
                    // On a cache hit the recorded folder name is reused and no data is downloaded.
                    packageLocalPath = Path.Combine(_userSettings.DownloadCacheFolder, cacheEntry.FolderName);
                }

                // A cancel after this point returns null but leaves any newly extracted package
                // and its cache entry in place for later calls.
                if (checkCancel())
                {
                    return null;
                }
                var archiveInfo = repositoryEntryItem.DevicePackage.ArchiveInfo;
                // Paths from the archive are taken relative to the package folder and rejected
                // when they resolve outside it.
                var setupExecutablePath = CombineWithinPackageFolder(packageLocalPath, archiveInfo.SetupExecutable);
                if (setupExecutablePath == null)
                {
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, "The setup executable of the device package lies outside the package folder.");
                    return null;
                }
                var downloadedPackage = new DownloadDtmSetupInformation(downloadDtmEntry.DeviceTypeName,
                    downloadDtmEntry.DeviceVendor, downloadDtmEntry.DeviceVersion)
                {
                    PackageHints =
                        !string.IsNullOrEmpty(archiveInfo.Notes)
                            ? archiveInfo.Notes
                            : string.Empty,
                    SelectedExecutableFile = new ExecutableFile(setupExecutablePath),
                    MainPackageFolder = packageLocalPath,
                    DeviceTypes = repositoryEntryItem.DevicePackage.DeviceTypes
                };
                // Each additional file listed in the archive becomes an entry; a single file
                // outside the folder fails the whole download.
                foreach (var fileName in archiveInfo.AdditionalFiles)
                {
                    var additionalFilePath = CombineWithinPackageFolder(packageLocalPath, fileName);
                    if (additionalFilePath == null)
                    {
                        _loggingService.ErrorLogEvent(string.Empty, LogSource, "An additional file of the device package lies outside the package folder.");
                        return null;
                    }
                    var dataFile = new AdditionalFileDataEntry((FileInfoBase)_fileSystem.FileInfo.FromFileName(additionalFilePath));
                    downloadedPackage.AdditionalFiles.Add(dataFile);
                }

                if (checkCancel())
                {
                    return null;
                }
                return downloadedPackage;
            }
            catch (Exception ex)
            {
                // Wait wraps server errors in an AggregateException, so the download limit is
                // recognised through InnerException and rethrown for the caller to handle.
                if (ex.InnerException is DownloadLimitExceededException)
                {
                    var errorMsg = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "DownloadlorveZaDtm_DownloadLimitReached");
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, errorMsg);
                    throw ex.InnerException;
                }
                // Every other error is logged, marks the connection failed and yields null.
                _loggingService.ErrorLogEvent(string.Empty, LogSource, ex.Message);
                ConnectionState = ConnectionState.ConnectionFailed;
                return null;
            }
        }

        /// <summary>
        /// Runs RetrieveThirdPartySettings on a task; the result comes back only through
        /// ThirdpartySettingRetrived.
        /// </summary>
        public void GetThirdPartySettings(bool isForTesting = false)
        {
            Task.Factory.StartNew(() =>
            {
                RetrieveThirdPartySettings(isForTesting);
            });
        }

        /// <summary>
        /// Stores new third-party settings on the server in the background, unless they serialize
        /// to the same text as the current ones.
        /// </summary>
        public void SetThirdPartySettings(IThirdPartySettings value)
        {
            Task.Factory.StartNew(
            () =>
            {
                try
                {
                    // Comparing serialized text instead of references means an equal copy triggers
                    // no upload.
                    var newValue = _dataContractHelper.Serialize(value);
                    var oldValue = _dataContractHelper.Serialize(_thirdPartySettings);
                    if (string.Equals(newValue, oldValue))
                    {
                        return;
                    }
                    // The local value is replaced before the upload, so it stays replaced even
                    // when the upload fails.
                    _thirdPartySettings = value;
                    CreateSession(_sessionProperties, true)
                        .UpdateThirdPartySetting("fdtCONTAINER", newValue)
                        .Wait();
                }
                catch (Exception ex)
                {
                    _loggingService.ErrorLogEvent(string.Empty, LogSource, "Set third party settings failed, an error occurred: " + ex);
                    ConnectionState = ConnectionState.ConnectionFailed;
                }
            });
        }

        /// <summary>
        /// With waitUntilReady the calling thread blocks until CheckConnection completes and its
        /// failure is thrown here. Without it the caller must continue CheckConnection itself.
        /// </summary>
        private Session CreateSession(SessionProperties sessionProperties, bool waitUntilReady = true)
        {
            var session = new Session(sessionProperties);
            if (waitUntilReady)
            {
                session.CheckConnection().Wait();
            }
            return session;
        }

        /// <summary>
        /// Copies the folders whose vendor flag equals getVendorRepository into
        /// parentRepositoryItem as selectable nodes, recursing level by level. The flag is checked
        /// at every depth, so a child with the other flag is left out.
        /// </summary>
        private void AppendRepositoryItemsByType(bool getVendorRepository, IEnumerable<RepositoryBaseItem> repositoryBaseItems, RepositoryItem parentRepositoryItem)
        {
            foreach (var repositoryBaseItem in repositoryBaseItems)
            {
                if (repositoryBaseItem.IsVendorItem != getVendorRepository)
                {
                    continue;
                }
                var repositoryFolderItem = repositoryBaseItem as RepositoryFolderItem;
                // Entries that are not folders are skipped, so only folders appear in the tree.
                if (repositoryFolderItem == null)
                {
                    continue;
                }

                //slect repository folder item
                var repository = new RepositoryItem(repositoryBaseItem.Id, repositoryBaseItem.Name) { Selectable = true };
                parentRepositoryItem.Children.Add(repository);

                // Recursion stops at folders without folder children, which leaves leaf nodes with
                // empty child lists.
                if (repositoryFolderItem.Children == null || !repositoryFolderItem.Children.OfType<RepositoryFolderItem>().Any())
                {
                    continue;
                }
                AppendRepositoryItemsByType(getVendorRepository, repositoryFolderItem.Children, repository);
            }
        }

        /// <summary>
        /// Splits the flat folder list into a vendor branch and a personal branch under two fixed
        /// roots. A root with no children is left out, so the result holds zero, one or two items.
        /// </summary>
        private List<RepositoryItem> InitializeRepositoryItems(List<RepositoryFolderItem> repositoryFolderItems)
        {
            if (repositoryFolderItems == null || repositoryFolderItems.Count == 0)
            {
                return new List<RepositoryItem>();
            }
            var venderRoot = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "UploadSetupDialog_Text_VendorRepositories");
            var myRepositoryName = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "UploadSetupDialog_Text_MyRepositories");
            var vendorRoot = new RepositoryItem(new Guid(VenderRepositoryRootId), venderRoot) { Selectable = false };
            var myRepository = new RepositoryItem(new Guid(MyRepositoryRootId), myRepositoryName) { Selectable = false };

            var repositoryBaseItems = repositoryFolderItems.OfType<RepositoryBaseItem>().ToList();
            // The same list is walked twice, once per vendor flag, so each folder lands under
            // exactly one root.
            AppendRepositoryItemsByType(true, repositoryBaseItems, vendorRoot);
            AppendRepositoryItemsByType(false, repositoryBaseItems, myRepository);
            var repositoryItems = new List<RepositoryItem>();
            if (vendorRoot.Children.Count > 0)
            {
                repositoryItems.Add(vendorRoot);
            }
            if (myRepository.Children.Count > 0)
            {
                repositoryItems.Add(myRepository);
            }

            return repositoryItems;
        }

        /// <summary>
        /// Finds the vendor repository that contains the given folder by walking up through
        /// ParentId. It blocks until the readable cache exists and returns null when the cache is
        /// empty or no vendor ancestor is found.
        /// </summary>
        private RepositoryFolderItem GetVenderRepository(Guid? repositoryFolderId)
        {
            // Waits for the readable fetch, which sets this event even after a failure.
            _getReadableRepositoriesEvent.WaitOne();
            if (_readableRepositoryFolderItemsCache == null || _readableRepositoryFolderItemsCache.Count == 0)
            {
                return null;
            }
            var repository = FindRepositoryFolderItemWithId(_readableRepositoryFolderItemsCache, repositoryFolderId);
            if (repository is VendorRepository)
            {
                return repository;
            }
            // A null id ends the walk. Otherwise the search repeats one level higher, so a folder
            // three levels below a vendor repository takes three more lookups.
            return repositoryFolderId == null ? null : GetVenderRepository(repository.ParentId);
        }

        /// <summary>
        /// Depth-first search through the folders and their folder children; the first item with
        /// the id wins, and the result is null when none matches.
        /// </summary>
        private RepositoryFolderItem FindRepositoryFolderItemWithId(IEnumerable<RepositoryFolderItem> repositoryFolderItems, Guid? id)
        {
            foreach (var item in repositoryFolderItems)
            {
                if (item.Id == id)
                {
                    return item;
                }
                if (item.Children != null)
                {
                    var result = FindRepositoryFolderItemWithId(item.Children.OfType<RepositoryFolderItem>().ToList(),
                        id);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A faulted check reports false and a completed one true; in both cases ConnectionFinished
        /// is raised on the UI thread.
        /// </summary>
        private void OnConnectionTestFinished(Task task)
        {
            if (task.Exception != null)
            {
                _loggingService.ErrorLogEvent(string.Empty, LogSource, task.Exception.Message);
                _marshal.ToUiThread(() => ConnectionFinished(this, new ConnectionStateEventArgs(false)));
                return;
            }
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Test connection successed.");
            _marshal.ToUiThread(() => ConnectionFinished(this, new ConnectionStateEventArgs(true)));
        }

        /// <summary>
        /// Continuation of the live connection check. On failure it marks the store unreachable; on
        /// success it starts the chain of loads.
        /// </summary>
        private void OnStoreConnected(Task task)
        {
            if (task.Exception != null)
            {
                _loggingService.ErrorLogEvent(string.Empty, LogSource, task.Exception.Message);
                ConnectionState = ConnectionState.ConnectionFailed;
                // The explicit clear and Updated still take effect when the state was already
                // ConnectionFailed, because the setter ignores unchanged values.
                _deviceTypesInStore.Clear();
                OnUpdated();
                return;
            }
            // Connected is only an intermediate state; queries keep answering NotExists until
            // OnManifestsReceived sets SessionEstablished.
            ConnectionState = ConnectionState.Connected;
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Test connection successed.");
            // Settings are loaded first and synchronously because GetSpecifiedRepositories reads
            // them to choose which manifests to request.
            RetrieveThirdPartySettings(false);
            // Starts the readable fetch on a task; the next call blocks on its event until the
            // cache is filled.
            GetRepositoryItems(false);
            RetriveAccordingRepositoryEntryItems();
            GetRepositoryItems(true);
        }

        /// <summary>
        /// Collects into interestedRepositories the ids of every folder not on the non-interested
        /// list. An excluded folder hides its whole subtree, because recursion happens only below
        /// included folders.
        /// </summary>
        private void GetSpecifiedRepositories(ICollection<RepositoryFolderItem> repositoryFolderItems, ref List<Guid> interestedRepositories)
        {
            // With no settings or no exclusions the list stays empty, and the caller then requests
            // every manifest.
            if (_thirdPartySettings == null)
            {
                return;
            }
            var notInterestedRepositoryFolderItems = _thirdPartySettings.GetNonInterestedRepositoryItems();
            if (notInterestedRepositoryFolderItems == null || notInterestedRepositoryFolderItems.Count == 0)
            {
                return;
            }

            foreach (var repositoryFolderItem in repositoryFolderItems)
            {
                // Ids are compared by Equals against each excluded entry.
                if (notInterestedRepositoryFolderItems.Any(x => x.Equals(repositoryFolderItem.Id)))
                {
                    continue;
                }
                interestedRepositories.Add(repositoryFolderItem.Id);
                if (repositoryFolderItem.Children != null && repositoryFolderItem.Children.Count > 0)
                {
                    GetSpecifiedRepositories(repositoryFolderItem.Children.OfType<RepositoryFolderItem>().ToList(), ref interestedRepositories);
                }
            }
        }

        /// <summary>
        /// Loads the "fdtCONTAINER" settings from the server and raises ThirdpartySettingRetrived
        /// with them, or with null when the server holds none. Only a non-test load replaces
        /// _thirdPartySettings.
        /// </summary>
        private void RetrieveThirdPartySettings(bool isForTesting)
        {
            try
            {
                // Test mode reads with the credentials from TestConnection, so settings can be
                // previewed before the live connection is set up.
                var sessionProperties = isForTesting ? _testSessionProperties : _sessionProperties;
                if (sessionProperties == null)
                {
                    return;
                }
                var getTask = CreateSession(sessionProperties, true)
                    .GetThirdPartySetting("fdtCONTAINER");
                getTask.Wait();
                if (getTask.Result != null)
                {
                    var settings = _dataContractHelper.Deserialize<ThirdPartySettings>(getTask.Result.Settings);
                    // Test results go only to the event, so the stored settings keep matching the
                    // live connection.
                    if (!isForTesting)
                    {
                        _thirdPartySettings = settings;
                    }
                    _marshal.ToUiThread(() => ThirdpartySettingRetrived(this, new ThirdpartySettingsRetrivedEventArgs(settings)));
                }
                else
                {
                    _marshal.ToUiThread(() => ThirdpartySettingRetrived(this, new ThirdpartySettingsRetrivedEventArgs(null)));
                }
            }
            catch (CannotConnectException)
            {
                // Only a connect failure marks the connection failed; other errors are logged and
                // leave the state unchanged.
                _loggingService.ErrorLogEvent(string.Empty, LogSource, "Connect to server failed.");
                ConnectionState = ConnectionState.ConnectionFailed;
            }
            catch (Exception)
            {
                _loggingService.ErrorLogEvent(string.Empty, LogSource, "Unknown error occurs during getting thirdparty settings.");
            }
        }

        /// <summary>
        /// Returns the combined path only when it resolves inside packageFolder, otherwise null.
        /// For example, packageFolder C:\cache\abc with "..\x.exe" resolves to C:\cache\x.exe and
        /// is rejected.
        /// </summary>
        private string CombineWithinPackageFolder(string packageFolder, string relativePath)
        {
            var combinedPath = _fileSystem.Path.Combine(packageFolder, relativePath);
            // The trailing separator stops a sibling such as C:\cache\abcd from passing the prefix
            // test for C:\cache\abc.
            var baseFullPath = _fileSystem.Path.GetFullPath(packageFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = _fileSystem.Path.GetFullPath(combinedPath);
            // The check is case-insensitive, and the combined path is returned rather than its
            // full form.
            return fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase) ? combinedPath : null;
        }

        /// <summary>
        /// Records the unpacked package so that later downloads with the same hash reuse its
        /// folder.
        /// </summary>
        private void UpdateLocalCacheMetaData(DownloadCacheEntry downloadCacheEntry)
        {
            _localCacheManager.AddDownloadCacheEntry(downloadCacheEntry);
        }

        /// <summary>
        /// Requests the manifests of the repositories of interest, or of all repositories when none
        /// are singled out. The answer is handled asynchronously by OnManifestsReceived.
        /// </summary>
        private void RetriveAccordingRepositoryEntryItems()
        {
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Tring to get all device setup manifests.");
            var interestedRepositories = new List<Guid>();
            // Blocks until the readable tree fetched by OnStoreConnected is cached, since the
            // filter walks that tree.
            _getReadableRepositoriesEvent.WaitOne();
            GetSpecifiedRepositories(_readableRepositoryFolderItemsCache, ref interestedRepositories);

            // An empty list, whether from no settings, no exclusions or everything excluded, falls
            // back to fetching all entries.
            if (interestedRepositories.Count > 0)
            {
                CreateSession(_sessionProperties, true).GetRepositoryEntryItemsByRepositoryFolderItems(interestedRepositories).
                ContinueWith(
                    OnManifestsReceived);
            }
            else
            {
                CreateSession(_sessionProperties, true).
                GetAllRepositoryEntryItems().
                    ContinueWith(
                        OnManifestsReceived);
            }
        }

        /// <summary>
        /// Flattens the received manifests into one StoreDeviceTypeInfo per device type that has an
        /// FDT DeviceId, then publishes the list or marks the connection failed.
        /// </summary>
        private void OnManifestsReceived(Task<List<RepositoryEntryItem>> task)
        {
            var deviceTypes = new List<StoreDeviceTypeInfo>();
            var getSucceeded = true;
            try
            {
                // Reading Result on a faulted task throws, which the catch turns into a failed
                // load.
                foreach (var repositoryEntryItem in task.Result)
                {

                    foreach (var deviceType in repositoryEntryItem.DevicePackage.DeviceTypes)
                    {
                        var fdtSpecificExtension = deviceType.TechnologySpecificExtension as FdtSpecificExtension;

                        // Device types without an FDT extension or with an empty DeviceId get no
                        // key and are left out.
                        if (fdtSpecificExtension == null || string.IsNullOrEmpty(fdtSpecificExtension.DeviceId))
                        {
                            continue;
                        }

                        // The DeviceId becomes the key that every lookup in this class compares
                        // against, and the entry keeps its package for later download.
                        var storeDeviceTypeInfo = new StoreDeviceTypeInfo(fdtSpecificExtension.DeviceId, deviceType, repositoryEntryItem);
                        GetLocalInfoFromStoreInfo(storeDeviceTypeInfo);
                        deviceTypes.Add(storeDeviceTypeInfo);
                    }

                }
            }
            catch (Exception ex)
            {
                _loggingService.ErrorLogEvent(string.Empty, LogSource, ex.Message);
                getSucceeded = false;
                deviceTypes.Clear();
            }

            // On failure the state first becomes SessionEstablished, so the switch to
            // ConnectionFailed below counts as a change and the setter clears the list and raises
            // Updated.
            ConnectionState = ConnectionState.SessionEstablished;
            if (!getSucceeded)
            {
                _loggingService.ErrorLogEvent(string.Empty, LogSource, "There have something wrong with device manifest downloaded from Device Integration Store.");
                ConnectionState = ConnectionState.ConnectionFailed;
                return;
            }
            _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Informational, LogSource, "Device manifest from Device Integration Store are received.");
            // The new list replaces the old reference as a whole rather than being merged into it.
            _deviceTypesInStore = deviceTypes;
            ConnectionState = ConnectionState.SessionEstablished;
            OnUpdated();
        }

        /// <summary>
        /// Returns true at once for folders outside any vendor repository. For a vendor repository
        /// whose GTC is not yet accepted, it shows the terms and records the acceptance when the
        /// dialog returns true.
        /// </summary>
        private bool AcceptVenderGtc(Guid? repositoryFolderId)
        {
            var vendorRepository = GetVenderRepository(repositoryFolderId);
            if (vendorRepository == null)
            {
                return true;
            }
            // Each server call opens its own session and blocks on it.
            var gtcAcceptTask = CreateSession(_sessionProperties, true).IsGTCAccepted(vendorRepository.Id);
            gtcAcceptTask.Wait();
            if (!gtcAcceptTask.Result)
            {
                var gtcTask = CreateSession(_sessionProperties, true).GetGTC(vendorRepository.Id);
                gtcTask.Wait();
                var vendorGTC = ServiceLocator.Current.GetInstance<IDialogViewModel>("VendorRepositoryGTCDialog");
                vendorGTC.Initialize(vendorRepository.Name, gtcTask.Result);
                var dialogResult = _dialogService.ShowDialog(vendorGTC);
                // Anything but an explicit true, including null from a closed dialog, counts as
                // refusal.
                if (true.Equals(dialogResult))
                {
                    CreateSession(_sessionProperties, true).AcceptGTC(vendorRepository.Id).Wait();
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports whether the vendor repository above the folder has an accepted GTC.
        /// vendorRepository is set even when the answer is false, and it is null for non-vendor
        /// folders.
        /// </summary>
        private bool IsVenderGtcAccepted(Guid? repositoryFolderId, out RepositoryFolderItem vendorRepository)
        {
            vendorRepository = GetVenderRepository(repositoryFolderId);
            if (vendorRepository == null)
            {
                return false;
            }
            var gtcAcceptTask = CreateSession(_sessionProperties, true).IsGTCAccepted(vendorRepository.Id);
            gtcAcceptTask.Wait();
            return gtcAcceptTask.Result;
        }

        /// <summary>
        /// Chooses which stored package to download for a device id. A vendor entry with accepted
        /// terms is taken at once; otherwise the last matching entry decides the outcome.
        /// </summary>
        private RepositoryEntryItem GetRepositoryEntryItemBasedOnRules(DownloadDtmEntry downloadDtmEntry)
        {
            RepositoryEntryItem myDevice = null;
            RepositoryFolderItem venderRepository = null;
            // Only entries whose key equals the requested DeviceId exactly are considered, across
            // all versions and repositories.
            foreach (var device in _deviceTypesInStore.FindAll(device => device.Key.Equals(downloadDtmEntry.DeviceId)))
            {
                var repositoryEntryItem = device.RepositoryEntryItem;
                // The out value overwrites venderRepository on every vendor entry checked, so
                // after the loop it belongs to the last vendor entry seen.
                if (repositoryEntryItem.IsVendorItem && IsVenderGtcAccepted(repositoryEntryItem.ParentId, out venderRepository))
                {
                    return repositoryEntryItem;
                }

                if (!repositoryEntryItem.IsVendorItem)
                {
                    myDevice = repositoryEntryItem;
                    continue;
                }
                // Vendor entries with unaccepted terms are also remembered, so myDevice always
                // ends up as the last match. With entries [vendor V, private P], P is returned;
                // with [P, V], the terms of V's repository are shown.
                myDevice = repositoryEntryItem;
            }

            if (myDevice != null)
            {
                // A personal repository entry needs no GTC and is returned directly.
                if (!myDevice.IsVendorItem)
                {
                    return myDevice;
                }

                // The last match is a vendor entry whose terms are not accepted, so the user is
                // asked to accept them before the download goes ahead.
                if (venderRepository != null)
                {
                    var gtcTask = CreateSession(_sessionProperties, true).GetGTC(venderRepository.Id);
                    gtcTask.Wait();
                    var vendorGTC = ServiceLocator.Current.GetInstance<IDialogViewModel>("VendorRepositoryGTCDialog");
                    vendorGTC.Initialize(venderRepository.Name, gtcTask.Result);
                    var dialogResult = _dialogService.ShowDialog(vendorGTC);
                    if (true.Equals(dialogResult))
                    {
                        CreateSession(_sessionProperties, true).AcceptGTC(venderRepository.Id).Wait();
                        return myDevice;
                    }
                    _loggingService.FdtLogEvent(
                        Runtime.LogEventTypeEnum.Informational,
                        LogSource,
                        "The GTC of the Vendor Repository is not accepted, the download process aborted.");
                }
            }

            return null;
        }

        /// <summary>
        /// Describes a device type of the store as a DTM info, so that a type found only in the
        /// store can be listed beside the installed ones.
        /// </summary>
        private void GetLocalInfoFromStoreInfo(StoreDeviceTypeInfo storeDeviceTypeInfo)
        {
            var deviceType = storeDeviceTypeInfo.DeviceType;
            var dtmCategory = MapCategory(deviceType.Category);
            var dtmInfo = new MelmeNix.Application.Model.DtmInfo
            {
                DtmId = storeDeviceTypeInfo.Key,
                AutomationId = storeDeviceTypeInfo.Key,
                DeviceName = deviceType.Name,
                DeviceVendor = deviceType.Vendor,
                DeviceVersion = deviceType.Version,
                DtmCategory = dtmCategory,
                DtmCategoryName = _categoryNameService.GetCategoryName(dtmCategory),
                Protocol = deviceType.ProtocolsString,
                ExtendedInfo = deviceType.ExtendedInfo
            };
            // Classifications come from the FDT extension's value converted to a string.
            var fdtSpecificExtension = deviceType.TechnologySpecificExtension as FdtSpecificExtension;
            if (fdtSpecificExtension != null)
            {
                dtmInfo.Classifications = fdtSpecificExtension.Classifications.ToString();
            }
            // The DTM name, vendor, version, date, FDT version and ProgId are filled only when the
            // extension is of the 1.2.x kind and carries DtmInfo; otherwise they stay unset.
            var fdt12XSpecificExtension = deviceType.TechnologySpecificExtension as Fdt12xSpecificExtension;
            if (fdt12XSpecificExtension != null && fdt12XSpecificExtension.DtmInfo != null)
            {
                dtmInfo.DtmName = fdt12XSpecificExtension.DtmInfo.Name;
                dtmInfo.DtmVendor = fdt12XSpecificExtension.DtmInfo.Vendor;
                dtmInfo.DtmVersion = fdt12XSpecificExtension.DtmInfo.Version;
                dtmInfo.DtmDate = fdt12XSpecificExtension.DtmInfo.Date;
                dtmInfo.FdtVersion = fdt12XSpecificExtension.DtmInfo.FdtVersion;
                dtmInfo.DtmProgId = fdt12XSpecificExtension.DtmInfo.ProgId;
            }
            storeDeviceTypeInfo.DtmInfo = dtmInfo;
        }

        /// <summary>
        /// Returns an empty string when the entry, its classification list or all of its values are
        /// empty; otherwise the values are composed by the classification provider.
        /// </summary>
        private string GetClassifications(DeviceProperties entry)
        {
            if (entry == null || entry.DeviceClassification == null || entry.DeviceClassification.All(string.IsNullOrEmpty))
            {
                return string.Empty;
            }
            var vendorValue = entry.DeviceClassification.ToArray();
            return _classificationValueProvider.ComposeClassification(vendorValue);
        }

        /// <summary>
        /// Maps the store category onto the local DTM category enum.
        /// </summary>
        private DtmCategory MapCategory(DeviceCategory deviceCategory)
        {
            DtmCategory returnValue;
            switch (deviceCategory)
            {
                case DeviceCategory.HandHeldTerminal:
                    returnValue = DtmCategory.HandheldTerminal;
                    break;
                case DeviceCategory.Device:
                    returnValue = DtmCategory.Device;
                    break;
                case DeviceCategory.Communication:
                    returnValue = DtmCategory.Communication;
                                break;
                // Any category not listed, including future ones, is treated as a plain device.
                default:
                    returnValue = DtmCategory.Device;
                    break;
            }
            return returnValue;
        }

        #endregion
    }
}
