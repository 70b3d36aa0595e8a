/*
 * Action that takes every leaf DTM of the open project online. IsExecutable requires an opened
 * project and at least one root node. Somewhere in the tree there must also be a node whose state
 * is before Offline in the enum order. The project's node list must be non-empty with no
 * uninstalled DTM. Execute walks the leaves depth-first, shows an indeterminate progress message
 * ending in the DTM tag, and calls GoOnline(ConnectMode.Online) on a proxy disposed after each
 * call.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Fdt.Dtm;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GoOnlineAllDtmsAction : BaseGoOnlineOffAllDtmsAction
    {
        [ImportingConstructor]
        public GoOnlineAllDtmsAction(IFdtProject fdtProject)
            : base(fdtProject)
        {
            Operation = UserAccountOperationEnum.GoOnline;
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

                // Check prerequisites for enabling
                var rootNodes = service.RootNodes;
                // Short-circuit order matters: the tree walk in IsAnyDtmOffline runs only when
                // rootNodes is non-null and non-empty.
                if (rootNodes == null || !rootNodes.Any() || !IsAnyDtmOffline(rootNodes))
                {
                    return false;
                }

                var networkNodes = _fdtProject.Nodes;
                // Checks _fdtProject.Nodes, a different collection from the project service tree
                // used above.
                if (networkNodes == null || !networkNodes.Any() || networkNodes.Any(node => node.IsDtmNotInstalled))
                {
                    return false;
                }

                return true;
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            GoOnlineAllDtms();
        }

        /// <summary>
        /// Returns on the first node below Offline, so the lazy traversal stops without visiting
        /// the rest.
        /// </summary>
        private bool IsAnyDtmOffline(IProjectNode[] nodes)
        {
            foreach (var node in GetAllNodes(nodes, pn => pn.Children))
            {
                if ((int)node.ListItem.DTMState < (int)DTMStateEnum.Offline)
                {
                    return true;
                }
            }
            return false;
        }

        private void GoOnlineAllDtms()
        {
            // A leaf is a node with zero children, so only these are connected; Children must be
            // non-null here because its Length is read.
            var leaves = GetLeafNodes(ProjectService.RootNodes, p => p.Children, p => p.Children.Length == 0);
            foreach (var leaf in leaves)
            {
                if (leaf != null)
                {
                    var dtmTag = leaf.ListItem.TAG;
                    SetIndeterminateMode(_localizeService.GetLocalizedStringByKey(ResourceCategory.ApplicationWindow, "GoOnline_Title_ProgressBar"), _localizeService.GetLocalizedStringByKey(ResourceCategory.ApplicationWindow, "GoOnline_Message_ProgressBar") + dtmTag, true);

                    // Each leaf gets its own proxy, opened and disposed around a single GoOnline
                    // call.
                    using (var proxy = OpenDTMProxy(leaf))
                    {
                        proxy.GoOnline(ConnectMode.Online);
                    }
                }
            }
        }
    }
}
