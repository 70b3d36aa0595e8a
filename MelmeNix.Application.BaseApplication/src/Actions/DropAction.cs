/*
 * Handles a drop in the network view by handing it to the move or copy action chosen by the drop's
 * IsMove flag.
 */
using MelmeNix.Application.FoundationObjects.Actions;
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DropAction : DeviceAction
    {
        public override void Execute(System.EventArgs eventArgs)
        {
            var dea = (DropActionEventArgs) eventArgs;

            // A drop whose source node is in a busy DTM state is ignored.
            if (IsBusy(dea.SourceNode))
            {
                return;
            }

            // The same args are forwarded, and CopyDeviceAction reads them as
            // DeviceActionEventArgs for source, destination and Validate.
            string actionID = dea.IsMove ? ActionFactory.MoveDevice : ActionFactory.CopyDevice;
            BaseAction action = ActionFactory.Instance.CreateAction(actionID);
            action.CommandHandler(this, dea);
        }

        protected override bool IsExecutable
        {
            get
            {
                if (ProjectService.IsValidOperationContext(OperationContextEnum.NetworkView) == false)
                    return false;

                return base.IsExecutable;
            }
        }
    }
}
