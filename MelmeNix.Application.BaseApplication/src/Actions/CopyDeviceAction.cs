/*
 * Copies a device node to a destination. The source is copied through the export manager, a comm
 * channel is chosen for the copy's type, and a new DTM of that type is added under the
 * destination. The class is marked NonShared, so a MEF container builds a new instance for each
 * request.
 */
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Services;
using System;
using System.ComponentModel.Composition;
using Fdt.Frame.ImportExport;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyDeviceAction : DeviceAction
    {
        public override void Execute(EventArgs eventArgs)
        {
            var dae = (DeviceActionEventArgs) eventArgs;
            IProjectService ps = ProjectService;
            // The clipboard copy happens before the frame project check, so it runs even when no
            // frame project or DTM list is present.
            DtmNode clonedNode = ps.ExportManager.CopyToClipboard(dae.SourceNode);
            if ((ps.FrameProject != null) && (ps.FrameProject.DTMs != null))
            {
                ITypeInfoProvider typeInfoProvider = ps.FrameProject.DTMs.GetTypeInfoProvider(clonedNode);
                var channelSelectionEventArgs = new CommChannelSelectionActionEventArgs(typeInfoProvider.RequiredProtocols);
                BaseAction channelSelectionAction = ActionFactory.Instance.CreateAction(ActionFactory.CommChannelSelect);
                channelSelectionAction.CommandHandler(this, channelSelectionEventArgs);
                // A cancelled selection adds nothing. dae.Validate is passed through to AddDTM
                // unchanged.
                if (channelSelectionEventArgs.Cancelled == false)
                {
                    string commChannel = channelSelectionEventArgs.CommChannel;
                    ps.AddDTM(typeInfoProvider, dae.DestinationNode, commChannel, dae.Validate);
                }
            }
        }

        protected override bool IsExecutable
        {
            get
            {
                if (ProjectService.IsValidOperationContext(OperationContextEnum.NetworkView) == false)
                    return false;

                // Enabled is required in addition to the base checks.
                return base.IsExecutable && Enabled;
            }
        }
    }
}
