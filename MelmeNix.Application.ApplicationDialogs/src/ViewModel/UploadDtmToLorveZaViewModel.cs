/*
 * Drives a paged dialog that collects setup-package details (main folder, executable, additional
 * files, package name, repository) for one or more DTMs and then hands them to an upload action.
 * Initialize reads the parameters into UploaDtmSetupInformations, shows the first page, then
 * creates the commands and loads the repository tree. Each page edits the
 * UploadDtmSetupInformation at _currentUploadItemIndex, and DTMs that the device-type arranger
 * groups together share one such object, so edits on one page appear on the others. The upload
 * command validates the current page and either moves to the next page or, on the last one, groups
 * the DTMs by equal setup information and runs the upload action.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ActiproSoftware.Windows.Extensions;
    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;
    using MelmeNix.Application.ApplicationDialogs.View;
    using MelmeNix.Application.lorveZa.Integration.Interface;
    using MelmeNix.Application.lorveZa.Integration.Interface.Model;
    using MelmeNix.Application.FoundationObjects;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;
    using MelmeNix.Application.Infrastructure.FileDialogExtension;
    using FileDialogs = MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.Infrastructure.ViewModel;
    using Application = System.Windows.Application;

    /// <summary>
    /// NonShared creation gives each import its own instance, so page index, selections and
    /// collected setups are never shared between dialog openings.
    /// </summary>
    [DialogViewModel(DialogType = typeof(UploadDtmToLorveZaDialog))]
    [Export("UploadDtmToLorveZaDialog", typeof(IDialogViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UploadDtmToLorveZaViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Matched case-insensitively against the end of a path, so both "x.exe" and "X.EXE"
        /// qualify.
        /// </summary>
        private const string ExeFileExtendsion = ".EXE";
        private const string MsiFileExtendsion = ".MSI";
        /// <summary>
        /// Compared against the whole upper-cased path, so a folder name containing it also makes
        /// an .EXE count as a setup file.
        /// </summary>
        private const string SetupFileKeyword = "SETUP";
        private readonly ILorveZaService _lorveZaService;
        private readonly IFileSystem _fileSystem;
        private readonly ILocalizeService _localizeService;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Localized label used as the FullPath of the placeholder "browse" entry in
        /// ExecutableFiles; SelectSetupFile recognises that entry by comparing against this text.
        /// </summary>
        private string _browseSetupFileText;
        /// <summary>
        /// Zero-based position of the current page in the enumeration order of
        /// UploaDtmSetupInformations; every page-related lookup uses ElementAt with this index.
        /// </summary>
        private int _currentUploadItemIndex;
        private UploadDtmSetupInformation _dtmSetupInformation;
        private Visibility _previousCommandVisibility;
        /// <summary>
        /// Selection to restore when the user cancels the browse dialog, and refreshed after every
        /// accepted selection.
        /// </summary>
        private ExecutableFile _previousSelectedExecutableFile;
        private string _uploadButtonText;
        /// <summary>
        /// Set by AnalyzeParametersToInitialize; chooses between the "n/total" title and the
        /// single-device title.
        /// </summary>
        private bool _uploadMultipleDeviceTypes;

        [ImportingConstructor]
        public UploadDtmToLorveZaViewModel(IDialogService dialogService, ILocalizeService localizeService, IMessageBoxService messageBoxService, IFileSystem fileSystem, ILorveZaService lorveZaService)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _messageBoxService = messageBoxService;
            _fileSystem = fileSystem;
            _lorveZaService = lorveZaService;

            // Both collections start empty; Initialize fills the dictionary, and
            // InitializeRepositoryItems replaces the repository list.
            RepositoryItems = new List<RepositoryItem>();
            UploaDtmSetupInformations = new Dictionary<IDtmInfo, UploadDtmSetupInformation>();
        }

        public ICommand AddAdditionalFileCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public string DtmBrief
        {
            get
            {
                // Joins device name, vendor and version of the DTM key at the current page with "
                // | ".
                return string.Format(CultureInfo.CurrentCulture, "{0} | {1} | {2}", UploaDtmSetupInformations.ElementAt(_currentUploadItemIndex).Key.DeviceName, UploaDtmSetupInformations.ElementAt(_currentUploadItemIndex).Key.DeviceVendor, UploaDtmSetupInformations.ElementAt(_currentUploadItemIndex).Key.DeviceVersion);
            }
        }

        public UploadDtmSetupInformation DtmSetupInformation
        {
            get
            {
                return _dtmSetupInformation;
            }

            set
            {
                _dtmSetupInformation = value;
                NotifyPropertyChanged("DtmSetupInformation");
            }
        }

        public ICommand PreviousCommand { get; set; }

        public Visibility PreviousCommandVisibility
        {
            get
            {
                return _previousCommandVisibility;
            }

            set
            {
                _previousCommandVisibility = value;
                NotifyPropertyChanged("PreviousCommandVisibility");
            }
        }

        public InlineProgressBarViewModel ProgressBarViewModel { get; set; }

        public ICommand RemoveAdditionalFileCommand { get; set; }

        public List<RepositoryItem> RepositoryItems { get; private set; }

        public ICommand SelectSetupFileCommand { get; set; }

        public ICommand SelectSetupFolderCommand { get; set; }

        public ICommand SelectedRepositoryChangedCommand { get; set; }

        /// <summary>
        /// Keys are the DTMs, one page each; several keys may reference the same value object after
        /// ShareDuplicatedDtmSetupInformation.
        /// </summary>
        public Dictionary<IDtmInfo, UploadDtmSetupInformation> UploaDtmSetupInformations { get; private set; }

        public string UploadButtonText
        {
            get
            {
                return _uploadButtonText;
            }

            set
            {
                _uploadButtonText = value;
                NotifyPropertyChanged("UploadButtonText");
            }
        }

        public ICommand UploadDeviceSetupsCommand { get; set; }

        public override void Initialize(params object[] parameters)
        {
            // If the parameters cannot be read, Initialize returns before any page is shown or any
            // command is created, so all command properties stay null.
            if (!AnalyzeParametersToInitialize(parameters))
            {
                return;
            }

            // Runs before InitializeRepositoryItems, so on the first page RepositoryItems is still
            // the empty list from the constructor and no tree item gets marked as selected.
            InitializePageWithIndex(_currentUploadItemIndex);

            DialogPosition = DialogPosition.Center;
            UploadDeviceSetupsCommand = new DelegateCommand(UploadSetups);
            SelectSetupFileCommand = new DelegateCommand(SelectSetupFile);
            SelectSetupFolderCommand = new DelegateCommand(SelectSetupFolder);
            AddAdditionalFileCommand = new DelegateCommand<ScrollViewer>(AddAdditionalFile);
            RemoveAdditionalFileCommand = new DelegateCommand<AdditionalFileDataEntry>(RemoveAdditionalFile);
            SelectedRepositoryChangedCommand = new DelegateCommand<RepositoryItem>(SelectedRepositoryChanged);
            CancelCommand = new DelegateCommand(CloseUploadDialog);
            PreviousCommand = new DelegateCommand(GotoPreviousDeviceType);
            _browseSetupFileText = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "UploadSetupDialog_Text_Browse");

            InitializeRepositoryItems();
        }

        public void SetSelectedItem(IList<RepositoryItem> repositoryItems, Guid targetId)
        {
            // Recurses into the children first and then sets each item's own flag, so across the
            // whole tree only items whose Id equals targetId end up selected and all others are
            // cleared.
            foreach (var repositoryItem in repositoryItems)
            {
                if (repositoryItem.Children != null && repositoryItem.Children.Any())
                {
                    SetSelectedItem(repositoryItem.Children, targetId);
                }

                repositoryItem.IsSelected = (repositoryItem.Id == targetId);
            }
        }

        private void AddAdditionalFile(ScrollViewer scrollViewer)
        {
            using (var fileDialog = new FileDialogs.OpenFileDialog())
            {
                if (fileDialog.ShowDialog() == FileDialogs.FileDialogResult.Ok)
                {
                    // Duplicates are detected by full path; a second add of the same file shows a
                    // message and returns before the scroll.
                    if (DtmSetupInformation.AdditionalFiles.Any(file => file.FullName == fileDialog.FileName))
                    {
                        var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "UploadDtmsDialog_Text_AdditionalFileAlreadyExists");
                        _messageBoxService.Show(message);
                        return;
                    }

                    // Inserting at Count appends the entry to the end of the list.
                    DtmSetupInformation.AdditionalFiles.Insert(DtmSetupInformation.AdditionalFiles.Count,
                        new AdditionalFileDataEntry((FileInfoBase)_fileSystem.FileInfo.FromFileName(fileDialog.FileName)));
                }
            }

            // Reached after a cancelled dialog too, so the list scrolls to its end whether or not
            // a file was added.
            scrollViewer.ScrollToEnd();
        }

        /// <summary>
        /// ExecutableFiles is built with the newest-enumerated file at index 0, so First picks the
        /// last-enumerated matching file in the folder.
        /// </summary>
        private void AnalyzeExecutableSetupFile()
        {
            // Selection priority is an .EXE whose path contains SETUP, then any .EXE, then any
            // .MSI. If none of these exist, SelectedExecutableFile is cleared.
            if (DtmSetupInformation.ExecutableFiles.Any(x => x.FullPath.EndsWith(ExeFileExtendsion, StringComparison.OrdinalIgnoreCase)))
            {
                /*If exe file is SETUP.exe, it's better to be default selected item*/
                if (DtmSetupInformation.ExecutableFiles.Any(x => x.FullPath.EndsWith(ExeFileExtendsion, StringComparison.OrdinalIgnoreCase) && x.FullPath.ToUpperInvariant().Contains(SetupFileKeyword)))
                {
                    DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.First(x => x.FullPath.EndsWith(ExeFileExtendsion, StringComparison.OrdinalIgnoreCase) && x.FullPath.ToUpperInvariant().Contains(SetupFileKeyword));
                }
                else
                {
                    DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.First(x => x.FullPath.EndsWith(ExeFileExtendsion, StringComparison.OrdinalIgnoreCase));
                }
            }
            else if (DtmSetupInformation.ExecutableFiles.Any(x => x.FullPath.EndsWith(MsiFileExtendsion, StringComparison.OrdinalIgnoreCase)))
            {
                DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.First(x => x.FullPath.EndsWith(MsiFileExtendsion, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                DtmSetupInformation.SelectedExecutableFile = null;
            }
        }

        private bool AnalyzeParametersToInitialize(object[] parameters)
        {
            // An empty parameter array leaves the dialog uninitialized.
            if (!parameters.Any())
            {
                return false;
            }

            // N: if dtm info is passed, it means its only needed to upload the only one dtm info from one row
            if (parameters.Length == 1 && parameters[0] is IDtmInfo)
            {
                _uploadMultipleDeviceTypes = false;
                var dtmInfo = parameters[0] as IDtmInfo;

                // N: Dtm information must be readable, otherwise its no point to upload this device type
                UploaDtmSetupInformations.Add(dtmInfo, new UploadDtmSetupInformation(dtmInfo));
                if (UploaDtmSetupInformations.First().Key != null)
                {
                    return true;
                }

                return false;
            }
            // A list of entries enables paging over every given DTM; each entry brings its own
            // setup information, and a repeated DtmInfo makes Add throw.
            if (parameters.Length == 1 && parameters[0] is IEnumerable<UploadDtmEntry>)
            {
                // N: If DTM information list is passed, it means the setup can be uploaded to all given device types
                _uploadMultipleDeviceTypes = true;
                foreach (var uploadDtmEntry in parameters[0] as IEnumerable<UploadDtmEntry>)
                {
                    UploaDtmSetupInformations.Add(uploadDtmEntry.DtmInfo, uploadDtmEntry.UploadSetupInformation);
                }

                // Must run after all entries are added, because it looks up the setup information
                // of each DTM by key.
                ShareDuplicatedDtmSetupInformation();
                return true;
            }

            return false;
        }

        private void CloseUploadDialog()
        {
            CloseDialog();
        }

        /// <summary>
        /// Groups the DTMs by setup information that compares equal; for entries A, B, C where A's
        /// and B's setups compare equal, the result is {setupA: [A, B], setupC: [C]}, using the
        /// first setup met as the key.
        /// </summary>
        private Dictionary<UploadDtmSetupInformation, IList<IDtmInfo>> GetSetupPackageInfo()
        {
            var dtmSetupInfosDictionary = new Dictionary<UploadDtmSetupInformation, IList<IDtmInfo>>();
            foreach (var dtmSetupInfo in UploaDtmSetupInformations)
            {
                var duplicatedDtmInfo = dtmSetupInfosDictionary.FirstOrDefault(info => info.Key.CompareTo(dtmSetupInfo.Value) == 0).Value;
                // A non-null list means an equal setup is already a key, so this DTM joins its
                // list instead of becoming a new package.
                if (duplicatedDtmInfo != null)
                {
                    duplicatedDtmInfo.Add(dtmSetupInfo.Key);
                }
                else
                {
                    dtmSetupInfosDictionary.Add(dtmSetupInfo.Value, new List<IDtmInfo> { dtmSetupInfo.Key });
                }
            }

            return dtmSetupInfosDictionary;
        }

        private void GotoPreviousDeviceType()
        {
            // The Previous button is collapsed on the first page, so from the UI this is reached
            // only with an index above zero.
            _currentUploadItemIndex--;
            InitializePageWithIndex(_currentUploadItemIndex);
        }

        private void InitializePageWithIndex(int uploadItemIndex)
        {
            // Values.ElementAt uses the same enumeration order as the Keys used for the title and
            // DtmBrief, keeping page content and header aligned.
            DtmSetupInformation = UploaDtmSetupInformations.Values.ElementAt(uploadItemIndex);

            UpdateDialogTitle(uploadItemIndex);
            UpdateUploadButtonText();
            UpdatePreviousButtonVisibility();

            NotifyPropertyChanged("DtmBrief");
            NotifyPropertyChanged("DtmSetupInformation");

            // Re-marks the stored repository in the tree so the view shows the selection that
            // belongs to this page.
            if (DtmSetupInformation.SelectedRepository != null)
            {
                SetSelectedItem(RepositoryItems, DtmSetupInformation.SelectedRepository.Id);
            }
        }

        private void InitializeRepositoryItems()
        {
            RepositoryItems.Clear();
            // The cached list replaces the reference, so SetSelectedItem afterwards works on the
            // cached items.
            RepositoryItems = _lorveZaService.GetRepositoryItemsFromCache();
        }

        private void PrefillDtmSetupInformationForDifferentDtmButSameSetup(string mainPackageFolder)
        {
            // An empty path means the folder dialog was cancelled, and the page is left unchanged.
            if (String.IsNullOrEmpty(mainPackageFolder))
            {
                return;
            }

            // c: InItialize with stored package folder and executable

            var mightSameSetup = UploaDtmSetupInformations.FirstOrDefault(x => string.Equals(x.Value.MainPackageFolder, mainPackageFolder) && !String.IsNullOrEmpty(x.Value.PackageName));
            // A default KeyValuePair means no other entry with this folder and a package name
            // exists, so only the folder and executable list are set.
            if (mightSameSetup.Equals(new KeyValuePair<IDtmInfo, UploadDtmSetupInformation>()))
            {
                DtmSetupInformation.MainPackageFolder = mainPackageFolder;
                UpdateExecutableFilesList();
                return;
            }

            // c: check that is really the same setup
            if (DtmSetupInformation.CompareTo(new UploadDtmSetupInformation(mightSameSetup.Key)) == 0)
            {
                DtmSetupInformation.MainPackageFolder = mainPackageFolder;
                UpdateExecutableFilesList();
                // Copies the candidate's package details onto the current page, after the
                // executable list was rebuilt from the folder.
                DtmSetupInformation.AdditionalFiles.AddRange(mightSameSetup.Value.AdditionalFiles);
                DtmSetupInformation.PackageHints = mightSameSetup.Value.PackageHints;
                DtmSetupInformation.PackageName = mightSameSetup.Value.PackageName;
                DtmSetupInformation.SelectedRepository = mightSameSetup.Value.SelectedRepository;
                // Matches the candidate's executable by path in the freshly built list; First
                // throws if that path is no longer among the files found.
                DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.First(x => x.FullPath.Equals(mightSameSetup.Value.SelectedExecutableFile.FullPath));
                // Refreshes the page so the copied repository is marked in the tree; the
                // repository name is set afterwards.
                InitializePageWithIndex(_currentUploadItemIndex);
                DtmSetupInformation.SelectRepositoryName = mightSameSetup.Value.SelectedRepository.Name;
            }
            else
            {
                DtmSetupInformation.MainPackageFolder = mainPackageFolder;
                UpdateExecutableFilesList();
            }
        }

        private void RemoveAdditionalFile(AdditionalFileDataEntry additionalFileDataEntry)
        {
            DtmSetupInformation.AdditionalFiles.Remove(additionalFileDataEntry);
        }

        private void SelectSetupFile()
        {
            if (DtmSetupInformation.SelectedExecutableFile == null)
            {
                return;
            }

            // Only the placeholder entry opens a file dialog; any real file choice just becomes
            // the remembered selection.
            if (DtmSetupInformation.SelectedExecutableFile.FullPath.Equals(_browseSetupFileText))
            {
                using (var fileDialog = new FileDialogs.OpenFileDialog())
                {
                    fileDialog.InitialDirectory = DtmSetupInformation.MainPackageFolder;
                    if (fileDialog.ShowDialog() != FileDialogs.FileDialogResult.Ok)
                    {
                        // A cancelled dialog restores the selection from before the placeholder
                        // was picked.
                        DtmSetupInformation.SelectedExecutableFile = _previousSelectedExecutableFile;
                        return;
                    }

                    // The chosen file's directory must equal MainPackageFolder as an exact string.
                    if (_fileSystem.FileInfo.FromFileName(fileDialog.FileName).DirectoryName.Equals(DtmSetupInformation.MainPackageFolder))
                    {
                        // A file already in the list is not inserted again, and the selection is
                        // not changed here.
                        if (DtmSetupInformation.ExecutableFiles.All(file => file.FullPath != fileDialog.FileName))
                        {
                            var executableFile = new ExecutableFile(fileDialog.FileName);
                            DtmSetupInformation.ExecutableFiles.Insert(0, executableFile);
                            DtmSetupInformation.SelectedExecutableFile = executableFile;
                        }
                    }
                    else
                    {
                        // C: Only files within the selected directory should be selectable
                        DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.First();
                        _messageBoxService.Show(_localizeService.GetLocalizedStringByKey(ResourceCategory.String, "UploadSetupDialog_Text_SelectFileInFolder"));
                    }

                    _previousSelectedExecutableFile = DtmSetupInformation.SelectedExecutableFile;
                }
            }
            else
            {
                _previousSelectedExecutableFile = DtmSetupInformation.SelectedExecutableFile;
            }
        }

        private void SelectSetupFolder()
        {
            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // Opens the folder dialog at the current main folder only when that folder exists.
                if (_fileSystem.Directory.Exists(DtmSetupInformation.MainPackageFolder))
                {
                    folderBrowserDialog.SelectedPath = DtmSetupInformation.MainPackageFolder;
                }

                // Stays empty on cancel, which makes the prefill step return without changes.
                var selectPath = String.Empty;

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectPath = folderBrowserDialog.SelectedPath;
                }

                PrefillDtmSetupInformationForDifferentDtmButSameSetup(selectPath);
            }
        }

        private void SelectedRepositoryChanged(RepositoryItem parameter)
        {
            // Null or non-selectable tree nodes are ignored, so the stored repository never points
            // to such a node.
            if (parameter != null && parameter.Selectable)
            {
                DtmSetupInformation.SelectedRepository = parameter;
                DtmSetupInformation.SelectRepositoryName = parameter.Name;
                NotifyPropertyChanged("DtmSetupInformation");
            }
        }

        private void ShareDuplicatedDtmSetupInformation()
        {
            var typeMappingService = ServiceLocator.Current.GetInstance<IDtmDeviceTypeArranger>();
            // For each group returned by the arranger, all DTMs receive the setup object of the
            // group's first DTM; for a group [A, B, C], B and C then point to A's object.
            foreach (var dtmCacheString2Infos in typeMappingService.GetDtmToDeviceTypeMapping(UploaDtmSetupInformations.Keys))
            {
                var dtmSetupInformation = UploaDtmSetupInformations[dtmCacheString2Infos.Value.First()];

                foreach (var dtmInfo in dtmCacheString2Infos.Value)
                {
                    // Replacing a value of an existing key keeps the page count; only the object
                    // behind the pages changes.
                    UploaDtmSetupInformations[dtmInfo] = dtmSetupInformation;
                }
            }
        }

        private void ShowValidMessage(string resourceKey)
        {
            var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, resourceKey);
            _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void UpdateDialogTitle(int uploadItemIndex)
        {
            if (_uploadMultipleDeviceTypes)
            {
                var uploadText = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "UploadDeviceSetupDialog_Text_Upload");
                // Shows the page as one-based, e.g. index 1 of 5 entries gives "(2/5)".
                Title = string.Format(CultureInfo.InvariantCulture, "{0} ({1}/{2})", uploadText, uploadItemIndex + 1, UploaDtmSetupInformations.Count);
            }
            else
            {
                var title = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "UploadDeviceSetupDialog_Text_Title");
                // The single-DTM title appends the device name of the page's DTM.
                Title = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", title, UploaDtmSetupInformations.ElementAt(uploadItemIndex).Key.DeviceName);
            }

            NotifyPropertyChanged("Title");
        }

        private void UpdateExecutableFiles(string executableSetupFile = "")
        {
            // Clearing first means a missing or empty folder leaves an empty list, which makes
            // AnalyzeExecutableSetupFile clear the selection.
            DtmSetupInformation.ExecutableFiles.Clear();
            if (String.IsNullOrEmpty(DtmSetupInformation.MainPackageFolder) || !Directory.Exists(DtmSetupInformation.MainPackageFolder))
            {
                return;
            }

            // The placeholder goes in first; each found file is inserted at index 0, so for
            // enumeration a.exe then b.msi the list becomes [b.msi, a.exe, browse] and the
            // placeholder stays last.
            DtmSetupInformation.ExecutableFiles.Add(new ExecutableFile(_browseSetupFileText));

            foreach (var fileName in _fileSystem.Directory.EnumerateFiles(DtmSetupInformation.MainPackageFolder))
            {
                if (fileName.EndsWith(ExeFileExtendsion, StringComparison.OrdinalIgnoreCase) || fileName.EndsWith(MsiFileExtendsion, StringComparison.OrdinalIgnoreCase))
                {
                    DtmSetupInformation.ExecutableFiles.Insert(0, new ExecutableFile(fileName));
                }
            }

            // Callers here pass no file, so selection is left to AnalyzeExecutableSetupFile.
            if (string.IsNullOrEmpty(executableSetupFile))
            {
                return;
            }

            DtmSetupInformation.SelectedExecutableFile = DtmSetupInformation.ExecutableFiles.FirstOrDefault(file => file.FullPath == executableSetupFile);
        }

        private void UpdateExecutableFilesList()
        {
            // Rebuilding the list must precede the default pick, and the pick must precede
            // recording it as the cancel-restore selection.
            UpdateExecutableFiles();
            AnalyzeExecutableSetupFile();

            _previousSelectedExecutableFile = DtmSetupInformation.SelectedExecutableFile;
        }

        private void UpdatePreviousButtonVisibility()
        {
            // Hidden on the first page, since there is no earlier DTM to go back to.
            PreviousCommandVisibility = _currentUploadItemIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        private void UpdateUploadButtonText()
        {
            // The last page shows "Upload" and all others "Next"; a single DTM has one page, so it
            // shows "Upload" straight away.
            var key = _currentUploadItemIndex == UploaDtmSetupInformations.Count - 1 ? "UploadDeviceSetupDialog_Text_Upload" : "UploadDeviceSetupDialog_Text_Next";
            UploadButtonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, key);
        }

        /// <summary>
        ///     upload a given setup file for a list of device type
        /// </summary>
        private void UploadSetups()
        {
            // Only the current page is checked; earlier pages were checked when the user moved
            // past them.
            if (!ValidateUploadDialog())
            {
                return;
            }

            if (UploaDtmSetupInformations.Count - 1 == _currentUploadItemIndex)
            {
                // On the last page the grouped setups are passed with CloseDialog as the callback,
                // so the dialog is closed through the action rather than here.
                var uploadAction = ServiceLocator.Current.GetInstance<IUploadAllDtmSetupAction>();
                var setupPackageInfo = GetSetupPackageInfo();
                uploadAction.Run(setupPackageInfo, CloseDialog);
            }
            else
            {
                // Otherwise the next DTM's page is loaded and its header, buttons and tree
                // selection refreshed.
                _currentUploadItemIndex++;
                InitializePageWithIndex(_currentUploadItemIndex);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, showing its warning: executable and
        /// folder, then package name, then repository.
        /// </summary>
        private bool ValidateUploadDialog()
        {
            var fsSystem = ServiceLocator.Current.GetInstance<IFileSystem>();
            // The placeholder entry's path is its label, not a file, so choosing it fails the
            // existence check; this check uses an IFileSystem from the service locator, the folder
            // check uses the injected one.
            if (DtmSetupInformation.SelectedExecutableFile == null || !fsSystem.File.Exists(DtmSetupInformation.SelectedExecutableFile.FullPath) || !_fileSystem.Directory.Exists(DtmSetupInformation.MainPackageFolder))
            {
                ShowValidMessage("UploadDtmsDialog_Text__RequiredFilesMissing");
                return false;
            }

            if (string.IsNullOrEmpty(DtmSetupInformation.PackageName))
            {
                ShowValidMessage("UploadDtmsDialog_Text__PackageNameMissing");
                return false;
            }

            if (DtmSetupInformation.SelectedRepository == null)
            {
                ShowValidMessage("UploadDtmsDialog_Text__RequiredRepositoryMissing");
                return false;
            }

            return true;
        }
    }
}
