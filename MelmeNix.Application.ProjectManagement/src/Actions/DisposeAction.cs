/*
 * Shuts down every running DTM of the current frame project and offers a forced shutdown when the
 * normal one fails. Execute reads a force flag from ForceEventArgs and calls the project service's
 * DisposeAllDTMs through DisposeDTMs. That method records which kind of inner exception caused a
 * failure. The force question then states a reason chosen from those records, and declining it
 * ends the action with UserCancel. PrepareExecute checks permission and the service like the
 * project close, switches the progress texts to the close-project ones, and service progress is
 * forwarded while disposal runs.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    /// <summary>
    /// 关闭所有DTM操作
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DisposeAction : CloseBaseAction
    {
        /// <summary>
        /// 操作执行结果
        /// </summary>
        private bool _actionResult;

        /// <summary>
        /// ActiveX DTMs 释放异常
        /// </summary>
        private bool _dtmActiveXDisposeExceptionOcurred;
        /// <summary>
        /// DTMs 断线异常
        /// </summary>
        private bool _dtmOfflineRequestExceptionOcurred;
        /// <summary>
        /// Non-ActiveX DTMs 释放异常
        /// </summary>
        private bool _dtmDisposeExceptionOcurred;

        /// <summary>
        /// 初始化一个DisposeAction实例
        /// </summary>
        /// <param name="title">进度条标题</param>
        /// <param name="label">进度条标签</param>
        public DisposeAction(string title, string label)
            : base(title, label)
        {
            // DTM shutdown is governed by the same CloseProject permission as closing a project.
            Operation = UserAccountOperationEnum.CloseProject;
        }
        /// <summary>
        /// 初始化一个DisposeAction实例
        /// </summary>
        public DisposeAction()
            : this(TokenBundle.ResourceManager.GetString("Progress_Text_CloseTitle"),
                TokenBundle.ResourceManager.GetString("Progress_Text_CloseLabel"))
        {
        }
        /// <summary>
        /// 执行关闭所有DTM
        /// </summary>
        /// <param name="eventArgs">事件参数</param>
        public override void Execute(EventArgs eventArgs)
        {
            // The force flag is read only from a ForceEventArgs; any other argument, or null,
            // leaves it false.
            bool force = false;
            ForceEventArgs fea = eventArgs as ForceEventArgs;
            if (fea != null)
            {
                force = fea.Force;
            }
            IFrameProject project = ProjectService.FrameProject;
            // With no frame project, no DTM collection or no running DTM, nothing is disposed and
            // the result counts as success.
            if (project != null && project.DTMs != null && project.DTMs.HasRunningDtm)
            {
                //尝试关闭所有DTM
                DisposeDTMs(force);
                // Only a failed non-forced attempt leads to the question. A forced attempt that
                // returns always sets the result to true.
                if (!force && !_actionResult)
                {
                    if (UserWantsForceShutdown())
                    {
                        // The forced retry overwrites the earlier false result.
                        DisposeDTMs(true);
                    }
                    else
                    {
                        //用户选择否，直接返回
                        m_exitcode.Failure = Failure.UserCancel;
                        return;
                    }
                }
            }
            else
            {
                _actionResult = true;
            }

            if (!_actionResult)
            {
                throw new Exception(TokenBundle.ResourceManager.GetString("ShutdownDTMs_Text_Exception"));
            }
        }

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="e">异常</param>
        protected override void HandleException(Exception e)
        {
            // Exceptions are rethrown rather than handled, so they reach the action's caller.
            throw e;
        }

        /// <summary>
        /// 为执行准备
        /// </summary>
        /// <returns>成功true,失败false</returns>
        protected override bool PrepareExecute()
        {
            // The exit code is reset before the checks. Permission is checked before the service,
            // so each failure shows a single message.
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

            //将Title和Label的值改为project
            Title = TokenBundle.ResourceManager.GetString("Progress_Text_CloseProjectTitle");
            Label = TokenBundle.ResourceManager.GetString("Progress_Text_CloseProjectLabel");
            return true;
        }

        /// <summary>
        /// 采取询问用户Force完成DTM的关闭操作
        /// </summary>
        /// <returns>确认或否定</returns>
        protected virtual bool UserWantsForceShutdown()
        {
            StandardResourceManager msg = TokenBundle.ResourceManager;

            // The reason starts as the unknown-reason text, and the first flag found set, in the
            // order ActiveX dispose, offline request, dispose, replaces it.
            string reason = msg.GetString("UnknownReason_Text_Error");
            if (_dtmActiveXDisposeExceptionOcurred)
            {
                reason = msg.GetString("ActiveXDispose_Error_Failed");
            }
            else if (_dtmOfflineRequestExceptionOcurred)
            {
                reason = msg.GetString("OfflineRequest_Error_Failed");
            }
            else if (_dtmDisposeExceptionOcurred)
            {
                reason = msg.GetString("Dispose_Error_Failed");
            }


            // The message lists the generic error, the reason and the force question on separate
            // lines; only Yes counts as agreement.
            MessageBoxResult res = _messageBoxService.Show(
                                                            msg.GetString("CurrentOperation_Text_Error") + Environment.NewLine +
                                                            reason + Environment.NewLine +
                                                            msg.GetString("Shutdown_Text_Force")
                                                            , "Shutdown_Text_Force"
                                                            , MessageBoxButtons.YesNo
                                                            , MessageBoxIcon.None);
            return res == MessageBoxResult.Yes;
        }


        /// <summary>
        /// Forwards only updates flagged Show to this action's progress display, without the delay
        /// used by the project close.
        /// </summary>
        private void CloseProgress(object sender, ProgressEventArgs args)
        {
            if (args.Show)
            {
                Progress(Title, args.Progress, Label);
            }
        }


        #region Core Codes

        /// <summary>
        /// 私有关闭所有DTM操作
        /// </summary>
        /// <param name="force">强制</param>
        private void DisposeDTMs(bool force)
        {
            // The handler is attached only around the disposal call. Removing it with a new
            // delegate instance works because delegate equality compares the target and the
            // method.
            ProjectService.Events.Progress += new ProgressEventHandler(CloseProgress);
            if (force)
            {
                // A forced disposal is not wrapped in try: if it returns, it counts as success,
                // and its exceptions propagate.
                ProjectService.DisposeAllDTMs(true);
                _actionResult = true;
            }
            else
            {
                try
                {
                    ProjectService.DisposeAllDTMs(false);
                    _actionResult = true;
                }
                catch (DTMShutdownException ex)
                {
                    // Only DTMShutdownException is caught. The flags reflect the type of its inner
                    // exception, and each assignment overwrites the earlier value.
                    Exception innerEx = ex.InnerException; 
                    if (innerEx != null)
                    {
                        // When the inner exception is null, the flags keep their previous values,
                        // so the reason falls back to unknown unless an earlier attempt set one.
                        _dtmActiveXDisposeExceptionOcurred = innerEx is DTMActiveXDisposeException;
                        _dtmOfflineRequestExceptionOcurred = innerEx is DTMOfflineRequestException;
                        _dtmDisposeExceptionOcurred = innerEx is DTMDisposeException;
                    }
                    _actionResult = false;
                }
            }
            ProjectService.Events.Progress -= new ProgressEventHandler(CloseProgress);
        }


        #endregion //Core Codes
    }
}
