/*
 * Action that takes the DTMs under the project's root nodes offline. It is enabled only when a
 * project is open and every node in the tree has an installed DTM whose state is Offline or later
 * in the enum order. Execute visits each root node, shows an indeterminate progress message ending
 * in the DTM tag, and calls GoOffline(false) on a proxy that is disposed right after.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GoOfflineAllDtmsAction : BaseGoOnlineOffAllDtmsAction
    {
        [ImportingConstructor]
        public GoOfflineAllDtmsAction(IFdtProject fdtProject)
            : base(fdtProject)
        {
            Operation = UserAccountOperationEnum.GoOffline;
        }

        protected override bool IsExecutable
        {
            get
            {
                var service = ProjectService;
                if (!service.IsValidOperationContext(OperationContextEnum.ProjectOpened))
                {
                    return false;
                }

                var allNodes = GetAllNodes(service.RootNodes, p => p.Children);
                // Relies on the numeric order of DTMStateEnum; All returns true for an empty tree,
                // so a project with no nodes enables the action.
                return allNodes.All(node =>
                    node.ListItem.DTMState != DTMStateEnum.DtmNotInstalled &&
                    (int) node.ListItem.DTMState >= (int) DTMStateEnum.Offline);
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            GoOfflineAllDtms();
        }

        private void GoOfflineAllDtms()
        {
            // Only root nodes are visited here, not their children.
            foreach (var child in ProjectService.RootNodes)
            {
                if (child != null)
                {
                    var dtmTag = child.ListItem.TAG;
                    SetIndeterminateMode(_localizeService.GetLocalizedStringByKey(ResourceCategory.ApplicationWindow, "GoOffline_Title_ProgressBar"), _localizeService.GetLocalizedStringByKey(ResourceCategory.ApplicationWindow, "GoOffline_Message_ProgressBar") + dtmTag, true);

                    // The proxy is disposed after each GoOffline call, before the next root is
                    // processed.
                    using (var proxy = OpenDTMProxy(child))
                    {
                        proxy.GoOffline(false);
                    }
                }
            }
        }
    }
}
