/*
 * Wraps the file dialogs of the dialog extension behind IOpenDialogService: each public method
 * builds a fresh dialog, copies settings from a DialogParameters object, shows it over the main
 * frame window and reads the outcome back. All four follow the same order: copy parameters,
 * replace a nonexistent initial directory with null, add any extra controls, add the optional help
 * button, show, then read fields only when the result is OK. The template-saving methods add image
 * selection controls, built from localized texts and filter indexes from the project template
 * service. GetProjectTemplateSavingData also adds a display-name input. The help button's caption
 * is localized, and clicking it opens the online help topic through the help manager.
 */
namespace MelmeNix.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using Infrastructure;
    using Infrastructure.FileDialogExtension.FileDialogs;
    using Infrastructure.FileDialogExtension.FileDialogControls;
    using CommonServiceLocator;

    [Export(typeof(IOpenDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenDialogService : IOpenDialogService
    {
        #region Constants

        /// <summary>
        /// These are resource keys looked up through the localize service in the Textblock
        /// category, not the text shown to the user.
        /// </summary>
        private const string HelpButtonText = @"GeneralButton_Text_Help";
        private const string ImageFileFilterText = @"Dialog_Text_ImageFileFilter";
        private const string TemplateImageText = @"Dialog_Text_TemplateImage";
        private const string TemplateDisplayNameText = @"Dialog_Text_TemplateDisplayName";
        private const string SelectTemplateImageText = @"Dialog_Text_SelectTemplateImage";

        #endregion

        #region Private fields

        /// <summary>
        /// DesktopFrame service.
        /// </summary>
        private readonly IDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// Localize service.
        /// </summary>
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// Online help manager
        /// </summary>
        private readonly IOnlineHelpManager _onlineHelpManager;

        #endregion

        /// <summary>
        /// The services are stored without null checks, so a missing one only surfaces as an
        /// exception once a dialog is shown or a caption is looked up.
        /// </summary>
        [ImportingConstructor]
        public OpenDialogService(
            IDesktopFrameManager desktopFrameManager,
            ILocalizeService localizeService,
            IOnlineHelpManager onlineHelpManager)
        {
            _desktopFrameManager = desktopFrameManager;
            _localizeService = localizeService;
            _onlineHelpManager = onlineHelpManager;
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        public string GetSaveFileName(DialogParameters dialogParams)
        {
            // The dialog is disposed when the using block ends, so FileName is read inside the
            // block before returning.
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.DefaultFileName = dialogParams.FileName;
                saveDialog.Title = dialogParams.Title;
                // The caller's filter string is parsed into the dialog's filter collection before
                // FilterIndex is set, so the index refers to the list built here.
                saveDialog.Filters.SetFilters(dialogParams.Filter);
                saveDialog.FilterIndex = dialogParams.FilterIndex;
                saveDialog.DefaultExt = dialogParams.DefaultExt;
                saveDialog.RestoreDirectory = dialogParams.RestoreDirectory;
                // A missing initial directory is passed as null so the dialog falls back to its
                // own default location.
                saveDialog.InitialDirectory = Directory.Exists(dialogParams.InitialDirectory) ? dialogParams.InitialDirectory : null;
                if (dialogParams.ShowHelp)
                {
                    AddHelpButton(saveDialog, dialogParams.HelpTopic);
                }

                // Passing the main frame window as owner ties the dialog to it, and the call
                // blocks until the user closes the dialog.
                var dialogResult = saveDialog.ShowDialog(_desktopFrameManager.MainWindow.Window);
                // Any result other than OK, such as a cancel, yields null rather than a partly
                // chosen path.
                return dialogResult == FileDialogResult.OK ? saveDialog.FileName : null;
            }
        }

        /// <summary>
        /// Returns an empty ProjectTemplatePaths on cancel, never null.
        /// </summary>
        [Obsolete("This method will be removed in future version, please use 'GetProjectTemplateSavingData' method instead.")]
        public ProjectTemplatePaths GetProjectTemplateSaveFileName(DialogParameters dialogParams)
        {
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.DefaultFileName = dialogParams.FileName;
                saveDialog.Title = dialogParams.Title;
                saveDialog.Filters.SetFilters(dialogParams.Filter);
                saveDialog.FilterIndex = dialogParams.FilterIndex;
                saveDialog.DefaultExt = dialogParams.DefaultExt;
                saveDialog.RestoreDirectory = dialogParams.RestoreDirectory;
                saveDialog.InitialDirectory = Directory.Exists(dialogParams.InitialDirectory) ? dialogParams.InitialDirectory : null;
                // Adds the template image controls but, unlike GetProjectTemplateSavingData, no
                // display-name input, so only the two paths come back.
                EnableImageSelection(saveDialog);
                if (dialogParams.ShowHelp)
                {
                    AddHelpButton(saveDialog, dialogParams.HelpTopic);
                }

                var dialogResult = saveDialog.ShowDialog(_desktopFrameManager.MainWindow.Window);
                // SelectedImageFilePath is read only after OK; on cancel both paths keep whatever
                // defaults ProjectTemplatePaths gives them.
                var result = new ProjectTemplatePaths();
                if (dialogResult == FileDialogResult.OK)
                {
                    result.ProjectTemplateFilePath = saveDialog.FileName;
                    result.TemplateImageFilePath = saveDialog.SelectedImageFilePath;
                }

                return result;
            }
        }

        /// <summary>
        /// Unlike the save methods, this ignores dialogParams.FileName and
        /// dialogParams.RestoreDirectory; it returns the picked path, or null when the dialog is
        /// not confirmed.
        /// </summary>
        public string GetSelectedFileName(DialogParameters dialogParams)
        {
            using (var fileDialog = new OpenFileDialog())
            {
                // Only existing files may be picked, and the directory is always restored
                // regardless of the caller's setting.
                fileDialog.EnsureFileExists = true;
                fileDialog.Title = dialogParams.Title;

                fileDialog.Filters.SetFilters(dialogParams.Filter);
                fileDialog.FilterIndex = dialogParams.FilterIndex;
                fileDialog.DefaultExt = dialogParams.DefaultExt;
                fileDialog.RestoreDirectory = true;
                fileDialog.InitialDirectory = Directory.Exists(dialogParams.InitialDirectory) ? dialogParams.InitialDirectory : null;
                if (dialogParams.ShowHelp)
                {
                    AddHelpButton(fileDialog, dialogParams.HelpTopic);
                }

                // As in the save methods, the dialog is owned by the main frame window and blocks
                // until closed.
                var dialogResult = fileDialog.ShowDialog(_desktopFrameManager.MainWindow.Window);
                return dialogResult == FileDialogResult.OK ? fileDialog.FileName : null;
            }
        }

        /// <summary>
        /// Returns an empty ProjectTemplateSavingData on cancel, never null.
        /// </summary>
        public ProjectTemplateSavingData GetProjectTemplateSavingData(DialogParameters dialogParams)
        {
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.DefaultFileName = dialogParams.FileName;
                saveDialog.Title = dialogParams.Title;
                saveDialog.Filters.SetFilters(dialogParams.Filter);
                saveDialog.FilterIndex = dialogParams.FilterIndex;
                saveDialog.DefaultExt = dialogParams.DefaultExt;
                saveDialog.RestoreDirectory = dialogParams.RestoreDirectory;
                saveDialog.InitialDirectory = Directory.Exists(dialogParams.InitialDirectory) ? dialogParams.InitialDirectory : null;
                // Both extra control groups are created here, so this method can return the
                // template path, the image path and a display name together.
                EnableImageSelection(saveDialog);
                EnableDisplayNameInput(saveDialog);
                if (dialogParams.ShowHelp)
                {
                    AddHelpButton(saveDialog, dialogParams.HelpTopic);
                }

                var dialogResult = saveDialog.ShowDialog(_desktopFrameManager.MainWindow.Window);
                // On cancel all three fields stay at the defaults of ProjectTemplateSavingData.
                var result = new ProjectTemplateSavingData();
                if (dialogResult == FileDialogResult.OK)
                {
                    result.ProjectTemplateFilePath = saveDialog.FileName;
                    result.TemplateImageFilePath = saveDialog.SelectedImageFilePath;
                    // With no display name entered, the file name without extension is used, so
                    // "C:\T\Pump.tpl" gives "Pump".
                    result.TemplateDisplayName = !string.IsNullOrEmpty(saveDialog.DisplayName)
                        ? saveDialog.DisplayName
                        : Path.GetFileNameWithoutExtension(saveDialog.FileName);
                }

                return result;
            }
        }

        /// <summary>
        /// No help button is added when the topic is blank; the click handler captures the topic as
        /// given.
        /// </summary>
        private void AddHelpButton(FileDialog fileDialog, string helpTopic)
        {
            // check if fileDialog or helpTopic has invalid value
            if (fileDialog == null || string.IsNullOrWhiteSpace(helpTopic))
            {
                // Returning here leaves the dialog without a help button, and the caller still
                // shows it normally.
                return;
            }

            // The caption comes from the Textblock resource category, so it follows the current
            // localization.
            var helpButtonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Textblock, HelpButtonText);
            // The lambda captures helpTopic, so each dialog's button opens the topic that was
            // passed for that dialog.
            EventHandler helpClickHandler = (sender, eventArgs) =>
            {
                _onlineHelpManager.ShowHelpTopic(helpTopic);
            };

            // add help button with click event
            fileDialog.AddHelpButton(helpButtonText, helpClickHandler);            
        }

        /// <summary>
        /// Builds the group that lets the user pick a template image; a null dialog is skipped
        /// silently instead of throwing.
        /// </summary>
        private void EnableImageSelection(SaveFileDialog saveDialog)
        {
            // check if saveDialog has invalid value
            if (saveDialog == null)
            {
                return;
            }

            // Three localized strings are fetched: the group title, the caption of the
            // select-image button and the filter string for image files.
            var templateImageGroupTileText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Textblock, TemplateImageText);
            var templateImageButtonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Textblock, SelectTemplateImageText);
            var imageFilterText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Textblock, ImageFileFilterText);

            // The template service is resolved at call time through the service locator, not
            // imported at construction.
            var templateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();

            // The image controls are tied to the project template filter index only.
            var projectTemplateFilterIndex = new List<int>() { templateService.GetProjectTemplateFilterIndex() };
            // The image filter text is parsed into its own collection, kept separate from the
            // dialog's main Filters.
            var imageFilter = new FileDialogFilterCollection();
            imageFilter.SetFilters(imageFilterText);
            var templateImageFilterIndex = templateService.GetProjectTemplateImageFilterIndex();

            // The captions, the allowed main filter indexes, the image filter and the template
            // image filter index all go to the dialog in one call.
            saveDialog.CreateImageSelectionControls(templateImageGroupTileText, templateImageButtonText, projectTemplateFilterIndex, imageFilter, templateImageFilterIndex);
        }

        /// <summary>
        /// Unlike EnableImageSelection this does not check for null.
        /// </summary>
        private void EnableDisplayNameInput(SaveFileDialog saveDialog)
        {
            var displayNameGroupTitleText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Textblock, TemplateDisplayNameText);

            // The text entered here is read back afterwards through saveDialog.DisplayName in
            // GetProjectTemplateSavingData.
            saveDialog.CreateDisplayNameControls(displayNameGroupTitleText);
        }
    }
}
