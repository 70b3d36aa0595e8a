/*
 * Shared base for the close-type actions. It provides two checks, each of which shows a message
 * box and returns false when the project service is missing or the current user lacks the
 * CloseProject permission. It also provides an ExitCode object that subclasses fill in. Subclasses
 * run these checks in their preparation step and write m_exitcode.Failure, and callers read it
 * afterwards through IExitCode.
 */
using System;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    public abstract class CloseBaseAction : ProgressAction, IExitCode
    {
        /// <summary>
        /// Created once per instance and never replaced, so the ExitCode property always returns
        /// this object; subclasses change only its Failure.
        /// </summary>
        protected ExitCode m_exitcode = new ExitCode();
        /// <summary>
        /// Initialize a new instance of the <see cref="CloseBaseAction"/> class.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="label">Label.</param>
        public CloseBaseAction(string title, string label)
            : base(title, label)
        {
        }

        /// <summary>
        /// 查看项目管理服务是否可用
        /// </summary>
        /// <returns>是否可用</returns>
        protected virtual bool ServiceIsAvailable()
        {
            if (ProjectService != null)
            {
                return true;
            }

            StandardResourceManager resourceManager = TokenBundle.ResourceManager;
            // The error text puts the generic operation error and the service-not-found message on
            // separate lines, with only an OK button.
            _messageBoxService.Show(resourceManager.GetString("CurrentOperation_Text_Error") + Environment.NewLine +
                                   resourceManager.GetString("ProjectService_Error_NotFound"),
                                   MessageBoxButtons.OK, MessageBoxIcon.None);
            return false;
        }

        /// <summary>
        /// 查看用户是否有权限关闭项目
        /// </summary>
        /// <returns>是否有权限</returns>
        protected virtual bool UserIsAllowedToCloseProject()
        {
            // The permission is checked on each call, so a change in the current user's rights
            // takes effect the next time the action runs.
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.CloseProject))
            {
                return true;
            }

            _messageBoxService.Show(TokenBundle.ResourceManager.GetString("CloseProject_Error_UnAllowed"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        public ExitCode ExitCode { get { return m_exitcode; } }
    }
}
