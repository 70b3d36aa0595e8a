/*
 * Opens a project file chosen in a file dialog or named in event arguments, as a synchronous
 * action shared across the container. CommandHandler first runs DoPrepareExecute, which checks
 * permissions and services, resolves the file, converts older formats, closes the current project
 * and evaluates the file's version, and only on success hands over to the base handler. Execute
 * then opens the file, or creates a project from a template, through the project service, storing
 * any exception in _exception instead of throwing it. FinalizeExecute reports failures from that
 * stored state, offers a read-only retry, and adds successful opens to the recent-file list.
 * Opening progress is scaled by 0.3 and network-composition progress by 0.7 plus 30, so both
 * phases share one bar.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.OEMInterfaces.Project;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Data;
using MelmeNix.Application.ProjectManagement.Presentations;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs;

namespace MelmeNix.Application.ProjectManagement.Actions
{
	/// <summary>
	/// Exported as shared, so one instance serves every open request and its per-open flags carry
	/// over between requests unless reset, as FinalizeExecute and GetOpenFileInfo do.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class OpenAction : OpenBaseAction
	{
		private readonly IFdtProject _fdtProject;
		private readonly IProjectPersistence _projectPersistence;
		private readonly IUserSettings _projectManagementSettings;
		private readonly IWindowsManagerService _windowsManagerService;
		/// <summary>
		/// Localized once at construction and used as both the title and the label for
		/// network-composition progress.
		/// </summary>
		private readonly string _composingNetworkInfo;
		private readonly IProjectService _projectService;

		[Import]
		public RecentFileHandler RecentFileHandler { get; set; }

		[Import]
		public IOnlineHelpManager HelpManager { get; set; }

		/// <summary>
		/// Exception caught by Execute and kept for FinalizeExecute to report after the open has
		/// returned.
		/// </summary>
		private Exception _exception;
		/// <summary>
		/// Cleared by UpdateProjectFileVersion for an invalid file, which makes FinalizeExecute
		/// return without showing anything more.
		/// </summary>
		private bool _fileIsValidProjectFile;
		/// <summary>
		/// When set, FinalizeExecute does not offer the read-only retry prompt.
		/// </summary>
		private bool _openedByCommandLine;
		/// <summary>
		/// Set from FileOpenEventArgs; it skips the locked-file prompt and the new-process
		/// hand-off, and FinalizeExecute clears it after each run.
		/// </summary>
		private bool _isFromOldProcess;
		/// <summary>
		/// Separates editing a template file from creating a new project out of it; see
		/// IsEdittingProjectTemplate and IsCreatingProjectFromProjectTemplate.
		/// </summary>
		private bool _isEditingProjectTemplate;

		[ImportingConstructor]
		public OpenAction(IProjectPersistence projectPersistence,
			IUserSettings projectManagementSettings,
			ICommandLineArgsManager commandLineArgsManager,
			IUserAccountService userAccountService,
			INamedPipesManager namedPipesManager,
			IFdtProject fdtProject,
			ILocalizeService localizeService,
			IWindowsManagerService windowsManagerService,
			IProjectService projectService)
			: this(TokenBundle.ResourceManager.GetString("Progress_Text_OpenTitle"),
			TokenBundle.ResourceManager.GetString("Progress_Text_OpenLabel"))
		{
			// The injected services go into base-class fields; the chained constructor only
			// supplies the localized progress title and label.
			_namedPipesManager = namedPipesManager;
			Operation = UserAccountOperationEnum.ReadonlyBoth; 
			_projectPersistence = projectPersistence;
			_projectManagementSettings = projectManagementSettings;
			_commandLineArgsManager = commandLineArgsManager;
			_userAccountService = userAccountService;
			_fdtProject = fdtProject;
			_windowsManagerService = windowsManagerService;
			_projectService = projectService;
			_composingNetworkInfo = localizeService.GetLocalizedStringByKey(ResourceCategory.Menu,"OpenProject_Text_ComposingNetworkInfo");
		
		}


		/// <summary>
		/// Used on its own, this constructor leaves every injected service unset, so the importing
		/// constructor is the one that makes the action usable.
		/// </summary>
		public OpenAction(string title, string label) : base(title, label)
		{
			Operation = UserAccountOperationEnum.ReadonlyBoth;
		}

		/// <summary>
		/// Opening runs on the calling thread, which lets FinalizeExecute call Execute again for
		/// the read-only retry and read m_actionResult straight after.
		/// </summary>
		public override bool IsAsynchronous
		{
			get { return false; }

		}

		/// <summary>
		/// The real preparation needs the event arguments, so it runs in DoPrepareExecute from
		/// CommandHandler and nothing is left to check here.
		/// </summary>
		protected override bool PrepareExecute()
		{
			return true;
		}

		/// <summary>
		/// Last computed overall progress, written by each of the three progress handlers below.
		/// </summary>
		private double _totalProgress;

		// the execute preparation that's common for asynchronous and synchronous open
		// returns false when the project is not to be opened
		private bool DoPrepareExecute(EventArgs eventArgs)
		{
			// Result and exit code are reset so a failure from an earlier open on this shared
			// instance does not carry into this one.
			m_actionResult = false;
			m_exitCode.Failure = Failure.NoFailure;

			if (!CheckPreconditionOfOpenProject())
				return false;
			
			m_openFileInfo = GetOpenFileInfo(eventArgs);
			if (m_openFileInfo.Canceled)
			{
				m_exitCode.Failure = Failure.Cancelled;
				return false;
			}

			if (!FileExists())
			{
				m_exitCode.Failure = Failure.FileNotFound;
				return false;
			}

			// Kept in a local because TryConvertProjectFromPreviousVersion may replace it by
			// reference with the converted copy's path, which the version check below then
			// evaluates.
			var newProjectFileName = m_openFileInfo.FileName;
			// When opening in a new process is enabled, a request that did not come from another
			// process is prepared for a new process here, and a false result stops this open.
			if(ApplicationSettings.OpenProjectInNewProcess && IsOpenRequestFromCurrentContainer() && !PrepareToOpenNewProcessFromExistingOne(m_openFileInfo.FileName))
				return false;

			// only update dialog path when open project, because project template is NOT managed by project service.
			if (!IsCreatingProjectFromProjectTemplate())
				UpdateDialogPaths();

			_exception = null;
			
			// Set only when a conversion took place; it names the converted copy so
			// TryCloseProject can delete it if closing the current project fails.
			string tempProjectFileName = null;
			if (!TryConvertProjectFromPreviousVersion(ref newProjectFileName, ref tempProjectFileName))
				return false;

			// Conversion runs before closing, so a failed or cancelled conversion leaves the
			// current project open.
			if (!TryCloseProject(tempProjectFileName))
				return false;

			_windowsManagerService.CloseApplicationMenu();
			
			// Assumed valid until UpdateProjectFileVersion finds otherwise.
			_fileIsValidProjectFile = true;

			if (!UpdateProjectFileVersion(newProjectFileName))
				return false;

			// The progress bar text depends on whether a new project is being created from a
			// template or an existing file is opened.
			if (IsCreatingProjectFromProjectTemplate())
			{
				var label = TokenBundle.ResourceManager.GetString("Progress_Text_CreatProjectFromTemplateLabel");
				var title = TokenBundle.ResourceManager.GetString("Progress_TextCreateProject");
				
				Progressbar.Title = title;
				Progressbar.SetLabelValue(label);
			}
			else
			{
				Progressbar.Title = Title;
				Progressbar.SetLabelValue(Label);
			}

			return true;
		}

		private bool IsOpenRequestFromCurrentContainer()
		{
			return !_isFromOldProcess;
		}

		// The parameter newProjectFileName is used to delete temp file that has been created for converting an old project.
		private bool TryCloseProject(string newProjectFileName)
		{
			// DTMs are shut down before the current project closes; either failure sets
			// OpenOldProjectFailed, which makes FinalizeExecute return without further messages.
			if (!ShutDownDTMs())
			{
				m_exitCode.Failure = Failure.OpenOldProjectFailed;
				return false;
			}

			if (_projectService.FrameProject != null)
				if (!CloseProject())
				{
					m_exitCode.Failure = Failure.OpenOldProjectFailed;

					// get rid of project file created when converting project to this version.
					if (newProjectFileName != null && File.Exists(newProjectFileName))
					{
						// Deletion errors are swallowed so the close failure is still returned.
						try
						{
							File.Delete(newProjectFileName);
						}
						catch
						{
						}
					}
					return false;
				}
			return true;
		}

		/// <summary>
		/// A write-protected file switches to read-only mode after the user agrees, or without
		/// asking when the request came from another process; declining cancels. An invalid file
		/// that could be upgraded only shows a message and still returns true, while any other
		/// invalid file is marked invalid and stops the open. Every other version passes unchanged.
		/// </summary>
		private bool UpdateProjectFileVersion(string projectFileName)
		{
			bool canUpgradeToSqlCe4;
			var fileVersion = _projectPersistence.EvaluateProjectFileVersion(projectFileName, 
				 out canUpgradeToSqlCe4);

			var resourceManager = TokenBundle.ResourceManager;

			if (fileVersion == ProjectFileVersion.WriteProtected && !m_openFileInfo.ReadOnlyMode)
			{
				if (!_isFromOldProcess)
				{
					if (!AskForOpenReadonlyWhenFileWasLocked())
					{
						m_exitCode.Failure = Failure.Cancelled;
						return false;
					}
				}
				
				m_openFileInfo.ReadOnlyMode = true;
			}
			else if (fileVersion == ProjectFileVersion.NotValid && canUpgradeToSqlCe4)
			{
				_messageBoxService.Show(resourceManager.GetString("OpenProjectFile_Error_InvalidAndSqlCeNotInstalled"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else if (fileVersion == ProjectFileVersion.NotValid)
			{
				_messageBoxService.Show(resourceManager.GetString("OpenProjectFile_Error_Invalid"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				_fileIsValidProjectFile = false;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The upgrade flag is not used here. Only the three out-of-date formats are converted;
		/// success rewrites both the open info and the ref parameter so later steps use the
		/// converted copy, while a failure shows a message and a cancel is silent, both leaving the
		/// exit code at NoFailure.
		/// </summary>
		private bool TryConvertProjectFromPreviousVersion(ref string projectFileName, ref string newProjectFileName)
		{
			bool b;
			var fileVersion = _projectPersistence.EvaluateProjectFileVersion(projectFileName, 
				 out b);

			if (fileVersion == ProjectFileVersion.OutofDateJalbetoSqlCe35 ||
				fileVersion == ProjectFileVersion.OutofDateJalbetoSqlCe40 ||
                fileVersion == ProjectFileVersion.OutofDateJalbetoPostgreSql)
			{
				var converter = ProjectConvertHelper.GetInstance();

				var convertResult = converter.ConvertFile(_projectPersistence,
														  fileVersion,
					                                      projectFileName,
					                                      out newProjectFileName);
				if (convertResult == ProjectConvertResult.Failed)
				{
					_messageBoxService.Show(TokenBundle.ResourceManager.GetString("ConvertingOldProject_Text_Error"),
											 MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}

				if (convertResult == ProjectConvertResult.Canceled)
				{
					return false;
				}

				m_openFileInfo.FileName = newProjectFileName;
				projectFileName = newProjectFileName;
			}
			return true;
		}

		/// <summary>
		/// Checks run in this order and stop at the first failure; an unavailable service and
		/// missing persistence share one failure code.
		/// </summary>
		private bool CheckPreconditionOfOpenProject()
		{
			// check if user is allowed to open a project
			if (!UserIsAllowedToOpenProject())
			{
				m_exitCode.Failure = Failure.UserNotAllowedToOpenProject;
				return false;
			}

			// check if service is available
			if (!ServiceIsAvailable("OpenProject_Text_Error"))
			{
				m_exitCode.Failure = Failure.ProjectPersistanceNotAvailable;
				return false;
			}

			// check if project persistence is available
			if (_projectPersistence == null)
			{
				m_exitCode.Failure = Failure.ProjectPersistanceNotAvailable;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The message for a missing file depends on whether it is a template being edited, a
		/// template used to create a project, or a project; the path is then passed to the recent
		/// list's removal by its full path, so a relative name is matched in full form.
		/// </summary>
		private bool FileExists()
		{
			var fi = new FileInfo(m_openFileInfo.FileName);
			if(fi.Exists)
				return true; 
				
			var resourceMnager = TokenBundle.ResourceManager;
			string dialogText;

			if (SupportProjectTemplate() && IsOpeningProjectTemplate(m_openFileInfo.FileName))
			{
				if (_isEditingProjectTemplate)
				{
					dialogText = resourceMnager.GetString("OpenRecentProjectTemplate_Text_Error") + 
						Environment.NewLine +
						resourceMnager.GetString("ProjectTemplate_FileNotFound_Text_Error") +
						Environment.NewLine +
						resourceMnager.GetString("Dialog_Text_RemoveProjectTemplateFromRecentList");
				}
				else
				{
					dialogText = resourceMnager.GetString("LoadProjectTemplate_Text_Error") +
								Environment.NewLine +
								resourceMnager.GetString("ProjectTemplate_FileNotFound_Text_Error");
				}
			}
			else
			{
				dialogText = resourceMnager.GetString("OpenRecentProject_Text_Error") +
							Environment.NewLine +
							resourceMnager.GetString("FileNotFound_Text_Error") +
							Environment.NewLine +
							resourceMnager.GetString("Dialog_Text_RemoveFromList");
			}
			_messageBoxService.Show(dialogText, 
				MessageBoxButtons.OK, MessageBoxIcon.Warning);

			//remove project path exists in recent file list.
			var recentFileHandler = RecentFileHandler.GetInstance();
			recentFileHandler.RemoveUnexisting(fi.FullName);
			
			return false;
		}

		/// <summary>
		/// File-open arguments supply the name and flags and skip the dialog, starting with
		/// read-only off. Any other arguments show the dialog, and a template picked there opens
		/// for editing because _isEditingProjectTemplate becomes true; folder-open arguments set
		/// the dialog's start folder, otherwise the empty path leaves its default.
		/// </summary>
		private OpenFileInfo GetOpenFileInfo(EventArgs eventArgs)
		{
			var fileOpenEventArgs = eventArgs as FileOpenEventArgs;
			if (fileOpenEventArgs != null)
			{
				_openedByCommandLine = fileOpenEventArgs.OpenByCommandLine;
				_isEditingProjectTemplate = fileOpenEventArgs.IsEditingProjectTemplate;
				_isFromOldProcess = fileOpenEventArgs.IsFromOldProcess;

				return new OpenFileInfo(fileOpenEventArgs.FileName, false, false, _messageBoxService,_isFromOldProcess);
			}

			_openedByCommandLine = false;
			_isEditingProjectTemplate = true;

			var folderOpenEventArgs = eventArgs as FolderOpenEventArgs;
			var folderPath = folderOpenEventArgs != null ? folderOpenEventArgs.FolderFullPath : string.Empty;
			return AskForFileName(folderPath);
		}

		/// <summary>
		/// Runs after every attempt, including a refused prepare (prepareSucceed false), in which
		/// case neither the read-only retry nor the recent-list update runs.
		/// </summary>
		protected override void FinalizeExecute(bool prepareSucceed)
		{
			base.FinalizeExecute(prepareSucceed);
			// Cleared so a later dialog-driven open, which does not set it, does not inherit the
			// value.
			_isFromOldProcess = false;

			if (m_openFileInfo == null || m_openFileInfo.Canceled) 
				return;

			// A stored exception wins: a runtime frame exception is shown as a broken project
			// file, anything else goes to the exception handler.
			if (!m_actionResult && _exception != null)
			{
				if (_exception is RuntimeFrameException)
				{
					var message = TokenBundle.ResourceManager.ConcatMessageStrings(new[] {"OpenProject_Text_Error", "OpenProject_Error_ProjectFileBroken"});
					_messageBoxService.Show(message, 
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				_exceptionHandler.HandleException(_exception);
				return;
			}

			// Invalid files and failed closes were already reported during preparation.
			if (!_fileIsValidProjectFile || m_exitCode.Failure == Failure.OpenOldProjectFailed)
				return;
			
			// Both operands are evaluated; this branch means the open itself returned false after
			// a successful prepare.
			if (!m_actionResult & prepareSucceed)
			{
				//open project fail, retry with readody mode.
				if (!m_openFileInfo.ReadOnlyMode)
				{
					if (!_openedByCommandLine && AskForOpenReadonlyWhenFileWasLocked())
					{
						m_openFileInfo.ReadOnlyMode = true;
						// Retries at once with null arguments; the read-only flag set just above
						// makes Execute use ReadAll. If the user declines the prompt, nothing more
						// is shown.
						Execute(null);
						if (!m_actionResult)
						{
							FileCouldNotBeOpenedEvenReadonly();
							return;
						}
					}
				}
				else
				{
					FileCouldNotBeOpenedEvenReadonly();
					return;
				}
			}
			else if (prepareSucceed)
			{
				// A project created from a template is not added to the recent list.
				if (!IsCreatingProjectFromProjectTemplate())
				{
					// open project succeeded
					// add to the recent list manager
					RecentFileHandler.ActivateItem(m_openFileInfo.FileName);
				}
				
			}
		}

		/// <summary>
		/// Relies on m_openFileInfo set by DoPrepareExecute. Example: null arguments give ReadAll,
		/// non-null arguments without read-only mode give ReadAndWrite.
		/// </summary>
		public override void Execute(EventArgs eventArgs)
		{
			// Cleared so competing users from an earlier open are not reported; the project
			// service fills it again.
			m_competitiveUsers = null;
		
			// Published before opening so the read-only state holds while the project loads.
			ReadOnlyHelper.GetInstance().Readonly = m_openFileInfo.ReadOnlyMode;

			var projFileName = m_openFileInfo.FileName;

			_exception = null;
			// Attached on each call so network-composition reports feed the upper part of the
			// progress range.
			_fdtProject.ComposeNetworkInfo += FdtProjectOnComposeNetworkInfo;

			try
			{
				var dataAccessMode = eventArgs == null ? DataAccessModeEnum.ReadAll : DataAccessModeEnum.ReadAndWrite;

				// open in readonly mode if requested
				dataAccessMode = m_openFileInfo.ReadOnlyMode ? DataAccessModeEnum.ReadAll : dataAccessMode;

				// don't open the project if it is already open
				if (projFileName != ProjectService.CurrentProject)
				{
					OpenProject(projFileName, dataAccessMode);
				}
				else
				{
					// A file name equal to the current project, compared as plain strings, counts
					// as success without reopening.
					m_actionResult = true;
				}
			}
			catch (Exception e)
			{
				// Stored instead of rethrown so FinalizeExecute can report it.
				m_actionResult = false;
				_exception = e;

			}
		}

		protected override void HandleException(Exception e)
		{
			// The Base-Class is intended to handle exceptions.
			// The exceptions are thrown to the main thread and have to be handled there.
			// So the Exception Handler must handle them.
			throw e;
		}

		/// <summary>
		/// On a refused prepare the base handler is skipped and finalization runs directly with
		/// prepareSucceed false.
		/// </summary>
		public override void CommandHandler(object sender, EventArgs eventArgs)
		{
			if (DoPrepareExecute(eventArgs))
			{
				base.CommandHandler(sender,eventArgs);
			}
			else
			{
				FinalizeExecute(false);
			}
		}

        /// <summary>
        /// For a template file with template support on, exactly one of this and
        /// IsCreatingProjectFromProjectTemplate is true; for any other file both are false.
        /// </summary>
        protected override bool IsEdittingProjectTemplate()
        {
            return SupportProjectTemplate() && IsOpeningProjectTemplate(m_openFileInfo.FileName) &&
                _isEditingProjectTemplate;
        }

        protected override bool IsCreatingProjectFromProjectTemplate()
        {
            return SupportProjectTemplate() && IsOpeningProjectTemplate(m_openFileInfo.FileName) &&
                !_isEditingProjectTemplate;
        }

		/// <summary>
		/// Help is wired only when available, and a null handler gives a dialog without help.
		/// Cancel returns an info with an empty name and the cancelled flag set; otherwise
		/// read-only follows the dialog's choice.
		/// </summary>
		private OpenFileInfo AskForFileName(string folderPath)
		{
			EventHandler helpRequestHandler = null;
			if (HelpManager.IsHelpAvailable)
			{
				helpRequestHandler = HelpRequestOpenFile;
			}

			using (var fileDialog = GuiFactory.GetInstance().CreateFileOpenDialog(helpRequestHandler, true))
			{
                if (!string.IsNullOrEmpty(folderPath))
                {
                    fileDialog.InitialDirectory = folderPath;
                    fileDialog.RestoreDirectory = true;
                }

			    FileDialogResult dialogResult = fileDialog.ShowDialog(_desktopFrameManager.MainWindow.Window);
                
				if (dialogResult == FileDialogResult.Cancel)
				{
					return new OpenFileInfo(string.Empty, true, false, _messageBoxService, false);
				}
                
				return new OpenFileInfo(fileDialog.FileName, false, fileDialog.OpenAsReadOnly, _messageBoxService, false);  
			}
		}

		private void HelpRequestOpenFile(object sender, EventArgs e)
		{
			HelpManager.ShowHelpTopic(HelpTopic.ProjectManagement_OpenProject.ToString());
		}

		/// <summary>
		/// Opening fills the low end of the bar: a report of 50 gives 50 × 0.3 = 15.
		/// </summary>
		private void OpenProgress(object sender, ProgressEventArgs args)
		{
			_totalProgress = args.Progress * 0.3;
			if (args.Show)
			{
				Progress(Title, (int)_totalProgress, Label);
			}
		}

		/// <summary>
		/// Same scaling as OpenProgress, shown with the template-creation label.
		/// </summary>
		private void CreateProjectFromTemplateProgress(object sender, ProgressEventArgs args)
		{
			_totalProgress = args.Progress * 0.3;
			if (args.Show)
			{
				var label = TokenBundle.ResourceManager.GetString("Progress_Text_CreatProjectFromTemplateLabel");
				Progress(Title, (int)_totalProgress, label);
			}
		}

		/// <summary>
		/// Composition fills the rest: a report of 50 gives 50 × 0.7 + 30 = 65, and 100 gives 100.
		/// </summary>
		private void FdtProjectOnComposeNetworkInfo(object sender, ProgressEventArgs args)
		{
			_totalProgress = args.Progress * 0.7 + 30;
			if (args.Show)
				Progress(_composingNetworkInfo, (int) _totalProgress, _composingNetworkInfo);
		}

		/// <summary>
		/// Stores the file's folder as the default for later open and save dialogs, only when the
		/// file exists.
		/// </summary>
		private void UpdateDialogPaths()
		{
			var projFileInfo = new FileInfo(m_openFileInfo.FileName);
			if (projFileInfo.Exists)
			{
				_projectManagementSettings.OpenSaveFileDefaultDirectory = projFileInfo.DirectoryName;
			}
		}

		/// <summary>
		/// OEM steps run whatever m_actionResult is. Only the template branch restores layout,
		/// active node and DTM UIs, which read attributes stored in the now-open project.
		/// </summary>
		private void OpenProject(string projectFileName, DataAccessModeEnum dataAccessMode)
		{
            if (SupportProjectTemplate() && IsOpeningProjectTemplate(projectFileName))
            {
                if (_isEditingProjectTemplate)
                {
                    m_actionResult = ProjectService.OpenProject(projectFileName, dataAccessMode, out m_competitiveUsers,
                        OpenProgress);
                    SafeRunOemLogic(RunOemStepsAfterTemplateOpened,
                        "Failed to run OEM steps after project template opended.");
                }
                else
                {
                    m_actionResult = ProjectService.CreateProjectFromTemplate(projectFileName, dataAccessMode, out m_competitiveUsers,
                        CreateProjectFromTemplateProgress);
                    SafeRunOemLogic(RunOemStepsAfterProjectCreatedFromTemplate,
                        "Failed to run OEM steps after project is created from template.");
                }

                ApplyProjectTemplateSetting();

				RestoreOpenedDtmUis();
                return;
            }
            m_actionResult = ProjectService.OpenProject(projectFileName, dataAccessMode, out m_competitiveUsers, OpenProgress);
            SafeRunOemLogic(RunOemStepsAfterProjectOpened,
                "Failed to run OEM steps after project opened.");
        }

		/// <summary>
		/// The template service is resolved on each call rather than kept.
		/// </summary>
		private bool SupportProjectTemplate()
        {
            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            return projectTemplateService.SupportProjectTemplate();
        }

        private bool IsOpeningProjectTemplate(string projectFileName)
        {
            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            return projectTemplateService.IsProjectTemplateFile(projectFileName);
        }

        /// <summary>
        /// Guarded so nothing is applied when no project ended up open; layout is applied before
        /// the active node.
        /// </summary>
        private void ApplyProjectTemplateSetting()
        {
            if (ProjectService == null || ProjectService.FrameProject == null)
                return;

            ApplyUiLayout();

            ApplyActiveNode();
        }

        /// <summary>
        /// The layout is read from a project attribute through the controller and then applied to
        /// it.
        /// </summary>
        private void ApplyUiLayout()
        {
            var controller = ServiceLocator.Current.GetInstance<ILayoutController>();
            var persistService = ServiceLocator.Current.GetInstance<IUiLayoutPersistentService>();
            
            var layout = persistService.ReadUiLayoutFromProjectAttribute(controller);

            controller.SetLayout(layout);
        }

        /// <summary>
        /// Reads the project attribute stored under this fixed key; when it is absent the active
        /// node is left as it is.
        /// </summary>
        private void ApplyActiveNode()
        {
            var frameProject = ServiceLocator.Current.GetInstance<IFdtProject>();
            var attributeAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();

            string nodePath;
            if (attributeAccessor.TryReadAttribute("B7E5373E-22FC-435A-AAA9-18C471F95B4B", out nodePath))
                frameProject.SetAsActiveNode(nodePath);
        }

		/// <summary>
		/// For each saved entry the node is made active when found, and its DTM UI is opened even
		/// when the node is missing.
		/// </summary>
		private void RestoreOpenedDtmUis()
		{
			if (ProjectService == null || ProjectService.FrameProject == null)
				return;
			
			var persistService = ServiceLocator.Current.GetInstance<IOpenedDtmUiInfoPersistentService>();
		
			var openedDtmUiInfo = persistService.ReadOpenedDtmUiInfoFromProjectAttribute();

			if (openedDtmUiInfo == null || !openedDtmUiInfo.Any())
				return;

			var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
			var dtmUiOperations = ServiceLocator.Current.GetInstance<IDtmUiOperations>();
			
			foreach (var info in openedDtmUiInfo)
			{
				var node = projectService.GetProjectNode(info.DtmId);
				if (node != null)
					projectService.ActiveNode = node;
				dtmUiOperations.OpenDtmUi(info);
			}
		}

		/// <summary>
		/// Skipped when no custom-step implementation is returned.
		/// </summary>
		private void RunOemStepsAfterTemplateOpened()
		{
			var customStep = ServiceLocator.Current.GetInstance<IOpenProjectTemplateCustomSteps>();
			if (customStep != null)
			{
				customStep.RunCustomStepsAfterTemplateOpened();
			}
		}

		private void RunOemStepsAfterProjectCreatedFromTemplate()
		{
			var customStep = ServiceLocator.Current.GetInstance<ICreateProjectFromTemplateCustomSteps>();
			if (customStep != null)
			{
				customStep.RunCustomStepsAfterCreatedFromTemplate();
			}
		}

		private void RunOemStepsAfterProjectOpened()
		{
			var customStep = ServiceLocator.Current.GetInstance<IOpenProjectCustomSteps>();
			if (customStep != null)
			{
				customStep.RunCustomStepsAfterOpened();
			}
		}

		/// <summary>
		/// Passes the custom step and its error text to the executor; without an executor the step
		/// does not run at all.
		/// </summary>
		private void SafeRunOemLogic(Action customLogic, string errorMessage)
		{
			var runner = ServiceLocator.Current.GetInstance<IOemLogicExecutor>();
			if (runner != null)
			{
				runner.SafeRunOemLogic(customLogic, errorMessage);
			}
		}
	}
}
