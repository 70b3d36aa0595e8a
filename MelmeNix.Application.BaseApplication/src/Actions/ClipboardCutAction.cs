/*
 * Cuts the active project node to the clipboard. Validate allows it only in an edit operation
 * context on a project that is not read-only, with an active leaf node, when neither the project
 * service nor the node is busy. InvolveClipboard first exports the node into the clipboard data
 * and then runs the remove-device action, so the node is deleted only after its copy is stored.
 * NotifyUser shows the localized error for a cut that cannot be done.
 */
using System;
using System.ComponentModel.Composition;

using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Action to cut devices to clipboard
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ClipboardCutAction : ClipboardAction
    {
        #region Constructors

        [ImportingConstructor]
        public ClipboardCutAction(IWindowsManagerService windowsManagerService)
        {
            this.Operation = UserAccountOperationEnum.CutCopy;
        }
        #endregion Constructors 

        #region CommandAction Members

        public override bool CanExecute(EventArgs eventArgs)
        {
            return this.IsExecutable;
        }

        protected override bool Validate()
        {
            var projectService = this.ProjectService;
            var isValid = projectService.IsValidOperationContext(OperationContextEnum.Edit);
            if (!isValid)
            {
                return false;
            }
            var isReadOnly = projectService.IsReadonly;
            if (isReadOnly)
            {
                return false;
            }
            var selectedNode = projectService.ActiveNode;
            // Only a node without children can be cut; a null active node also fails here.
            return selectedNode != null && (!projectService.Busy && !this.IsBusy(selectedNode) && selectedNode.Children.Length == 0);
        }

        protected override void InvolveClipboard()
        {
            var projectService = this.ProjectService;
            var selectedNode = projectService.ActiveNode;
            // The export must happen before the removal below, because removal takes the node out
            // of the project.
            ClipboardService.Data = projectService.ExportManager.CopyToClipboard(selectedNode);

            // Deletion is delegated to the registered remove-device action and is handed this
            // action as the sender.
            var removeDeviceAction = ActionFactory.Instance.CreateAction("actionRemoveDevice");
            removeDeviceAction.CommandHandler(this, null);
        }

        protected override void NotifyUser()
        {
            var message = TokenBundle.ResourceManager.GetString("Cut_Error_CantCutToClipboard");
            this._messageBoxService.Show(message);
        }
        #endregion CommandAction Members
    }
}
