/*
 * Closes the current project, first offering to save it when it has unsaved changes. Execute asks
 * about saving, shuts down running DTMs through a CloseNew sub-action, and asks again if the
 * project is still dirty afterwards. It then runs a Save or SaveAs sub-action and closes the
 * project, offering a forced close when a normal close fails. PrepareExecute resets the exit code
 * and checks permission and service availability. Each user cancel or failed step is stored in
 * m_exitcode.Failure for callers reading IExitCode, and sub-actions are attached as weighted
 * sub-progress steps.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ProjectManagement.Data;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    /// <summary>
    /// 关闭项目操作
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CloseProjectAction : CloseBaseAction
    {
        /// <summary>
        /// 操作执行结果
        /// </summary>
        private bool _actionResult;

        /// <summary>
        /// 初始化一个CloseProjectAction实例
        /// </summary>
        /// <param name="title">进度条标题</param>
        /// <param name="label">进度条标签</param>
        public CloseProjectAction(string title, string label)
            : base(title, label)
        {
            // Ties the action to the CloseProject user-account operation; the parameterless
            // constructor chains here with the progress title and label read from resources.
            Operation = UserAccountOperationEnum.CloseProject;
        }

        /// <summary>
        /// 初始化一个CloseProjectAction实例
        /// </summary>
        public CloseProjectAction() : this(TokenBundle.ResourceManager.GetString("Progress_Text_CloseProjectTitle"),
                TokenBundle.ResourceManager.GetString("Progress_Text_CloseProjectLabel"))
        {
            Operation = UserAccountOperationEnum.CloseProject;
        }

        /// <summary>
        /// 执行关闭项目
        /// </summary>
        /// <param name="eventArgs">事件参数</param>
        public override void Execute(EventArgs eventArgs)
        {
            // The force flag is read only from a ForceEventArgs; any other argument type, or null,
            // leaves it false.
            bool force = false;
            var fea = eventArgs as ForceEventArgs;
            if (fea != null)
            {
                force = fea.Force;
            }
            // The save question comes before the DTM shutdown, so choosing Cancel ends the action
            // with UserCancel before any DTM is touched.
            SaveDialogResult saveAsResult = AskForSaveOrSaveAsIfRequired();
            if (saveAsResult == SaveDialogResult.Canceled)
            {
                m_exitcode.Failure = Failure.UserCancel;
                return;
            }

            //dispose all dtms run by current context
            if (!DisposeDtmsInProject(eventArgs))
            {
                // The shutdown step has already copied its failure code into m_exitcode, so the
                // action just stops.
                return;
            }

            //该语句是为了当执行去dtm关闭动作之后，项目会变成脏数据，提示会变成不保存退出
            if (ProjectService.IsDirty && saveAsResult == 0)
            {
                // The second question replaces the first answer, which only happens when the
                // project is dirty again after the DTM shutdown.
                saveAsResult = AskForSaveOrSaveAsIfRequired();
            }

            // projectSaved stays null when no save was chosen (NotSave or NotAsked), and null does
            // not stop the close.
            bool? projectSaved = null;
            if (saveAsResult == SaveDialogResult.Save)
            {
                projectSaved = SaveProject();
            }
            else if (saveAsResult == SaveDialogResult.SaveAs)
            {
                projectSaved = SaveAsProject();
            }

            // On a bool? this comparison is true only for an explicit false, so a null from
            // SaveProject also lets the close go ahead.
            if (projectSaved == false)
            {
                m_exitcode.Failure = Failure.UserCancel;
                return;
            }

            //close project if could
            CloseProject(force);

        }

        /// <summary>
        /// Dispose all dtms in project
        /// </summary>
        /// <returns>result</returns>
        private bool DisposeDtmsInProject(EventArgs eventArgs)
        {
            IFrameProject project = ProjectService.FrameProject;
            // With no frame project, no DTM collection or no running DTM, nothing is shut down and
            // the step counts as success.
            if (project != null && project.DTMs != null && project.DTMs.HasRunningDtm)
            {
                // The CloseNew command creates the shutdown action. It gets 0.2 of the progress
                // weight and receives the same event args, so a ForceEventArgs reaches it as well.
                BaseAction shutdownAction = ActionFactory.GetInstance().CreateAction(Commands.CloseNew);
                AddSubProgressAction((ProgressAction)shutdownAction, 0.2F);
                shutdownAction.CommandHandler(this,eventArgs);

                // A sub-action that does not implement IExitCode is treated as successful.
                IExitCode exitCode = shutdownAction as IExitCode;
                if (exitCode != null && !exitCode.ExitCode.Success)
                {
                    m_exitcode.Failure = exitCode.ExitCode.Failure;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 关闭项目
        /// </summary>
        /// <param name="force">强制</param>
        private void CloseProject(bool force)
        {
            CloseProjectCore(force);
            // A normal close is tried first. Only a failed normal close leads to the force
            // question; a close that was forced from the start never asks.
            if (!force && !_actionResult)
            {
                if (AskUserForForcingClosure())
                {
                    // If the user agrees, a forced close is tried. If that also fails, only an
                    // error message is shown and the exit code is left as it was.
                    CloseProjectCore(true);
                    if (!_actionResult)
                    {
                        string message = TokenBundle.ResourceManager.GetString("CloseProject_Text_Error");
                        _messageBoxService.Show(message);
                    }
                }
                else
                {
                    // Declining the forced close is recorded as UserCancel.
                    m_exitcode.Failure = Failure.UserCancel;
                }
            }
        }

        /// <summary>
        /// 查看是否要保存或另存
        /// </summary>
        private SaveDialogResult AskForSaveOrSaveAsIfRequired()
        {
            // Ask user to save project if exists and is dirty - as a new project
            if (ProjectService.IsNew && ProjectService.IsDirty)
            {
                // A new dirty project is always offered save-as, even when read-only. An opened
                // project is asked only when it is dirty and not read-only, so a read-only opened
                // project returns NotAsked.
                return AskUserForSaveAs();
            }
            // Ask user to save project if dirty - as a opened project
            if (ProjectService.IsDirty && !ProjectService.IsReadonly)
            {
                return AskUserForSave();
            }

            return SaveDialogResult.NotAsked;
        }

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="e">异常</param>
        protected override void HandleException(Exception e)
        {
            // Exceptions are rethrown rather than handled, so they leave the action and reach its
            // caller.
            throw e;
        }

        /// <summary>
        /// 为执行准备
        /// </summary>
        /// <returns>成功true,失败false</returns>
        protected override bool PrepareExecute()
        {
            // The exit code is reset before the checks so that only this run's failure remains.
            // Permission is checked before service availability, so each failure shows just one
            // message.
            m_exitcode.Failure = Failure.None;
            if (!UserIsAllowedToCloseProject())
            {
                m_exitcode.Failure = Failure.UserNotAllowed;
                return false;
            }

            if (!ServiceIsAvailable())
            {
                m_exitcode.Failure = Failure.ServiceNotAvailable;
                return false;
            }


            return true;
        }


        /// <summary>
        /// 询问用户是否强制关闭项目
        /// </summary>
        /// <returns>强制true,否则false</returns>
        private static bool AskUserForForcingClosure()
        {
            StandardResourceManager msg = TokenBundle.ResourceManager;
            // This method is static, so it resolves the message box service from the locator
            // instead of using the instance field.
            IMessageBoxService service = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxService>();
            MessageBoxResult res = service.Show(msg.GetString("CloseProject_Text_Error") + Environment.NewLine +
                                                msg.GetString("CloseProject_Text_Force"),
                                                MessageBoxButtons.YesNo, MessageBoxIcon.None);
            return res == MessageBoxResult.Yes;
        }

        /// <summary>
        /// 询问是否要保存项目
        /// </summary>
        /// <returns>SaveDialogResult</returns>
        private SaveDialogResult AskUserForSave()
        {
            // Without the SaveProject permission the user is offered save-as instead. Without that
            // permission as well, NotSave is returned and the close goes ahead without saving.
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.SaveProject))
            {
                StandardResourceManager msg = TokenBundle.ResourceManager;
                // The caption is passed as the resource key string itself. Yes maps to Save, No to
                // NotSave, and any other result to Canceled.
                MessageBoxResult res = _messageBoxService.Show(msg.GetString("UnsavedProject_Text_Error") + Environment.NewLine +
                                                               msg.GetString("Save_Text_Perform"), "UnsavedProject_Text_Error",
                                                               MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (res == MessageBoxResult.Yes)
                {
                    return SaveDialogResult.Save;
                }
                if (res == MessageBoxResult.No)
                {
                    return SaveDialogResult.NotSave;
                }
                return SaveDialogResult.Canceled;
            }
            return AskUserForSaveAs();
        }

        /// <summary>
        /// 询问是否另存为
        /// </summary>
        /// <returns></returns>
        private SaveDialogResult AskUserForSaveAs()
        {
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.SaveAsProject))
            {
                // This shows the same prompt as AskUserForSave, but here Yes maps to SaveAs.
                MessageBoxResult res = _messageBoxService.Show(TokenBundle.ResourceManager.GetString("UnsavedProject_Text_Error") + Environment.NewLine +
                                                               TokenBundle.ResourceManager.GetString("Save_Text_Perform"), "UnsavedProject_Text_Error",
                                                               MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (res == MessageBoxResult.Yes)
                {
                    return SaveDialogResult.SaveAs;
                }
                if (res == MessageBoxResult.No)
                {
                    return SaveDialogResult.NotSave;
                }
                return SaveDialogResult.Canceled;
            }
            return SaveDialogResult.NotSave;
        }

        /// <summary>
        /// 保存项目
        /// </summary>
        /// <returns>是否已经保存成功</returns>
        private bool? SaveProject()
        {
            // When the read-only helper reports read-only, a save request runs SaveAs instead,
            // because a plain save is not used in that case.
            string saveActionName = ReadOnlyHelper.GetInstance().Readonly ? Commands.SaveAs : Commands.Save;
            BaseAction saveAction = ActionFactory.GetInstance().CreateAction(saveActionName);
            
            // Each save sub-action gets 0.3 of the progress weight and runs with empty event args.
            AddSubProgressAction((ProgressAction)saveAction, 0.3f);
            saveAction.CommandHandler(this, new EventArgs());
            // A plain Save is counted as done without checking its outcome. Only the SaveAs path
            // reports IsDone, and a non-SaveAsAction gives null.
            if (saveActionName == Commands.Save)
            {
                return true;
            }
            var sa = saveAction as SaveAsAction;
            return sa?.IsDone;
        }
        

        /// <summary>
        /// 另存项目
        /// </summary>
        /// <returns>是否已经另存成功</returns>
        private bool SaveAsProject()
        {
            BaseAction saveAsAction = ActionFactory.GetInstance().CreateAction(Commands.SaveAs);
            AddSubProgressAction((ProgressAction)saveAsAction, 0.3f);
            saveAsAction.CommandHandler(this,new EventArgs());

            // IsDone is false when the save-as did not complete, and Execute then records
            // UserCancel.
            var sa = saveAsAction as SaveAsAction;
            return sa.IsDone;
        }

        /// <summary>
        /// 关闭项目时进度条更新进度
        /// </summary>
        /// <param name="sender">监听者</param>
        /// <param name="args">进度参数</param>
        private void CloseProgress(object sender, ProgressEventArgs args)
        {
            // Only updates flagged Show are forwarded. Each forwarded update blocks the calling
            // thread for 10 ms after reporting.
            if (args.Show)
            {
                Progress(Title, args.Progress, Label);
                System.Threading.Thread.Sleep(10);
            }
        }


        #region Core Codes

        /// <summary>
        /// 私有关闭项目操作
        /// </summary>
        /// <param name="force">强制</param>
        private void CloseProjectCore(bool force)
        {
            // The handler is attached only for the duration of one close call. Removing it with a
            // new delegate instance works because delegate equality compares the target and the
            // method.
            ProjectService.Events.Progress += new ProgressEventHandler(CloseProgress);
            if (force)
            {
                // A forced close is not wrapped in try, so its exceptions propagate. A normal
                // close turns any exception into false so that CloseProject can offer forcing.
                _actionResult =  ProjectService.CloseProject(true);
            }
            else
            {
                try
                {
                     _actionResult = ProjectService.CloseProject(false);
                }
                catch (Exception)
                {
                    _actionResult = false;
                }
            }
            ProjectService.Events.Progress -= new ProgressEventHandler(CloseProgress);
        }


        #endregion //Core Codes
    }
}
