/*
 * Adds a device type picked from the catalogue to the project network. Execute reads the type from
 * DTMDeviceTypeInfoEventArgs and runs the comm channel selection action with the type's required
 * protocols. It then adds the DTM under the active node on the chosen channel and adjusts the
 * active node through the injected selection manager. IsExecutable limits the action to the
 * network view of an open project in device data access mode.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Model;
using Fdt.Dtm;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AddCatalogueDeviceAction : DeviceAction
    {
        private readonly IProjectNodeSelectionManager _projectNodeSelectionManager;

        /// <summary>
        /// Operation ties the action to the AddDevice user right. OnUpdateState is called once here
        /// so the state is computed at construction, not only on the first active node change.
        /// </summary>
        [ImportingConstructor]
        public AddCatalogueDeviceAction(IProjectNodeSelectionManager projectNodeSelectionManager)
        {
            this._projectNodeSelectionManager = projectNodeSelectionManager;
            Operation = UserAccountOperationEnum.AddDevice;
            OnUpdateState(this, null);
        }

        protected override bool IsExecutable
        {
            get
            {
                IProjectService projectService = ProjectService;

                if (projectService.IsValidOperationContext(OperationContextEnum.NetworkView) == false)
                    return false;

                IFrameProject frameProject = projectService.FrameProject;

                if (frameProject == null)
                    return false;
                if (frameProject.DataAccessMode != DataAccessModeEnum.Device)
                    return false;


                return base.IsExecutable;
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            DTMDeviceTypeInfoEventArgs typeInfoEventArgs = eventArgs as DTMDeviceTypeInfoEventArgs;
            // Any other EventArgs type makes Execute do nothing.
            if (typeInfoEventArgs != null)
            {
                ITypeInfoProvider typeInfo = typeInfoEventArgs.DeviceTypeInfo;
                var channelSelectionEventArgs = new CommChannelSelectionActionEventArgs(typeInfo.RequiredProtocols);
                BaseAction channelSelectionAction = ActionFactory.Instance.CreateAction(ActionFactory.CommChannelSelect);
                channelSelectionAction.CommandHandler(this, channelSelectionEventArgs);
                // A cancelled selection adds nothing. With no active node, the selection action
                // returns not cancelled with a null channel.
                if (!channelSelectionEventArgs.Cancelled)
                {
                    string commChannel = channelSelectionEventArgs.CommChannel;
                    IProjectService projectService = ProjectService;
                    IProjectNode parent = projectService.ActiveNode;
                    // ProjectAlreadyClosedException from these calls is swallowed. A closed
                    // project therefore ends the action quietly and skips the remaining steps,
                    // including EnableUpdateActiveNode.
                    try
                    {
                        // The new node's address on an FDT2 parent is set right after the node is
                        // added under that parent.
                        IProjectNode activeNode = projectService.AddDTM(typeInfo, parent, commChannel, true);
                        projectService.SetNewChildAddressOnFdt2Parent(parent, activeNode);
                        // Only for Fdt1 and Fdt2Gateway types does the new node become active; for
                        // other types the parent stays active. EnableUpdateActiveNode runs
                        // afterwards whether or not this update took place.
                        if (_projectNodeSelectionManager.CanUpdateActiveNodeNow)
                        {
                            if (typeInfo.DTMType == DtmCategory.Fdt1 || typeInfo.DTMType == DtmCategory.Fdt2Gateway)
                                projectService.ActiveNode = activeNode;
                            else
                                projectService.ActiveNode = parent;
                        }
                        _projectNodeSelectionManager.EnableUpdateActiveNode();
                    }
                    catch (ProjectAlreadyClosedException) { }
                }
            }
        }
    }
}
