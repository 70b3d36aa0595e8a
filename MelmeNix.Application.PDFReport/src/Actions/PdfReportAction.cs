/*
 * Runs PDF report export as a cancelable progress action. PrepareExecute checks the user's
 * PdfReport permission and that a report generator exists. Execute then asks for a target path
 * through a save dialog and hands the export to the injected IReportGenerator. The FinalizeExecute
 * override does nothing, so completion goes through ActionRealFinished instead. ActionRealFinished
 * is reached from the generator's PdfReportFinished event, from Cancel, from a failed preparation,
 * or from a cancel or broken-environment exception during Export. Generator progress is forwarded
 * to the action's own progress reporting from the moment a path is chosen until completion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using CommonServiceLocator;
using MelmeNix.Application.Exceptions;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.PDFReport.Actions
{
    /// <summary>
    /// Shared creation policy gives one instance per composition container, so the constructor's
    /// PdfReportFinished subscription is made once and the same instance serves every run.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PdfReportAction : ProgressAction
    {
        #region Class Members

        /// <summary>
        /// This is a resource key, not a file name; DoPrepare looks it up through LocalizeService
        /// to get the fallback name used when the project has no saved file.
        /// </summary>
        private const string UnnamedProjectFileName = "PdfReport_Text_UnnamedProjectFileName";
        /// <summary>
        /// GetFileName uses this name when removing the listed characters leaves nothing.
        /// </summary>
        private const string PdfReportDefaultFileName = "Pdf Report";
        /// <summary>
        /// Upper bound on the suggested name length; GetFileName shortens longer names to exactly
        /// this many characters, ending with a tilde.
        /// </summary>
        private const int MaximumFileNameLength = 256;

        private readonly IReportGenerator _reportGenerator;
        /// <summary>
        /// These strings are stripped from the suggested file name by GetFileName; the dot is
        /// included, so a name such as "v1.2" becomes "v12".
        /// </summary>
        private readonly List<string> _particularChars = new List<string>
                                                        {
                                                            "/",
                                                            ":",
                                                            "&",
                                                            "%",
                                                            "?",
                                                            ">",
                                                            "<",
                                                            "|",
                                                            "\0",
                                                            "\\",
                                                            "."
                                                        };
        /// <summary>
        /// Initialized with an empty handler so ActionRealFinished can raise it without a null
        /// check.
        /// </summary>
        private event EventHandler IsMultipleThreadWorkFinished = (e, x) => { };
        #endregion

        #region Constructors

        [ImportingConstructor]
        public PdfReportAction(IReportGenerator reportGenerator)
        : base(TokenBundle.ResourceManager.GetString("Progress_Text_GeneratePdfReportTitle"), TokenBundle.ResourceManager.GetString("Progress_Text_GeneratingPdfReportLabel"))
        {
            _reportGenerator = reportGenerator;
            // Subscribing here routes every generator completion to ActionRealFinished through
            // ReportGeneratorFinished.
            _reportGenerator.PdfReportFinished += ReportGeneratorFinished;
            Operation = UserAccountOperationEnum.PdfReport;
        }
        #endregion
        #region Properties

        public override bool IsCancelable => true;

        [Import]
        protected ILocalizeService LocalizeService { get; private set; }

        /// <summary>
        /// Save the pdf report to specific location.
        /// </summary>
        protected string SaveLocation { get; set; }

        [Import]
        protected IProjectPersistence ProjectPersistence { get; private set; }

        [Import]
        protected IUserSettings ProjectManagementSettings { get; private set; }
        #endregion

        #region Methods
        public override bool IsMultipleThreadInsideAction => true;

        public override bool Cancel()
        {
            // Any exception from the generator's Cancel or from the finalization is reported as a
            // failed cancel by returning false.
            try
            {
                _reportGenerator.Cancel();
                ActionRealFinished();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override bool IsExecutable
        {
            // On top of the base conditions, the action is executable only while a frame project
            // is loaded.
            get { return base.IsExecutable && ProjectService.FrameProject != null; }
        }

        public override void Execute(EventArgs executeArgs)
        {
            var pdfReportArgs = executeArgs as PdfReportArgs;
            // Arguments of another type end the call without finalizing the action.
            if (pdfReportArgs == null)
            {
                return;
            }
            var exportProject = pdfReportArgs.ExportProject;
            // When preparation fails or no path is chosen, finishing here still runs the base
            // finalization, because the FinalizeExecute override does nothing.
            if (ProjectService == null || !DoPrepare(exportProject))
            {
                ReportGeneratorFinished(this, EventArgs.Empty);
                return;
            }
            try
            {
                // Operation.ToString() passes the enum member name, "PdfReport". Only cancel and
                // broken-environment exceptions are caught and finish the action here; other
                // exceptions propagate to the caller.
                _reportGenerator.Export(Operation.ToString(), SaveLocation, exportProject);
            }
            catch (EnvironmentBrokenException)
            {
                ActionRealFinished();
            }
            catch (CancelException)
            {
                ActionRealFinished();
            }
        }

        protected override bool PrepareExecute()
        {
            try
            {
                // A denied permission shows an error message box before returning false, so the
                // user sees why nothing happens.
                if (!UserIsAllowedToExportHtml())
                {
                    return false;
                }

                return ServiceIsAvailable();
            }
            catch (Exception)
            {
                // Generally this funtion only validates some settings or actions. Don't treat it as critical exception.
                return false;
            }
        }

        /// <summary>
        /// Do the real preparation to export pdf.
        /// </summary>
        /// <param name="exportProject">
        /// The export Project.
        /// </param>
        /// <returns>
        /// If successfully prepared, return true, or false.
        /// </returns>
        private bool DoPrepare(bool exportProject)
        {
            string projectName;
            // The default base name is the localized unnamed text; a saved, non-new project stored
            // as a local file overrides it with that file's name.
            var unnamed = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, UnnamedProjectFileName);
            if (!ProjectService.IsNew && ProjectPersistence.SaveLocation != null && ProjectPersistence.SaveLocation.IsFile)
            {
                unnamed = Path.GetFileName(ProjectPersistence.SaveLocation.LocalPath);
            }

            // The last extension is stripped only when the dot is not the first character:
            // "Plant.v2.prj" becomes "Plant.v2", while ".prj" stays unchanged.
            if (!string.IsNullOrEmpty(unnamed) && (unnamed.LastIndexOf(".", StringComparison.Ordinal) > 0))
            {
                unnamed = unnamed.Substring(0, unnamed.LastIndexOf(".", StringComparison.Ordinal));
            }

            // A whole-project export is named after the project. Otherwise the active node's
            // trimmed TAG is used, falling back to the project name when there is no active node
            // or the tag is empty.
            if (exportProject)
            {
                projectName = unnamed;
            }
            else
            {
                var activeNode = ProjectService.ActiveNode;
                if (activeNode == null)
                {
                    projectName = unnamed;
                }
                else
                {
                    var tag = activeNode.ListItem.TAG.Trim();
                    projectName = string.IsNullOrEmpty(tag) ? unnamed : tag;
                }
            }

            var pdfDirectory = ProjectManagementSettings.PdfReportDefaultDirectory;
            // The last used PDF directory from the settings is passed to PathHelper to get the
            // dialog's initial folder.
            var userDocumentsFolder = PathHelper.Instance.GetUserDocumentsFolderForSaveFile(pdfDirectory);
            var parameters = new DialogParameters
                             {
                                 // PDF report's default file name is the same with project name.
                                 FileName = GetFileName(projectName),
                                 Filter = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, "PdfReport_Filter_SaveAsDialog"),
                                 Title = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, "HTML_Text_ExportActionSaveReportLabel"),
                                 ShowHelp = ServiceLocator.Current.GetInstance<IOnlineHelpManager>().IsHelpAvailable,
                                 HelpTopic = HelpTopic.ManualSave.ToString(),
                                 InitialDirectory = userDocumentsFolder
                             };
            // An empty or null result skips the block below and makes DoPrepare return false.
            SaveLocation = ServiceLocator.Current.GetInstance<IOpenDialogService>().GetSaveFileName(parameters);
            if (!string.IsNullOrEmpty(SaveLocation))
            {
                // Progress forwarding starts as soon as a path is chosen; ActionRealFinished
                // removes it again.
                _reportGenerator.Progress += OnProgress;
                var fileInfo = new FileInfo(SaveLocation);

                // An existing file at the chosen path is deleted first; on success the chosen
                // folder becomes the default for the next report.
                if (VerifyFileName(SaveLocation))
                {
                    ProjectManagementSettings.PdfReportDefaultDirectory = fileInfo.DirectoryName;
                    return true;
                }

                var msg = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, "FileLocked_Error_ByAnotherProcess");
                var messageBoxResult = _messageBoxService.Show(msg, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                // Retry calls DoPrepare again, which reopens the save dialog; Cancel returns
                // false.
                return messageBoxResult == MessageBoxResult.Retry && DoPrepare(exportProject);
            }

            return false;
        }

        /// <summary>
        /// Remove particualr chars that invalid in file name, and trim it.
        /// </summary>
        /// <param name="projectName">
        /// The project Name.
        /// </param>
        /// <returns>
        /// Processed file name.
        /// </returns>
        private string GetFileName(string projectName)
        {
            foreach (var c in _particularChars)
            {
                if (projectName != null && projectName.Contains(c))
                {
                    projectName = projectName.Replace(c, string.Empty).Trim();
                }
            }

            // A null name, or one that the removal leaves empty, falls back to the default report
            // name.
            var originalProjectName = string.IsNullOrEmpty(projectName) ? PdfReportDefaultFileName : projectName;
            // With the timestamp setting on, a space and the current local time in yyyyMMddTHHmmss
            // form are appended, adding 16 characters.
            if (ServiceLocator.Current.GetInstance<IUserSettings>().IsPdfReportNameFollowByTimestamp)
            {
                var messageReportNameTimestamp = DateTime.Now.ToString("yyyyMMddTHHmmss");
                originalProjectName = string.Format(CultureInfo.CurrentUICulture, "{0} {1}", originalProjectName, messageReportNameTimestamp);
            }

            // A 300-character name becomes its first 255 characters plus "~", which is 256
            // characters in total.
            if (originalProjectName.Length > MaximumFileNameLength)
            {
                originalProjectName = originalProjectName.Substring(0, MaximumFileNameLength - 1) + "~";
            }
            return originalProjectName;
        }

        /// <summary>
        /// If file is exist, try to delete it.
        /// </summary>
        /// <param name="fileName">
        /// Path of the file. 
        /// </param>
        /// <returns>
        /// If successfully deleted, return true, or false.
        /// </returns>
        private bool VerifyFileName(string fileName)
        {
            bool isSucceed;
            // A missing file needs no deletion and counts as success. A delete that throws, for
            // example on a file held open by another process, returns false.
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                    isSucceed = true;
                }
                catch (Exception)
                {
                    isSucceed = false;
                }
            }
            else
            {
                return true;
            }

            return isSucceed;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            // DO nothing, just wait _reportGenerator trigger the finished event.
        }

        /// <summary>
        /// Handle the generator report finished event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void ReportGeneratorFinished(object sender, EventArgs e)
        {
            // Execute also calls this directly when preparation fails, so both paths share one
            // completion routine.
            ActionRealFinished();
        }

        private void ActionRealFinished()
        {
            // This runs the base finalization that the FinalizeExecute override skips, then
            // signals completion and stops progress forwarding.
            base.FinalizeExecute(true);
            IsMultipleThreadWorkFinished(this, EventArgs.Empty);
            _reportGenerator.Progress -= OnProgress;
        }

        /// <summary>
        /// Validate if the current user is allowed to export HTML.
        /// </summary>
        /// <returns>
        /// Returns true, if user is allowed to execute this action; false otherwise.
        /// </returns>
        protected bool UserIsAllowedToExportHtml()
        {
            // Permission is checked against the PdfReport operation, the same operation the
            // constructor assigns.
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.PdfReport))
            {
                return true;
            }

            _messageBoxService.Show(TokenBundle.ResourceManager.GetString("ExportHTML_Error_UnAllowed"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        private void OnProgress(object sender, ProgressEventArgs args)
        {
            // Generator progress is passed on with an empty first argument, keeping its percentage
            // and message.
            Progress(string.Empty, args.Progress, args.Message);
        }

        private bool ServiceIsAvailable()
        {
            return _reportGenerator != null;
        }
        #endregion
    }
}
