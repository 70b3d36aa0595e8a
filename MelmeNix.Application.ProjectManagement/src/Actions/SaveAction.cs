/*
 * Saves the open project and reports progress through SaveProgress. PrepareExecute first checks
 * the Save permission and the project service, and asks the user to confirm when a transaction is
 * open. Execute then either hands off to the Save As action, or stores template attributes when
 * needed and calls ProjectService.SaveProject. It hands off for a new project, or when the user
 * declines to clear the file's read-only attribute. Enabled is recomputed on CanExecute and
 * whenever a project is created, opened or closed.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using StandardResourceManager = MelmeNix.Application.ProjectManagement.Resources.TokenBundle;
using MelmeNix.Application.Infrastructure;


namespace MelmeNix.Application.ProjectManagement.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SaveAction : ProgressAction
    {
        /// <summary>
        /// Looked up through ILocalizeService in PrepareExecute, not through the resource bundle
        /// that the other texts use.
        /// </summary>
        private const string OpenTransactionExistingWarning =
             "SaveProject_Warning_HasOpenTransactionWarningMessage";

        #region Constructors

        /// <summary>
        /// Only this constructor subscribes to ReadOnlyHelper changes. The (title, label)
        /// constructor it chains to registers the project events first.
        /// </summary>
        public SaveAction()
            : this(
                StandardResourceManager.ResourceManager.GetString("Progress_Text_SaveTitle"),
                StandardResourceManager.ResourceManager.GetString("Progress_Text_SaveLabel"))
        {
            ReadOnlyHelper.GetInstance().ReadOnlyChanged += ReadOnlyChanged;
        }

        /// <summary>
        /// RegisterEvents dereferences ProjectService.Events, so the project service must exist
        /// when this runs.
        /// </summary>
        public SaveAction(string title, string label)
            : base(title, label)
        {
            Operation = UserAccountOperationEnum.Save;
            RegisterEvents();
        }

        #endregion
        #region Overridden Methods

        /// <summary>
        /// Refreshes Enabled before the base check, so the check sees the current permission and
        /// project state.
        /// </summary>
        public override bool CanExecute(EventArgs eventArgs)
        {
            Enabled = CalculateEnabledState();
            return base.CanExecute(eventArgs);
        }

        /// <summary>
        /// Cleans up resources this action holds on to the garbage collector.
        /// </summary>
        public override void Dispose()
        {
            UnRegisterEvents();
            base.Dispose();
        }

        /// <summary>
        /// A new project goes straight to Save As, run as a sub-progress action with weight 1.
        /// Otherwise the read-only attribute check decides: Yes saves in place, No falls back to
        /// Save As, and Cancel does nothing. A project that is not new and has no frame project is
        /// left untouched.
        /// </summary>
        public override void Execute(EventArgs eventArgs)
        {
            if (ProjectService.IsNew)
            {
                var actionSave = (ActionFactory.GetInstance().CreateAction("actionSaveAs"));

                AddSubProgressAction(actionSave as ProgressAction, 1);
                actionSave.CommandHandler(this, new EventArgs());
            }
            else if (ProjectService.FrameProject != null)
            {
                var messageResult = CheckForFileWriteLock(ProjectService.FrameProject.ProjectName);
                if (messageResult == MessageBoxResult.Yes)
                {
                    // Template attributes are written before SaveProject, so they are already set
                    // when the save runs.
                    if(SupportProjectTemplate() && IsSavingProjectTemplate(ProjectService.CurrentProject))
                    {
                        SaveProjectTemplateInfoAsProjectAttributes();
                    }
                    ProjectService.SaveProject(null, SaveProgress);
                }
                else if (messageResult == MessageBoxResult.No)
                {
                    var actionSave = (ActionFactory.GetInstance().CreateAction("actionSaveAs"));

                    AddSubProgressAction(actionSave as ProgressAction, 1);
                    actionSave.CommandHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Stops when the user may not save or the service is missing. An open transaction prompts
        /// for confirmation: No stops, and Yes continues.
        /// </summary>
        protected override bool PrepareExecute()
        {
            if (!UserIsAllowedToSaveProject())
            {
                return false;
            }

            if (!ProjectServiceIsAvailable())
            {
                return false;
            }
            if (ProjectService.FrameProject != null && ProjectService.FrameProject.HasOpenTransaction)
            {
                var localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
                var stringResult = localizeService.GetLocalizedStringByKey(ResourceCategory.StringResource,
                    OpenTransactionExistingWarning);

                var messageResult = _messageBoxService.Show(stringResult,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
                if (messageResult == MessageBoxResult.No)
                    return false;
            }
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Enabled only when Save is permitted, a frame project is loaded and its access mode is
        /// ReadWrite, so a read-only open disables saving.
        /// </summary>
        private bool CalculateEnabledState()
        {
            if (!_userAccountService.IsOperationValid(UserAccountOperationEnum.Save))
            {
                return false;
            }

            if (ProjectService.FrameProject == null)
            {
                return false;
            }

            DataAccessModeEnum fileOpenMode = ProjectService.FrameProject.DataAccessMode;

            if (fileOpenMode != DataAccessModeEnum.ReadWrite)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Defaults to Yes, so a missing file, or one without the read-only attribute, is saved in
        /// place without a prompt. Only a read-only file prompts. On Yes the attributes are reset
        /// to Normal, which clears every attribute, not only read-only. No and Cancel are returned
        /// unchanged for Execute to act on.
        /// </summary>
        private MessageBoxResult CheckForFileWriteLock(string projectFile)
        {
            var resultMessage = MessageBoxResult.Yes;
            if (File.Exists(projectFile))
            {
                var attributes = File.GetAttributes(projectFile);

                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    resultMessage = _messageBoxService.Show(StandardResourceManager.ResourceManager.GetString("MakeFileWriteable_Text_InSave"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (resultMessage == MessageBoxResult.Yes)
                    {
                        File.SetAttributes(projectFile, FileAttributes.Normal);
                    }
                }
            }
            return resultMessage;
        }

        /// <summary>
        /// When ProjectService is null, shows the save error joined with the service-not-found
        /// text.
        /// </summary>
        private bool ProjectServiceIsAvailable()
        {
            if (ProjectService != null)
            {
                return true;
            }
            var message = StandardResourceManager.ResourceManager.GetString("SaveProject_Text_Error") + Environment.NewLine
                          + StandardResourceManager.ResourceManager.GetString("ProjectService_Error_NotFound");
            _messageBoxService.Show(message,
                                   MessageBoxButtons.Ok, MessageBoxIcon.Information);
            return false;
        }

        /// <summary>
        /// Handler for project state changes
        /// </summary>
        /// <param name="sender">The calling service</param>
        private void ProjectStateChanged( object sender )
        {
            // Recomputes Enabled and raises CanExecuteChanged so that listeners query CanExecute
            // again.
            Enabled = CalculateEnabledState();
            RaiseCanExecuteChanged( new EventArgs() );
        }

        /// <summary>
        /// The same refresh as ProjectStateChanged, triggered by ReadOnlyHelper.
        /// </summary>
        private void ReadOnlyChanged( object sender )
        {
            Enabled = CalculateEnabledState();
            RaiseCanExecuteChanged( new EventArgs() );
        }

        private void RegisterEvents()
        {
            ProjectService.Events.CreateProject += ProjectStateChanged;
            ProjectService.Events.OpenProject += ProjectStateChanged;
            ProjectService.Events.CloseProject += ProjectStateChanged;
        }

        /// <summary>
        /// Forwards progress only when args.Show is set, reusing this action's Title and Label.
        /// </summary>
        private void SaveProgress( object sender, ProgressEventArgs args )
        {
            if ( args.Show )
            {
                Progress( Title, args.Progress, Label );
            }
        }

        /// <summary>
        /// Exceptions during unsubscription are ignored, so Dispose still reaches base.Dispose.
        /// </summary>
        private void UnRegisterEvents()
        {
            try
            {
                ProjectService.Events.CreateProject -= ProjectStateChanged;
                ProjectService.Events.CloseProject -= ProjectStateChanged;
                ProjectService.Events.OpenProject -= ProjectStateChanged;
            }
            catch( Exception )
            {
            } 
        }

        /// <summary>
        /// Returns true only when Save is permitted. If only Save As is permitted, a Yes/No/Cancel
        /// prompt lets the user start Save As, but this still returns false, so the plain save does
        /// not run. With neither permitted, a stop message is shown.
        /// </summary>
        private bool UserIsAllowedToSaveProject()
        {
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.Save))
            {
                return true;
            }

            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.SaveAs))
            {
                var message = StandardResourceManager.ResourceManager.GetString("SaveProject_Error_UnAllowed") + Environment.NewLine
                               + StandardResourceManager.ResourceManager.GetString("SaveAs_Text_Perform");
                var messageResult = _messageBoxService.Show(message,
                                                            MessageBoxButtons.YesNoCancel,
                                                            MessageBoxIcon.Question);
                if (messageResult == MessageBoxResult.Yes)
                {
                    var actionMessageCommand = (ActionFactory.GetInstance().CreateAction("actionSaveAs"));

                    actionMessageCommand.CommandHandler(this, new EventArgs());
                }
            }
            else
            {
                var message = StandardResourceManager.ResourceManager.GetString("SaveProject_Error_UnAllowed");
                _messageBoxService.Show(message,
                                       MessageBoxButtons.Ok, MessageBoxIcon.Stop);
            }
            return false;
        }

        /// <summary>
        /// This method and IsSavingProjectTemplate resolve IProjectTemplateService from the service
        /// locator on each call.
        /// </summary>
        private bool SupportProjectTemplate()
        {
            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            return projectTemplateService.SupportProjectTemplate();
        }

        private bool IsSavingProjectTemplate(string projectName)
        {
            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            return projectTemplateService.IsProjectTemplateFile(projectName);
        }

        private void SaveUiLayoutAsProjectAttributes()
        {
            var layoutController = ServiceLocator.Current.GetInstance<ILayoutController>();
            var uiLayoutPersistenceService = ServiceLocator.Current.GetInstance<IUiLayoutPersistentService>();
            uiLayoutPersistenceService.SaveUiLayoutAsProjectAttributes(layoutController);
        }

        /// <summary>
        /// Stores the active node's DtmId under a fixed attribute key. project.ActiveNode must be
        /// non-null.
        /// </summary>
        private void SaveProjectActiveNodeAsProjectAttribute()
        {
            var project = ServiceLocator.Current.GetInstance<IFdtProject>();
            var attributesAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            var projectActiveDtmId = project.ActiveNode.DtmId;
            attributesAccessor.SaveAsAttribute("B7E5373E-22FC-435A-AAA9-18C471F95B4B", projectActiveDtmId);
        }

        private void SaveProjectTemplateInfoAsProjectAttributes()
        {
            SaveUiLayoutAsProjectAttributes();
            SaveProjectActiveNodeAsProjectAttribute();
        }
        #endregion
    }
}
