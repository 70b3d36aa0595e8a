/*
 * Provides the shared steps that project-opening actions build on: closing the running project
 * through factory-created close actions, asking the user about opening read-only, and showing
 * localized error boxes. PrepareToOpenNewProcessFromExistingOne runs four checks in a fixed order:
 * pipe owner, file access type, file state and current project. Any check can end the open by
 * setting m_exitCode.Failure, which callers read through ExitCode. The checks share m_openFileInfo
 * and may switch its ReadOnlyMode. Another instance that holds the project is messaged over a
 * named pipe, and when this instance already has a project, a new process is started for the file.
 */
using System;
using System.ComponentModel.Composition;
using System.IO.Pipes;
using System.Text;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using ProjectResource = MelmeNix.Application.ProjectManagement.Resources.TokenBundle;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    /// <summary>
    /// Action to manage opening Projects.
    /// </summary>
    public abstract class OpenBaseAction : ProgressAction, IExitCode
    {
        /// <summary>
        /// Exposes m_exitCode through IExitCode, the same interface that ShutDownDTMs and
        /// CloseProject read on the close actions they run.
        /// </summary>
        public ExitCode ExitCode { get { return m_exitCode; } }

        protected bool m_actionResult = false;

        /// <summary>
        /// Created up front so the handlers below can set Failure on it without a null check.
        /// </summary>
        protected ExitCode m_exitCode = new ExitCode();

        /// <summary>
        /// Must be set before PrepareToOpenNewProcessFromExistingOne runs, because its checks read
        /// FileName and both read and overwrite ReadOnlyMode.
        /// </summary>
        protected OpenFileInfo m_openFileInfo;

        /// <summary>
        /// Only checked for null here, in FileCouldNotBeOpenedEvenReadonly.
        /// </summary>
        protected MelmeNix.Runtime.UserInformation[] m_competitiveUsers;

        protected ICommandLineArgsManager _commandLineArgsManager;

        /// <summary>
        /// Used to look up a running instance that already holds the project file.
        /// </summary>
        protected INamedPipesManager _namedPipesManager;

        [Import]
        protected IProjectPersistence ProjectPersistence { get; set; }

        [Import]
        protected IApplicationSettings ApplicationSettings { get; set; }

        [Import]
        protected IMessageBoxService MessageBoxService { get; set; }

        [Import]
        protected ILocalizeService LocalizeService { get; set; }

        protected OpenBaseAction(string title, string label)
            : base(title, label)
        {
        }

        /// <summary>
        /// Returns true when no DTM is running, or when the close action ran and did not report
        /// failure. An action that does not implement IExitCode counts as success. Any exception
        /// thrown while creating or running the close action gives false.
        /// </summary>
        protected bool ShutDownDTMs()
        {
            try
            {
                if (ProjectService.HasRunningDTM)
                {
                    var actionCloseProject = (ActionFactory.GetInstance().CreateAction("actionCloseNew"));
                    actionCloseProject.CommandHandler(this, new EventArgs());

                    var actionResult = actionCloseProject as IExitCode;
                    if (actionResult != null && actionResult.ExitCode.Success == false)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the close action as a sub-progress step with weight 0.05, labelled with the
        /// localized close text. Returns false if the action reports failure or throws.
        /// </summary>
        protected bool CloseProject()
        {
            var messageResult = ProjectResource.ResourceManager.GetString("Progress_Text_CloseOldProjectLabel");
            try
            {
                var actionClose = (ActionFactory.GetInstance().CreateAction("actionCloseOpen"));

                (actionClose as ProgressAction).Label = messageResult;

                AddSubProgressAction(actionClose as ProgressAction, 0.05f);
                actionClose.CommandHandler(this, new EventArgs());

                var actionResult = actionClose as IExitCode;
                if (actionResult != null && actionResult.ExitCode.Success == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the file name as UTF-8 bytes to a local pipe server and returns true only after
        /// the write completes. Connect waits up to 2000 ms for a server, and WaitForPipeDrain
        /// blocks until the server has read every byte. A timeout or any other error returns false,
        /// and the using block disposes the client in every case.
        /// </summary>
        protected bool SentMessageToFdtContainerAppUsingNamedPipe(string pipeName, String fileNameToBeOpened)
        {
            var buffer = Encoding.UTF8.GetBytes(fileNameToBeOpened);

            var pipeClient = new NamedPipeClientStream(pipeName);

            using (pipeClient)
            {
                try
                {

                    pipeClient.Connect(2000);

                    var asyncResult = pipeClient.BeginWrite(buffer, 0, buffer.Length, null, null);

                    pipeClient.WaitForPipeDrain();

                    pipeClient.EndWrite(asyncResult);

                    return true;
                }
                catch (TimeoutException)
                {
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The prompt text depends on whether this instance or another one holds the project. Only
        /// Yes returns true.
        /// </summary>
        protected bool AskForOpenAnotherApplicationWithReadonly(bool isOpenedByCurrentApllication)
        {
            StandardResourceManager resourceManager = ProjectResource.ResourceManager;
            var message = isOpenedByCurrentApllication
                              ? resourceManager.GetString("OpenReadOnlyProject_Text_InCurrentApplication")
                              : resourceManager.GetString("OpenReadOnlyProject_Text_InAnotherApplication");
            var messageResult = _messageBoxService.Show(message,
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question);
            return messageResult == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Returns false here. An override that returns true makes the pipe check and the lock
        /// check refuse to continue, and shows the template-locked message instead.
        /// </summary>
        protected virtual bool IsCreatingProjectFromProjectTemplate()
        {
            return false;
        }

        /// <summary>
        /// Returns true only when all four checks pass, which means this process may go on opening
        /// projectFileName. Each Handle method returns true once it has stopped the open and set
        /// m_exitCode.Failure, and the first such check ends the chain. The order matters because
        /// the checks change m_openFileInfo.ReadOnlyMode, and later checks read it.
        /// </summary>
        protected bool PrepareToOpenNewProcessFromExistingOne(string projectFileName)
        {
            // The pipe is found from m_openFileInfo.FileName, not from the projectFileName
            // argument. A blank result means no other instance holds the file.
            var pipeName = _namedPipesManager.DiscoverMatchedNamedPipeByProjectFilePath(m_openFileInfo.FileName);

            if (HandlePipeName(pipeName, projectFileName))
            {
                return false;
            }

            // Reassigns ReadOnlyMode from GetFileAccessType, replacing any value that
            // HandlePipeName set.
            if (HandleFileAccessType())
            {
                return false;
            }

            if (HandleFileState(projectFileName))
            {
                return false;
            }

            // Runs last, so a new process is started only for a file that passed the pipe, access
            // and state checks.
            if (HandleCurrentProjectState())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only when another instance holds the project and a writable open was requested.
        /// Creating from a template is refused. Otherwise the user is asked whether to open
        /// read-only. On No, the owning instance is messaged over its pipe and the open is
        /// cancelled. On Yes, it returns false with ReadOnlyMode already true.
        /// </summary>
        private bool HandlePipeName(string pipeName, string projectFileName)
        {
            if (!string.IsNullOrWhiteSpace(pipeName) && !m_openFileInfo.ReadOnlyMode)
            {
                if (IsCreatingProjectFromProjectTemplate())
                {
                    InformUserCannotCreateProjectFromTemplate();
                    m_exitCode.Failure = Failure.CancelledByUser;
                    return true;
                }

                var reopenInReadOnlyMode = CheckIfUserWantToOpenInReadOnlyMode(projectFileName);

                if (!reopenInReadOnlyMode)
                {
                    SentMessageToFdtContainerAppUsingNamedPipe(pipeName, string.Empty);
                    m_exitCode.Failure = Failure.CancelledByUser;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// DoNothing ends the open with NotFound. Any other access type continues, with ReadOnly
        /// mapped to ReadOnlyMode true and every other type to false.
        /// </summary>
        private bool HandleFileAccessType()
        {
            var fileAccesdType = m_openFileInfo.GetFileAccessType();

            if (fileAccesdType == OpenFileAccessType.DoNothing)
            {
                m_exitCode.Failure = Failure.NotFound;
                return true;
            }

            m_openFileInfo.ReadOnlyMode = fileAccesdType == OpenFileAccessType.ReadOnly;

            return false;
        }

        /// <summary>
        /// An invalid file ends the open only when sqlceNotInstalled is also set; an invalid file
        /// without that flag passes. A locked file opened for writing is refused when creating from
        /// a template. It ends with NotFound if the user declines read-only, and otherwise
        /// continues in read-only mode.
        /// </summary>
        private bool HandleFileState(string projectFileName)
        {
            ProjectFileVersion projectFileVersion;
            bool sqlceNotInstalled;
            projectFileVersion = ProjectPersistence.EvaluateProjectFileVersion(projectFileName,
                                                                               out sqlceNotInstalled);
            if (projectFileVersion == ProjectFileVersion.Invalid && sqlceNotInstalled)
            {
                InformUserSqlCeNotInstalled();
                m_exitCode.Failure = Failure.CancelledByUser;
                return true;
            }
            if (projectFileVersion == ProjectFileVersion.FileLocked && !m_openFileInfo.ReadOnlyMode)
            {
                if (IsCreatingProjectFromProjectTemplate())
                {
                    InformUserCannotCreateProjectFromTemplate();
                    m_exitCode.Failure = Failure.CancelledByUser;
                    return true;
                }

                if (!AskForOpenReadonlyWhenFileWasLocked())
                {
                    m_exitCode.Failure = Failure.NotFound;
                    return true;
                }

                m_openFileInfo.ReadOnlyMode = true;
            }

            return false;
        }

        /// <summary>
        /// A non-blank current project or unsaved changes hand the file to a newly started process,
        /// and this open ends as CancelledByUser. Only an instance with no project and IsDirty
        /// false continues.
        /// </summary>
        private bool HandleCurrentProjectState()
        {
            if (!String.IsNullOrWhiteSpace(ProjectService.CurrentProject) || ProjectService.IsDirty)
            {
                OpenProjectInAnotherContainerApplication();

                m_exitCode.Failure = Failure.CancelledByUser;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets ReadOnlyMode to true before asking, so it stays true whatever the answer. The
        /// prompt differs when the current project equals projectFileName under ordinal string
        /// equality.
        /// </summary>
        private bool CheckIfUserWantToOpenInReadOnlyMode(string projectFileName)
        {
            m_openFileInfo.ReadOnlyMode = true;
            bool isOpenAnotherContainerInAnotherApplication;
            if (ProjectService.CurrentProject != null && ProjectService.CurrentProject.Equals(projectFileName))
            {
                isOpenAnotherContainerInAnotherApplication = AskForOpenAnotherApplicationWithReadonly(true);
            }
            else
            {
                isOpenAnotherContainerInAnotherApplication = AskForOpenAnotherApplicationWithReadonly(false);
            }
            return isOpenAnotherContainerInAnotherApplication;
        }

        private void InformUserCannotCreateProjectFromTemplate()
        {
            var stringMessage = string.Empty;

            StandardResourceManager projectResource = ProjectResource.ResourceManager;
            stringMessage = projectResource.GetString("CanNotCreateProject_TemplateLocked_Text_Error");

            _messageBoxService.Show(stringMessage,
                                    MessageBoxButtons.Ok,
                                    MessageBoxIcon.Information);
        }

        private void InformUserSqlCeNotInstalled()
        {
            StandardResourceManager projectResource = ProjectResource.ResourceManager;
            var message = projectResource
                .GetString("OpenProjectFile_Error_InvalidAndSqlCeNotInstalled");

            _messageBoxService.Show(message,
                                    MessageBoxButtons.Ok,
                                    MessageBoxIcon.Information);
        }

        /// <summary>
        /// Starts a new application process for m_openFileInfo.FileName. It passes the current
        /// user's role, marks the start as coming from an existing process, and takes the
        /// template-editing flag from IsEdittingProjectTemplate.
        /// </summary>
        private void OpenProjectInAnotherContainerApplication()
        {
            var role = _userAccountService.CurrentUser.UserRole;
            string password = "";

            ProcessService processService = new ProcessService(_commandLineArgsManager);
            StartApplicationArguments startApplicationArguments = new StartApplicationArguments
            {
                UserRole = role,
                Password = password,
                ProjectPath = m_openFileInfo.FileName,
                ImportingFilePath = null,
                NewProject = false,
                IsFromOldProcess = true,
                IsEditingProjectTemplate = IsEdittingProjectTemplate()
            };

            processService.StartApplicationForProject(startApplicationArguments);
        }

        /// <summary>
        /// Returns false here. Its value is passed to the new process as IsEditingProjectTemplate.
        /// </summary>
        protected virtual bool IsEdittingProjectTemplate()
        {
            return false;
        }

        /// <summary>
        /// Joins three localized texts with newlines into one Yes/No question. Only Yes returns
        /// true.
        /// </summary>
        protected bool AskForOpenReadonlyWhenFileWasLocked()
        {
            StandardResourceManager projectResource = ProjectResource.ResourceManager;
            var message = projectResource.GetString("OpenProject_Text_Error")
                   + Environment.NewLine
                   + projectResource.GetString("FileLocked_Text_Error")
                   + Environment.NewLine
                   + projectResource.GetString("Open_Text_ReadOnly");
            var messageResult = _messageBoxService.Show(message, 
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question);
            return messageResult == MessageBoxResult.Yes;
        }

        /// <summary>
        /// The same question as above, without the locked-file line.
        /// </summary>
        protected bool AskForOpenReadonlyWhenHaveNoWriteAccess()
        {
            StandardResourceManager projectResource = ProjectResource.ResourceManager;
            var message = projectResource.GetString("OpenProject_Text_Error")
                          + Environment.NewLine
                          + projectResource.GetString("Open_Text_ReadOnly");
            var messageResult = _messageBoxService.Show(message,
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question);
            return messageResult == MessageBoxResult.Yes;
        }

        /// <summary>
        /// A non-null m_competitiveUsers, even an empty array, selects the locked-file text. Null
        /// selects the unknown-reason text.
        /// </summary>
        protected void FileCouldNotBeOpenedEvenReadonly()
        {
            string key = (m_competitiveUsers != null) ? "FileLocked_Text_Error" : "UnknownReason_Text_Error";
            this._messageBoxService.Show(
                ProjectResource.ResourceManager.GetString("OpenProject_Text_Error") + Environment.NewLine + ProjectResource.ResourceManager.GetString(key),
                MessageBoxButtons.Ok,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns true when the user account service permits OpenProject. Otherwise it shows a
        /// stop message and returns false.
        /// </summary>
        protected bool UserIsAllowedToOpenProject()
        {
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.OpenProject))
            {
                return true;
            }
            _messageBoxService.Show(ProjectResource.ResourceManager.GetString("OpenProject_Error_UnAllowed"),
                                   MessageBoxButtons.Ok, MessageBoxIcon.Stop);
            return false;
        }

        /// <summary>
        /// errorOpenToken is the resource key for the first message line; the second line reports
        /// the missing project service. Returns false only when ProjectService is null.
        /// </summary>
        protected bool ServiceIsAvailable(string errorOpenToken)
        {
            if (ProjectService != null)
            {
                return true;
            }
            _messageBoxService.Show(
                ProjectResource.ResourceManager.GetString(errorOpenToken) + Environment.NewLine + ProjectResource.ResourceManager.GetString("ProjectService_Error_NotFound"),
                MessageBoxButtons.Ok,
                MessageBoxIcon.Information);

            return false;
        }   
    }
}
