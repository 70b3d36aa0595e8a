namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using ActiproSoftware.Windows.Extensions;

    using Cinch;

    using DevExpress.Xpf.Grid;

    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;

    using MelmeNix.Application.ApplicationDialogs.Model;
    using MelmeNix.Application.lorveZa.Integration.Interface;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.UiAutomation;

    /// <summary>
    /// Non-shared creation gives every options dialog its own copy of the temporary values and the
    /// dirty flag.
    /// </summary>
    [Export("LorveZaOptionDialogViewModel", typeof(IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LorveZaOptionDialogViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        /// <summary>
        /// The settings service URL
        /// </summary>
        private readonly PropertyChangedEventArgs _settingsServiceUrlArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.SettingsServicePath);

        /// <summary>
        /// The settings service user
        /// </summary>
        private readonly PropertyChangedEventArgs _settingsServiceUserArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.SettingsServiceUser);

        /// <summary>
        /// The settings service password
        /// </summary>
        private readonly PropertyChangedEventArgs _settingsServicePasswordArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.SettingsServicePassword);

        /// <summary>
        /// The connection state message
        /// </summary>
        private readonly PropertyChangedEventArgs _stateMessageArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.StateMessage);

        /// <summary>
        /// The can connect property changed handler
        /// </summary>
        private readonly PropertyChangedEventArgs _canConnectArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.CanConnect);

        /// <summary>
        /// The show messagebox to search missing property changed handler
        /// </summary>
        private readonly PropertyChangedEventArgs _showMessageboxToSearchMissingArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.ShowMessageboxToSearchMissing);

        /// <summary>
        /// The lorveZa data availability changed handler
        /// </summary>
        private readonly PropertyChangedEventArgs _lorveZaDataAvailableArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.LorveZaDataAvailable);

        /// <summary>
        /// The _no repository indicator Visibility
        /// </summary>
        private readonly PropertyChangedEventArgs _noRepositoryIndicatorVisibility = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.NoRepositoryIndicatorVisibility);

        /// <summary>
        /// The download cache folder size args
        /// </summary>
        private readonly PropertyChangedEventArgs _downloadCacheFolderSizeArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.DownloadCacheFolderSize);

        /// <summary>
        /// The download cache folder args
        /// </summary>
        private readonly PropertyChangedEventArgs _downloadCacheFolderArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.DownloadCacheFolder);

        /// <summary>
        /// The download cache file size args
        /// </summary>
        private readonly PropertyChangedEventArgs _downloadCacheFileSizeArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.DownloadCacheFileSize);

        /// <summary>
        /// The download cache free space args
        /// </summary>
        private readonly PropertyChangedEventArgs _downloadCacheFreeSpaceArgs = ObservableHelper.CreateArgs<LorveZaOptionDialogViewModel>(args => args.DownloadCacheFreeSpace);

        /// <summary>
        /// The lorveZa settings for saving user input.
        /// </summary>
        private readonly ILorveZaSettings _lorveZaSettings;

        /// <summary>
        /// The lorveZa service for connection testing.
        /// </summary>
        private readonly ILorveZaService _lorveZaService;

        /// <summary>
        /// The localize service for ui content.
        /// </summary>
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// The third party settings.
        /// </summary>
        private readonly IThirdPartySettings _thirdPartySettings;

        /// <summary>
        /// Can the connection tested with the inserted informations.
        /// </summary>
        private bool _canConnect;

        /// <summary>
        /// The temporary service path.
        /// </summary>
        private string _tempServicePath = string.Empty;

        /// <summary>
        /// The temporary service user.
        /// </summary>
        private string _tempServiceUser = string.Empty;

        /// <summary>
        /// The temporary service password.
        /// </summary>
        private string _tempServicePassword = string.Empty;

        /// <summary>
        /// The current settings service URL.
        /// </summary>
        private string _settingsServicePath;

        /// <summary>
        /// The current settings service user.
        /// </summary>
        private string _settingsServiceUser;

        /// <summary>
        /// The current settings service password.
        /// </summary>
        private string _settingsServicePassword;

        /// <summary>
        /// Temp message for connection state updates.
        /// </summary>
        private string _connectionStateMessage;

        /// <summary>
        /// The download cache folder.
        /// </summary>
        private string _downloadCacheFolder;

        /// <summary>
        /// The download cache folder size.
        /// </summary>
        private long _downloadCacheFolderSize;

        /// <summary>
        /// The download cache file folder size.
        /// </summary>
        private long _downloadCacheFileSize;

        /// <summary>
        /// The temporary value of the show messagebox to search missing setting.
        /// </summary>
        private bool? _tempShowMessageboxToSearchMissing;

        /// <summary>
        /// Show messagebox to search for missing device types before transfer.
        /// </summary>
        private bool _showMessageboxToSearchMissing;

        /// <summary>
        /// The download cache free space.
        /// </summary>
        private string _downloadCacheFreeSpace;

        /// <summary>
        /// The cache size dropdown content.
        /// </summary>
        private List<KeyValuePair<string, long>> _cacheSizeItems;

        /// <summary>
        /// Has the thirdparty setting retrived.
        /// </summary>
        private bool _hasThirdpartySettingRetrived;

        /// <summary>
        /// Has the repositories retrived.
        /// </summary>
        private bool _hasRepositoriesRetrived;

        /// <summary>
        /// The temporary repository items.
        /// </summary>
        private List<RepositoryItem> _tempRepositoryItems;

        /// <summary>
        /// Gets the project management settings.
        /// </summary>
        /// <value>The project management settings.</value>
        [Import]
        protected IUserSettings ProjectManagementSettings { get; private set; }

        /// <summary>
        /// Gets the local cache manager.
        /// </summary>
        /// <value>The local cache manager.</value>
        [Import]
        protected ILocalCacheManager LocalCacheManager { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LorveZaOptionDialogViewModel"/> class.
        /// </summary>
        /// <param name="lorveZaSettings">The lorveZa settings.</param>
        /// <param name="lorveZaService">The lorveZa service.</param>
        /// <param name="localizeService">The localize service.</param>
        /// <param name="thirdPartySettings">The thirdparty Setting.</param>
        [ImportingConstructor]
        public LorveZaOptionDialogViewModel(ILorveZaSettings lorveZaSettings, ILorveZaService lorveZaService, ILocalizeService localizeService, IThirdPartySettings thirdPartySettings)
        {
            this._lorveZaSettings = lorveZaSettings;
            this._lorveZaService = lorveZaService;
            this._localizeService = localizeService;
            this._thirdPartySettings = thirdPartySettings;

            this.Title = "OptionDialog_TabHeader_SettingsOption";
            // The application name is resolved from the service locator at construction, so
            // IOEMSettings must already be registered when this tab is composed.
            IOEMSettings settings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            this.TitleText = string.Format(CultureInfo.CurrentCulture, this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_Title"), settings.ApplicationName);
            this.AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.SettingsTab;

            this.SettingsServiceConnectTestCommand = new DelegateCommand(this.TestSettingsServiceConnection);
            this.LoadedCommand = new DelegateCommand(this.Loaded);
            this.UnLoadedCommand = new DelegateCommand(this.UnLoaded);
            this.SettingDownloadCacheFolderCommand = new DelegateCommand(this.SetDownloadCacheFolder);
            this.ClearDownloadCacheFolderCommand = new DelegateCommand(this.ClearDownloadCacheFolder);
            // The cache size list has to exist before the view binds CacheSizeItems, which exposes
            // the field without building it.
            this.InitializeDownloadCacheInfo();

            // Both collections are created before InitializeServiceInfo, because callbacks from
            // the service requests made there read them.
            this.RepositoryItems = new ObservableCollection<RepositoryItem>();
            this._tempRepositoryItems = new List<RepositoryItem>();

            // The setters called from here set IsDirty, so a freshly opened tab already counts as
            // dirty and Save writes even with no edits.
            this.InitializeServiceInfo();
        }

        /// <summary>
        /// Handles the finished lorveZa service connection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConnectionStateEventArgs"/> instance containing the event data.</param>
        private void LorveZaServiceConnectionFinished(object sender, ConnectionStateEventArgs e)
        {
            // CanConnect follows the last test result, so a failed test keeps the test command
            // marked as unusable until the user or another test changes it.
            this.CanConnect = e.ConnectionSuccessed;
            if (e.ConnectionSuccessed)
            {
                this.StateMessage = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_ConnectionState_Available");
                // After a successful test the repositories and third-party settings are fetched
                // again with the new credentials; the true flags ask for the service-side variant,
                // unlike the false flags used at start-up.
                this._lorveZaService.GetRepositoryItems(false, true);
                this._lorveZaService.GetThirdPartySettings(true);
            }
            else
            {
                this.StateMessage = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_ConnectionState_Failed");
            }
        }

        public ICommand LoadedCommand { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "UnLoaded")]
        public ICommand UnLoadedCommand { get; set; }

        public ICommand SettingsServiceConnectTestCommand { get; set; }

        public ICommand SettingDownloadCacheFolderCommand { get; set; }

        public ICommand ClearDownloadCacheFolderCommand { get; set; }

        public TreeListView TreeListAdapter { get; set; }

        #region Public Properties

        /// <summary>
        /// The setter copies the value into the nullable temp field too, so a later
        /// InitializeServiceInfo keeps the user's choice rather than the stored setting.
        /// </summary>
        public bool ShowMessageboxToSearchMissing
        {
            get
            {
                return this._showMessageboxToSearchMissing;
            }

            set
            {
                this._showMessageboxToSearchMissing = value;
                this._tempShowMessageboxToSearchMissing = value;
                this.NotifyPropertyChanged(this._showMessageboxToSearchMissingArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the connection can be tested or not.
        /// </summary>
        /// <value><c>true</c> if inserted informations are valid to connect; otherwise, <c>false</c>.</value>
        public bool CanConnect
        {
            get
            {
                return this._canConnect;
            }

            set
            {
                this._canConnect = value;
                this.NotifyPropertyChanged(this._canConnectArgs);
            }
        }

        /// <summary>
        /// Gets or sets the state message.
        /// </summary>
        /// <value>The state message.</value>
        public string StateMessage
        {
            get
            {
                return this._connectionStateMessage;
            }

            set
            {
                this._connectionStateMessage = value;
                this.NotifyPropertyChanged(this._stateMessageArgs);
            }
        }

        /// <summary>
        /// Gets or sets the service URL.
        /// </summary>
        /// <value>The service URL.</value>
        public string SettingsServicePath
        {
            get
            {
                return this._settingsServicePath;
            }

            set
            {
                this._settingsServicePath = value;
                this._tempServicePath = value;
                this.IsDirty = true;
                this.NotifyPropertyChanged(this._settingsServiceUrlArgs);
            }
        }

        /// <summary>
        /// Gets or sets the service username.
        /// </summary>
        /// <value>The service username.</value>
        public string SettingsServiceUser
        {
            get
            {
                return this._settingsServiceUser;
            }

            set
            {
                this._settingsServiceUser = value;
                this._tempServiceUser = value;
                this.IsDirty = true;
                // An empty user name counts as valid (see IsValidEmailAddress), so clearing the
                // field enables connecting and clears the message.
                this.CanConnect = this.IsValidEmailAddress(value);
                this.StateMessage = this.CanConnect ? string.Empty : this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_UserState_Invalid");
                this.NotifyPropertyChanged(this._settingsServiceUserArgs);
            }
        }

        /// <summary>
        /// Gets or sets the service password.
        /// </summary>
        /// <value>The service password.</value>
        public string SettingsServicePassword
        {
            get
            {
                return this._settingsServicePassword;
            }

            set
            {
                this._settingsServicePassword = value;
                this._tempServicePassword = value;
                this.IsDirty = true;
                this.NotifyPropertyChanged(this._settingsServicePasswordArgs);
            }
        }

        public bool LorveZaDataAvailable
        {
            get
            {
                // Both results must arrive before the repository tree is filled, because selection
                // state depends on the third-party settings.
                return this._hasRepositoriesRetrived && this._hasThirdpartySettingRetrived;
            }
        }

        public Visibility NoRepositoryIndicatorVisibility
        {
            get
            {
                // Reads the temporary list, not RepositoryItems, so the indicator reflects the
                // last retrieval even before the tree is filled.
                return this._tempRepositoryItems.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public ObservableCollection<RepositoryItem> RepositoryItems { get; private set; }

        public bool IsDirty { get; private set; }

        public string TitleText { get; set; }

        public string DownloadCacheFolder
        {
            get
            {
                // to avoid isDirty been set to true
                if (!string.IsNullOrEmpty(this._downloadCacheFolder))
                {
                    return this._downloadCacheFolder;
                }

                // Lazily filled from stored settings through the field, not the setter, so reading
                // it neither marks the tab dirty nor raises change notification.
                return this._downloadCacheFolder = this.ProjectManagementSettings.DownloadCacheFolder;
            }

            set
            {
                if (this._downloadCacheFolder != value)
                {
                    this._downloadCacheFolder = value;
                    this.IsDirty = true;
                    this.NotifyPropertyChanged(this._downloadCacheFolderArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the download cache folder size.
        /// </summary>
        public long DownloadCacheFolderSize
        {
            get
            {
                // Zero means "not loaded yet"; a stored size of 0 is therefore read from settings
                // again on every access.
                if (this._downloadCacheFolderSize != 0)
                {
                    return this._downloadCacheFolderSize;
                }

                return this._downloadCacheFolderSize = this.ProjectManagementSettings.DownloadCacheFolderSize;
            }

            set
            {
                this._downloadCacheFolderSize = value;
                this.IsDirty = true;
                this.NotifyPropertyChanged(this._downloadCacheFolderSizeArgs);
            }
        }

        /// <summary>
        /// Gets or sets the size of the download cache file.
        /// </summary>
        public long DownloadCacheFileSize
        {
            get
            {
                var usedCacheSize = this.LocalCacheManager.GetUsedCacheSize();
                // Used space is capped at the stored limit, so the display never shows more than
                // the cache size, e.g. 1.2 GB used with a 1 GB limit shows 1 GB. The limit is the
                // saved one, not an unsaved selection.
                this._downloadCacheFileSize = usedCacheSize > this.ProjectManagementSettings.DownloadCacheFolderSize
                                                  ? this.ProjectManagementSettings.DownloadCacheFolderSize
                                                  : usedCacheSize;
                return this._downloadCacheFileSize;
            }

            set
            {
                this._downloadCacheFileSize = value;
                this.NotifyPropertyChanged(this._downloadCacheFileSizeArgs);
            }
        }

        /// <summary>
        /// Gets or sets the download cache free space.
        /// </summary>
        public string DownloadCacheFreeSpace
        {
            get
            {
                // Recomputed on every read, so a value set through the setter only triggers a
                // refresh and is never returned itself.
                this._downloadCacheFreeSpace = this.GetDownloadCacheFreeSpace();
                return this._downloadCacheFreeSpace;
            }

            set
            {
                this._downloadCacheFreeSpace = value;
                this.NotifyPropertyChanged(this._downloadCacheFreeSpaceArgs);
            }
        }

        public List<KeyValuePair<string, long>> CacheSizeItems
        {
            get
            {
                return this._cacheSizeItems;
            }
        }
        #endregion

        /// <summary>
        /// Loadeds this instance.
        /// </summary>
        private void Loaded()
        {
            // Handlers are attached on Loaded and removed on UnLoaded so a closed tab stops
            // receiving service events; a second Loaded without UnLoaded would attach them twice.
            this._thirdPartySettings.SettingsUpdated += this.ThirdpartySettingRetrived;
            this._lorveZaService.RepositoryItemRetrived += this.RepositoryItemRetrived;
            this._lorveZaService.ConnectionFinished += this.LorveZaServiceConnectionFinished;
        }

        /// <summary>
        /// "Uns the loaded".
        /// </summary>
        private void UnLoaded()
        {
            this._thirdPartySettings.SettingsUpdated -= this.ThirdpartySettingRetrived;
            this._lorveZaService.RepositoryItemRetrived -= this.RepositoryItemRetrived;
            this._lorveZaService.ConnectionFinished -= this.LorveZaServiceConnectionFinished;
        }

        /// <summary>
        /// Initializes the service information.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "lorveZa")]
        private void InitializeServiceInfo()
        {
            var showMessageboxToSearchMissing = this._thirdPartySettings.ShowMessageboxToSearchMissing;
            // A value chosen earlier in this instance wins over the stored setting.
            this.ShowMessageboxToSearchMissing = this._tempShowMessageboxToSearchMissing.HasValue ? (bool)this._tempShowMessageboxToSearchMissing : showMessageboxToSearchMissing;
            // Non-empty temp values from earlier edits win over the stored lorveZa settings; empty
            // ones fall back to storage.
            this.SettingsServicePath = string.IsNullOrEmpty(this._tempServicePath) ? this._lorveZaSettings.Url : this._tempServicePath;
            this.SettingsServiceUser = string.IsNullOrEmpty(this._tempServiceUser) ? this._lorveZaSettings.User : this._tempServiceUser;
            this.SettingsServicePassword = string.IsNullOrEmpty(this._tempServicePassword) ? this._lorveZaSettings.Password : this._tempServicePassword;

            this._lorveZaService.GetThirdPartySettings(false);
            this._lorveZaService.GetRepositoryItems(false, false);

            // The flags are cleared after the requests are issued; an answer raised synchronously
            // by those calls would have its flag reset here.
            this._hasThirdpartySettingRetrived = false;
            this._hasRepositoriesRetrived = false;
        }

        /// <summary>
        /// Initializes the download cache information.
        /// </summary>
        private void InitializeDownloadCacheInfo()
        {
            // Builds seven sizes doubling from 2^29 bytes: 0.5, 1, 2, 4, 8, 16 and 32 GB, with
            // values 536870912 up to 34359738368 bytes. Labels use the current culture, so 0.5 may
            // show as "0,5".
            const float Unit = 512.0f / 1024;
            var bitOffset = 29;
            this._cacheSizeItems = new List<KeyValuePair<string, long>>();
            for (var i = 0; i < 7; i++)
            {
                this._cacheSizeItems.Add(
                    new KeyValuePair<string, long>(
                        string.Format(CultureInfo.CurrentCulture, "{0} GB", Unit * Math.Pow(2, i)),
                        (long)Math.Pow(2, bitOffset++)));
            }
        }

        /// <summary>
        /// Repositories the item retrived.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="eventArgs">The <see cref="RepositoryItemRetrivedEventArgs"/> instance containing the event data.</param>
        private void RepositoryItemRetrived(object obj, RepositoryItemRetrivedEventArgs eventArgs)
        {
            // Results requested for writable repositories only are ignored here; the tab lists all
            // repositories.
            if (eventArgs.OnlyWritable)
            {
                return;
            }

            // The list is replaced, not merged, so each retrieval shows only the latest repository
            // set.
            this._tempRepositoryItems.Clear();
            this._tempRepositoryItems.AddRange(eventArgs.RepositoryItems);
            this._hasRepositoriesRetrived = true;
            this.NotifyPropertyChanged(this._lorveZaDataAvailableArgs);
            this.NotifyPropertyChanged(this._noRepositoryIndicatorVisibility);

            if (this.LorveZaDataAvailable)
            {
                this.PutRepositoryItemsToTreeListView();
            }
        }

        /// <summary>
        /// Thirdparties the setting retrived.
        /// </summary>
        private void ThirdpartySettingRetrived()
        {
            this._hasThirdpartySettingRetrived = true;
            this.NotifyPropertyChanged(this._lorveZaDataAvailableArgs);

            if (this.LorveZaDataAvailable)
            {
                this.PutRepositoryItemsToTreeListView();
            }
        }

        /// <summary>
        /// Puts the repository items to tree list view.
        /// </summary>
        private void PutRepositoryItemsToTreeListView()
        {
            // Selection state is applied to the items before they are copied to the bound
            // collection.
            this.UpdateRepositorySelectionState(this._tempRepositoryItems, this._thirdPartySettings);
            this.RepositoryItems.Clear();
            this.RepositoryItems.AddRange(this._tempRepositoryItems);
            // TreeListAdapter must be set by the view before data arrives, or this throws
            // NullReferenceException. Expanding then collapsing leaves every node collapsed.
            this.TreeListAdapter.ExpandAllNodes();
            this.TreeListAdapter.CollapseAllNodes();
        }

        /// <summary>
        /// Tests the settings service connection.
        /// </summary>
        private void TestSettingsServiceConnection()
        {
            // Clearing the tree and both flags keeps stale repositories from being shown or saved
            // while the new connection is tested.
            this.RepositoryItems.Clear();
            this._hasRepositoriesRetrived = false;
            this._hasThirdpartySettingRetrived = false;
            this.NotifyPropertyChanged(this._lorveZaDataAvailableArgs);

            this.StateMessage = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_ConnectionState_Connecting");
            // Set true while connecting; the finished handler replaces it with the actual result.
            this.CanConnect = true;
            this._lorveZaService.TestConnection(this.SettingsServicePath, this.SettingsServiceUser, this.SettingsServicePassword);
        }

        /// <summary>
        /// Sets the download cache folder.
        /// </summary>
        private void SetDownloadCacheFolder()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = this.DownloadCacheFolder;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    this.DownloadCacheFolder = folderBrowserDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Clears the download cache folder.
        /// </summary>
        private void ClearDownloadCacheFolder()
        {
            this.LocalCacheManager.Clear();
            this.DownloadCacheFileSize = this.LocalCacheManager.GetUsedCacheSize();
            this.DownloadCacheFreeSpace = this.GetDownloadCacheFreeSpace();
        }

        /// <summary>
        /// Saves the settings service.
        /// </summary>
        private void SaveSettingsService()
        {
            this._lorveZaSettings.Url = this.SettingsServicePath;
            this._lorveZaSettings.User = this.SettingsServiceUser;
            this._lorveZaSettings.Password = this.SettingsServicePassword;
            this._lorveZaSettings.Save();
            this.ProjectManagementSettings.DownloadCacheFolder = this.DownloadCacheFolder;
            this.ProjectManagementSettings.DownloadCacheFolderSize = this.DownloadCacheFolderSize;
            this.ProjectManagementSettings.Save();

            // Repository choices and the messagebox flag are only written once both retrievals
            // completed, so a partial load cannot overwrite stored third-party settings with an
            // empty selection.
            if (!(this._hasThirdpartySettingRetrived && this._hasRepositoriesRetrived))
            {
                return;
            }

            this._thirdPartySettings.SetNonInterestedRepositoryItems(this.RepositoryItems);
            this._thirdPartySettings.ShowMessageboxToSearchMissing = this.ShowMessageboxToSearchMissing;
            this._thirdPartySettings.SaveSettings();
        }

        private void UpdateRepositorySelectionState(IEnumerable<RepositoryItem> repositoryItems, IThirdPartySettings thirdPartySettings)
        {
            foreach (var repositoryItem in repositoryItems)
            {
                // The non-interested list is fetched again for every item at every level.
                if (thirdPartySettings.GetNonInterestedRepositoryItems().Any(x => x.Equals(repositoryItem.Id)))
                {
                    repositoryItem.IsSelected = false;
                }

                // Children are processed before the parent check below, so partial selection
                // propagates bottom-up.
                if (repositoryItem.Children.Count > 0)
                {
                    this.UpdateRepositorySelectionState(repositoryItem.Children, thirdPartySettings);
                }

                // A selected parent with any deselected child becomes indeterminate (null); an
                // already deselected parent stays false.
                if (repositoryItem.Children.Any(x => x.IsSelected == false) && repositoryItem.IsSelected == true)
                {
                    repositoryItem.IsSelected = null;
                }
            }
        }

        /// <summary>
        /// Determines whether [is valid email address] [the specified mail address].
        /// </summary>
        /// <param name="mailAddress">The mail address.</param>
        /// <returns>
        ///   <c>true</c> if [is valid email address] [the specified mail address]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidEmailAddress(string mailAddress)
        {
            // Empty input counts as valid so an unset user does not show an error.
            if (string.IsNullOrEmpty(mailAddress))
            {
                return true;
            }

            var regex = new Regex(@"[\w-]+@([\w-]+\.)+[\w-]+");
            return regex.IsMatch(mailAddress);
        }

        /// <summary>
        /// Gets the download cache free space.
        /// </summary>
        /// <returns>String represents cache free space size.</returns>
        private string GetDownloadCacheFreeSpace()
        {
            var freeSpace = ProjectManagementSettings.DownloadCacheFolderSize - this.LocalCacheManager.GetUsedCacheSize();
            // Bytes to GiB rounded to two places, e.g. 805306368 free bytes gives 0.75.
            var freeSpaceInGb = Math.Round(freeSpace / Math.Pow(2, 30), 2);
            // Usage above the limit gives negative space, shown as 0.
            if (freeSpaceInGb < 0)
            {
                freeSpaceInGb = 0;
            }

            return string.Format(CultureInfo.CurrentCulture, this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "OptionDialog_lorveZa_CacheFree"), freeSpaceInGb);
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public override void Save()
        {
            if (this.IsDirty)
            {
                this.SaveSettingsService();
                // The service is reinitialised only after settings are saved, so it picks up the
                // new credentials.
                this._lorveZaService.Initialize();
                base.Save();
            }
        }
    }
}
