/*
 * Backs a dialog that asks the user to confirm a conversion and lets them choose the path where
 * the converted project is saved. MEF creates a fresh instance for each request, and the dialog
 * attribute pairs it with its window. Initialize must then be called with the proposed path as its
 * first parameter. Browse opens a save-file dialog and overwrites the path only when a file is
 * returned. OK sets DialogResult to true before closing, while Cancel closes without touching it,
 * so callers read DialogResult and ConvertedProjectPath afterwards.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;

using Cinch;

using Microsoft.Practices.Prism.Commands;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.FoundationObjects.Service;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("AskConvertWindow", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(View.AskConvertWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AskConvertViewModel : DialogViewModelBase, IAskConvertViewModel
    {
        #region fields

        private readonly IOpenDialogService _openDialogService;
        private readonly IOnlineHelpManager _onlineHelpManager;
        private readonly ILocalizeService _localizeService;
        private readonly IOEMSettings _oemResourceManager;
        private readonly IUserSettings _projectManagementSettings;
        /// <summary>
        /// Built once for the class and reused on every set of ConvertedProjectPath, so no event
        /// arguments are allocated per change; the lambda names the property rather than a string.
        /// </summary>
        private static readonly PropertyChangedEventArgs _convertedPathArgs = ObservableHelper.CreateArgs<AskConvertViewModel>(args => args.ConvertedProjectPath);
        private string _convertedProjectPath;

        #endregion

        #region public fields

        public ICommand BrowseCommand { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public string InfoText { get; set; }

        public string ConvertedProjectPath
        {
            get { return _convertedProjectPath; }
            set
            {
                _convertedProjectPath = value;
                // Raised on every assignment, even when the value is unchanged, so bindings
                // refresh after both Initialize and Browse.
                NotifyPropertyChanged(_convertedPathArgs);
            }
        }
        #endregion

        #region ctor

        [ImportingConstructor]
        public AskConvertViewModel(
            IDialogService dialogService,
            IOpenDialogService openDialogService,
            IOnlineHelpManager onlineHelpManager,
            ILocalizeService localizeService,
            IOEMSettings oemResourceManager,
            IUserSettings projectManagementSettings)
            : base(dialogService)
        {
            _openDialogService = openDialogService;
            _onlineHelpManager = onlineHelpManager;
            _localizeService = localizeService;
            _oemResourceManager = oemResourceManager;
            _projectManagementSettings = projectManagementSettings;

            BrowseCommand = new DelegateCommand(BrowseFile);
            CancelCommand = new DelegateCommand(CloseExecute);
            OkCommand = new DelegateCommand(ConvertFile);

            // The localized info resource is a format string whose first placeholder receives the
            // application name; it is built once here and not rebuilt later.
            InfoText = string.Format(CultureInfo.CurrentCulture, localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "AskConvertWindow_Text_Info"), oemResourceManager.ApplicationName);
        }

        #endregion

        #region methods

        /// <summary>
        /// parameters[0] is expected to be the proposed path; a non-string value becomes null
        /// through the as cast, and an empty array throws before anything is set.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            var convertedPath = parameters[0] as string;
            ConvertedProjectPath = convertedPath;
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "AskConvertWindow_Text_Title");
        }

        private void CloseExecute()
        {
            CloseDialog();
        }

        private void ConvertFile()
        {
            // DialogResult is set before CloseDialog so the caller sees true once the dialog is
            // gone; Cancel skips this and leaves whatever value the base class holds.
            DialogResult = true;
            CloseDialog();
        }

        private void BrowseFile()
        {
            // The filter resource is a format string: placeholder 0 receives the project file
            // extension and placeholder 1 the application name.
            string filter = _localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "SaveAs_Text_Filter");
            string directory = _projectManagementSettings.OpenSaveFileDefaultDirectory;
            DialogParameters options = new DialogParameters
            {
                Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "Dialog_Text_SaveAs"),
                Filter = string.Format(CultureInfo.CurrentCulture, filter, _oemResourceManager.ProjectFileExtension, _oemResourceManager.ApplicationName),
                DefaultExt = _oemResourceManager.ProjectFileExtension,
                InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForSaveFile(directory),
                ShowHelp = _onlineHelpManager.IsHelpAvailable,
                HelpTopic = HelpTopic.FDTContainerOpenSaveDialog.ToString()
            };

            // A null or empty result means no file was chosen, so the previously shown path stays
            // in place.
            string fileName = _openDialogService.GetSaveFileName(options);
            if (!string.IsNullOrEmpty(fileName))
            {
                ConvertedProjectPath = fileName;
            }
        }
        #endregion
    }
}
