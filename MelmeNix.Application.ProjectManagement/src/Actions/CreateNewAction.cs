/*
 * Creates a new project in a fresh folder under the system temp directory, after checking the
 * user's permission and that the project service is present. If a project is loaded or dirty and
 * settings ask for separate processes, another application process is started for the new project
 * and this run ends as UserCancel. Otherwise it closes the current project through a CloseOpen
 * sub-action when the project tree has nodes. Only after a successful close does it clear the
 * read-only flag, create the project and run any registered custom post-creation steps. Outcomes
 * are reported through ExitCode.
 */
using System.ComponentModel.Composition;
using System.IO;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    using System;
    using MelmeNix.Application.OEMInterfaces.Project;
    using CommonServiceLocator;

    /// <summary>
    /// 新建项目操作
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreateNewAction : BaseAction, IExitCode
    {
        /// <summary>
        /// Handed to ProcessService when the new project is opened in a separate process.
        /// </summary>
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        private readonly IFdtProject _fdtProject;
        /// <summary>
        /// Created once and never replaced; Execute writes Failure into it on each unsuccessful
        /// path.
        /// </summary>
        private readonly ExitCode _exitCode = new ExitCode();

        /// <summary>
        /// The base constructor receives an account service from the service locator. The field is
        /// then overwritten with the injected one, so later permission checks use the injected
        /// instance.
        /// </summary>
        [ImportingConstructor]
        public CreateNewAction(ICommandLineArgsManager commandLineArgsManager,IUserAccountService userAccountService, IFdtProject fdtProject)
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            Operation = UserAccountOperationEnum.CreateNewProject;
            _commandLineArgsManager = commandLineArgsManager;
            _userAccountService = userAccountService;
            _fdtProject = fdtProject;
        }

        public ExitCode ExitCode { get { return _exitCode; } }


        /// <summary>
        /// Imported by MEF as a property, so it is set after construction and read only inside
        /// Execute.
        /// </summary>
        [Import]
        protected IApplicationSettings ApplicationSettings { get; set;}
        /// <summary>
        /// 执行新建项目操作
        /// </summary>
        /// <param name="eventArgs">事件参数</param>
        public override void Execute(EventArgs eventArgs)
        {
            if (!UserIsAllowedToCreateNewProject())
            {
                _exitCode.Failure = Failure.UserNotAllowed;
                return;
            }

            if (!ServiceIsAvailable())
            {
                _exitCode.Failure = Failure.ServiceNotAvailable;
                return;
            }

            // Starts as true, so when there are no project nodes the new project is created
            // without closing anything.
            bool closeResult = true;
            try
            {
                UserRoleEnum currentUserRole = _userAccountService.CurrentUser.UserRole;
                // The current role and an empty password are handed to the new process.
                string userPsw = string.Empty;
                if (ProjectService.CurrentProject != null || ProjectService.IsDirty)
                {
                    if (ApplicationSettings.OpenProjectInNewProcess)
                    {
                        var processService = new ProcessService(_commandLineArgsManager);
                        // The arguments ask for a new project with no project path and no import
                        // path, and mark the request as coming from an existing process.
                        StartApplicationArguments startArguments=new StartApplicationArguments { UserRole=currentUserRole, Password=userPsw , ProjectPath=null, ImportingFilePath=null, NewProject=true, IsFromOldProcess=true };
                        processService.StartApplicationForProject(startArguments);
                        // This process keeps its current project, and UserCancel records that
                        // nothing was created here.
                        _exitCode.Failure = Failure.UserCancel;
                        return;
                    }
                }
                // The close depends on the injected project's node count, separately from the
                // CurrentProject and IsDirty check above.
                if (_fdtProject!=null&&_fdtProject.Nodes.Count>0)
                {
                    closeResult = CloseProject();  
                }
            }
            catch (Exception)
            {
                // Any exception in this block, including from starting a process or closing,
                // counts as a failed close and ends as UserCancel.
                closeResult = false;
            }
            if (closeResult)
            {
                ReadOnlyHelper.GetInstance().Readonly = false;
                // A "D"-format GUID (32 hex digits in hyphen-separated groups) gives each new
                // project its own folder name under the temp path.
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                ProjectService.CreateProject(path);

                // The custom steps run only when a project was created.
                this.SafeRunOemLogic(this.RunOemStepsAfterProjectCreated, "Failed to run OEM steps after a new project is created.");
            }
            else
            {
                _exitCode.Failure = Failure.UserCancel;
            }
        }

        #region Protected Methods
        /// <summary>
        /// 关闭当前项目
        /// </summary>
        /// <returns></returns>
        protected bool CloseProject()
        {
            try
            {
                // Unlike the close action, CloseOpen runs here without a sub-progress weight. It
                // counts as success when it lacks IExitCode or reports success, and any exception
                // counts as failure.
                BaseAction closeAction = ActionFactory.GetInstance().CreateAction(Commands.CloseOpen);
                closeAction.CommandHandler(this,new EventArgs());
                IExitCode exitCode = closeAction as IExitCode;
                if ((exitCode != null) && (!exitCode.ExitCode.Success))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion //Protected Methods

        #region Protected Overrided

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="e">异常</param>
        protected override void HandleException(Exception e)
        {
            // Exceptions are rethrown rather than handled, so they reach the action's caller.
            throw e;
        }
        #endregion //Protected Overrided

        #region Private Methods

        /// <summary>
        /// 查看用户是否有权限新建项目
        /// </summary>
        /// <returns>是否有权限</returns>
        private bool UserIsAllowedToCreateNewProject()
        {
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.CreateNewProject))
            {
                return true;
            }

            _messageBoxService.Show(TokenBundle.ResourceManager.GetString("CreateProject_Error_UnAllowed"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// 查看项目管理服务是否可用
        /// </summary>
        /// <returns>是否可用</returns>
        private bool ServiceIsAvailable()
        {
            if (ProjectService != null)
            {
                return true;
            }

            _messageBoxService.Show(TokenBundle.ResourceManager.GetString("CreateNewProject_Text_Error") + Environment.NewLine +
                                    TokenBundle.ResourceManager.GetString("ProjectService_Error_NotFound"),
                                    MessageBoxButtons.OK, MessageBoxIcon.None);
            return false;
        }

        private void RunOemStepsAfterProjectCreated()
        {
            // A null result from the locator is skipped, so the custom steps are optional.
            INewProjectCustomSteps steps =
                ServiceLocator.Current.GetInstance<INewProjectCustomSteps>();
            if (steps != null)
            {
                steps.RunCustomStepsAfterCreated();
            }
        }

        /// <summary>
        /// The custom logic and its error message are handed to the executor. When no executor is
        /// resolved, the custom logic does not run at all.
        /// </summary>
        private void SafeRunOemLogic(Action customLogic, string errorMessage)
        {
            IOemLogicExecutor executor =
                ServiceLocator.Current.GetInstance<IOemLogicExecutor>();
            if (executor != null)
            {
                executor.SafeRunOemLogic(customLogic, errorMessage);
            }
        }
        #endregion //Private Methods
    }
}
