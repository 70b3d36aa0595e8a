/*
 * Steps through a list of downloaded DTM setup packages one at a time in a dialog. For each
 * package the user can install its selected executable, open its folder and see its additional
 * files. Initialize takes the list as its single parameter, builds the commands and shows the
 * first entry. GotoNext and GotoPrevious move a shared index and call UpdateDtmsetupInformation,
 * which recomputes the button visibilities, the current entry, the additional-file entries and the
 * title. The catalogue-update option is loaded from user settings and saved back whenever it
 * changes. InstallSetup updates the catalogue only after a successful install of the last entry
 * while that option is on.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using lorveZa.Integration.Interface.Model;
    using Infrastructure;
    using Infrastructure.Dialog;
    using Microsoft.Practices.Prism.Commands;
    using Application.PersistencyControl;

    /// <summary>
    /// Exported under the contract name "InstallSetupDialog" as IDialogViewModel, with NonShared
    /// creation so each request gets a new instance; DialogViewModel links it to the
    /// InstallSetupDialog view.
    /// </summary>
    [Export("InstallSetupDialog", typeof (IDialogViewModel))]
    [DialogViewModel(DialogType = typeof (View.InstallSetupDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InstallSetupDialogViewModel : DialogViewModelBase
    {
        private readonly IDtmInstaller _dtmInstaller;
        private readonly ILocalizeService _localizeService;
        private readonly IDeviceCommands _deviceCommands;
        private Visibility _additionalFilesVisibility;
        /// <summary>
        /// Zero-based position of the shown entry in AllDtmSetupInformations; it starts at 0 and is
        /// changed only by GotoNext and GotoPrevious.
        /// </summary>
        private int _currentDtmSetupInformationIndex;
        private IUserSettings _userSettings;
        /// <summary>
        /// Backing field compared in the setter, so user settings are saved only on a real change.
        /// </summary>
        private bool _updateDeviceCatalogueAfterInstallation;
        [ImportingConstructor]
        public InstallSetupDialogViewModel(
            IDialogService dialogService, 
            IDtmInstaller dtmInstaller, 
            ILocalizeService localizeService,
            IDeviceCommands deviceCommands,
            IUserSettings userSettings)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _dtmInstaller = dtmInstaller;
            _deviceCommands = deviceCommands;
            _userSettings = userSettings;
        }

        /// <summary>
        /// Expects exactly one parameter, an IList of DownloadDtmSetupInformation. With any other
        /// parameter count, a different type or an empty list, it returns before any command or
        /// collection is created.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            DialogPosition = DialogPosition.Center;

            if (parameters.Length != 1)
            {
                return;
            }

            AllDtmSetupInformations =
                parameters[0] as IList<DownloadDtmSetupInformation>;
            if (AllDtmSetupInformations == null ||
                !AllDtmSetupInformations.Any())
            {
                return;
            }

            CloseCommand = new DelegateCommand(base.CloseDialog);
            InstallSetupCommand = new DelegateCommand(InstallSetup);
            OpenSetupFolderCommand = new DelegateCommand(OpenSetupFolder);
            // Must exist before UpdateDtmsetupInformation runs, because that method clears and
            // refills it.
            AdditionalFileDataEntries = new ObservableCollection<AdditionalFileDataEntry>();
            GotoNextCommand = new DelegateCommand(GotoNext);
            CancelCommand = new DelegateCommand(Cancel);
            GotoPreviousCommand = new DelegateCommand(GotoPrevious);
            UpdateDtmsetupInformation(
                _currentDtmSetupInformationIndex);
            // Assigning through the setter writes the stored value back and saves it only when it
            // differs from the field's current value, which starts as false.
            UpdateDeviceCatalogueAfterInstallation = _userSettings.IfUpdateCatalogAfterDtmInstallation;
        }

        /// <summary>
        /// Recomputes everything that depends on the index. For example, with 3 entries, index 0
        /// shows only Next, index 1 shows Previous and Next, and index 2 shows Previous and Close
        /// and hides Next.
        /// </summary>
        private void UpdateDtmsetupInformation(int currentDtmSetupInformationIndex)
        {
            ShowPreviousButton = currentDtmSetupInformationIndex == 0
                ? Visibility.Collapsed
                : Visibility.Visible;

            ShowNextButton = AllDtmSetupInformations.Count ==
                             currentDtmSetupInformationIndex + 1
                ? Visibility.Collapsed
                : Visibility.Visible;
            ShowCloseButton = AllDtmSetupInformations.Count ==
                             currentDtmSetupInformationIndex + 1
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Indexing relies on the index staying within 0 to Count-1; the button visibilities
            // set above are what keep navigation inside that range.
            DtmSetupInformation =
                AllDtmSetupInformations[currentDtmSetupInformationIndex];

            // Cleared and refilled in place, so the same ObservableCollection instance raises
            // change notifications instead of the property being reassigned.
            AdditionalFileDataEntries.Clear();
            foreach (var additionalFile in
                DtmSetupInformation.AdditionalFiles)
            {
                var additionalFileDataEntry =
                    new
                        AdditionalFileDataEntry(additionalFile.File)
                        {
                            HintText =
                                _localizeService.
                                    GetLocalizedStringByKey(ResourceCategory.Text,
                                        "UploadSetupDialog_Text_AddFile")
                        };
                AdditionalFileDataEntries.Add(additionalFileDataEntry);
            }

            // Hidden rather than Collapsed keeps the area's layout space when an entry has no
            // additional files.
            AdditionalFilesVisibility = AdditionalFileDataEntries.Any()
                ? Visibility.Visible
                : Visibility.Hidden;

            UpdateDialogTitle();

            // These auto-properties raise no notifications themselves, so the changes are
            // announced here after all of them are set.
            NotifyPropertyChanged("ShowCloseButton");
            NotifyPropertyChanged("ShowPreviousButton");
            NotifyPropertyChanged("ShowNextButton");
            NotifyPropertyChanged("DtmSetupInformation");
        }

        private void UpdateDialogTitle()
        {
            // With several entries the title carries a position counter. For example, the second
            // of three shows the localized title followed by "(2/3)"; the +1 turns the zero-based
            // index into that count.
            if (AllDtmSetupInformations.Count > 1)
            {
                var title = _localizeService.
                    GetLocalizedStringByKey(ResourceCategory.Text,
                        "InstallSetupDialog_Title_Download");

                Title = string.Format(CultureInfo.InvariantCulture,
                                      "{0} ({1}/{2})",
                                      title, _currentDtmSetupInformationIndex + 1,
                                      AllDtmSetupInformations.Count);
            }
            else
            {
                Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "InstallSetupDialog_Text_Title");
            }
            NotifyPropertyChanged("Title");
        }

        #region properties

        public Visibility AdditionalFilesVisibility
        {
            get { return _additionalFilesVisibility; }
            set
            {
                _additionalFilesVisibility = value;
                NotifyPropertyChanged("AdditionalFilesVisibility");
            }
        }

        /// <summary>
        /// Each change is saved at once through IUserSettings.Save, so the choice is kept for later
        /// dialogs.
        /// </summary>
        public bool UpdateDeviceCatalogueAfterInstallation
        {
            get { return _updateDeviceCatalogueAfterInstallation;}
            set
            {
                if (_updateDeviceCatalogueAfterInstallation != value)
                {
                    _updateDeviceCatalogueAfterInstallation = value;
                    _userSettings.IfUpdateCatalogAfterDtmInstallation =
                        _updateDeviceCatalogueAfterInstallation;
                    _userSettings.Save();
                    NotifyPropertyChanged(new PropertyChangedEventArgs("UpdateDeviceCatalogueAfterInstallation"));
                }
            }
        }

        public DownloadDtmSetupInformation DtmSetupInformation { get; set; }
        public IList<DownloadDtmSetupInformation> AllDtmSetupInformations
        {
            get; private set;
        }

        public Visibility ShowNextButton { get; set; }
        public Visibility ShowPreviousButton { get; set; }
        public Visibility ShowCloseButton { get; set; }

        #endregion

        #region commands

        public ICommand CloseCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public ICommand InstallSetupCommand { get; set; }
        public ICommand OpenSetupFolderCommand { get; set; }
        public ICommand GotoNextCommand { get; set; }
        public ICommand GotoPreviousCommand { get; set; }

        #endregion

        public IList<AdditionalFileDataEntry> AdditionalFileDataEntries
        {
            get; private set;
        }

        private void OpenSetupFolder()
        {
            Process.Start(DtmSetupInformation.MainPackageFolder);
        }

        private void InstallSetup()
        {
            // Without a selected executable nothing is installed and no catalogue update runs.
            if (DtmSetupInformation.SelectedExecutableFile == null)
            {
                return;
            }
            var installSuccessful =
                _dtmInstaller.InstallSetup(DtmSetupInformation.
                    SelectedExecutableFile.FullPath);

            // The catalogue is updated only when the option is on, the installer reports success
            // and the current entry is the last one. For example, with 3 entries only index 2
            // qualifies, so installing earlier entries never triggers it.
            if (UpdateDeviceCatalogueAfterInstallation & installSuccessful &&
                _currentDtmSetupInformationIndex ==
                AllDtmSetupInformations.Count -1)
            {
                _deviceCommands.UpdateCatalogue.Execute(null);
            }
        }

        private void GotoPrevious()
        {
            // There is no bounds check here; the Previous button is collapsed at index 0, which
            // keeps the index from going negative.
            _currentDtmSetupInformationIndex--;
            UpdateDtmsetupInformation(
                _currentDtmSetupInformationIndex);
        }

        private void GotoNext()
        {
            // The Next button is collapsed on the last entry, which keeps the index from passing
            // Count-1.
            _currentDtmSetupInformationIndex++;
            UpdateDtmsetupInformation(
                _currentDtmSetupInformationIndex);
        }

        /// <summary>
        /// Closes the same way as CloseCommand, with no extra cancel handling.
        /// </summary>
        private void Cancel()
        {
            CloseDialog();
        }
    }
}
