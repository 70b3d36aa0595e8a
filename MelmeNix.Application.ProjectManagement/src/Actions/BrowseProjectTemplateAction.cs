/*
 * Lets the user pick a project template file in an open-file dialog owned by the main window, then
 * passes the chosen path to the shared Open action. If the dialog is cancelled, nothing is opened.
 * Otherwise a FileOpenEventArgs is built from the dialog's file name and run through
 * IProjectManagementActions.Open, so the real opening work happens in that action and not here.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.FileDialogExtension;
using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs;
using MelmeNix.Application.ProjectManagement.Presentations;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;
using CommonServiceLocator;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    /// <summary>
    /// 浏览项目区块的操作
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseProjectTemplateAction : BaseAction
    {
        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="userAccountService"></param>
        [ImportingConstructor]
        public BrowseProjectTemplateAction(IUserAccountService userAccountService)
            : base(userAccountService)
        {
        }

        /// <summary>
        /// Execute the action
        /// </summary>
        /// <param name="e">The e.</param>
        public override void Execute(EventArgs e)
        {
            // A new dialog is created on every run, and the using block disposes it only after the
            // Open action has returned.
            using (OpenFileDialog openFdg = GuiFactory.GetInstance().CreateProjectTemplateFileOpenDialog())
            {
                IDesktopFrameManager frame = ServiceLocator.Current.GetInstance<IDesktopFrameManager>();
                FileDialogResult res = openFdg.ShowDialog(frame.MainWindow.Window);
                // Only Cancel stops the action; any other dialog result goes on to open the
                // selected file.
                if (res == FileDialogResult.Cancel)
                {
                    return;
                }
                // Only the file name comes from the dialog; both flags are set to false
                // explicitly, so the request does not go to the Open action as a template edit.
                var args = new FileOpenEventArgs
                {
                    FileName = openFdg.FileName,
                    IsEditingProjectTemplate = false,
                    IsFromOldProcess = false
                };
                IProjectManagementActions projectActions =
                    ServiceLocator.Current.GetInstance<IProjectManagementActions>();
                projectActions.Open.ExecuteAction(args);
            }
        }
    }
}
