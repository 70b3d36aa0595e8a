/*
 * Pastes topology from the clipboard under the active node. Validate accepts clipboard-service
 * data whose DTM type fits the active node or, failing that, a CopyNode on the system clipboard
 * that validates against the project. InvolveClipboard lets the user pick a communication channel
 * through the comm channel selection action. It then pastes through the import manager, updates
 * the child address and selects the pasted node, reporting progress along the way.
 */
using System.ComponentModel.Composition;
using System.Windows.Forms;

using Fdt.Frame.ImportExport;
using MelmeNix.Runtime;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.CopyPaste;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExtendedPasteAction : ClipboardProgressAction
    {
        private readonly IProjectNodeSelectionManager _projectNodeSelectionManager;
        private readonly IClipboardUtility _clipboardUtility;

        [ImportingConstructor]
        public ExtendedPasteAction(IProjectNodeSelectionManager projectNodeSelectionManager, IClipboardUtility clipboardUtility)
            : base(TokenBundle.ResourceManager.GetString(TokenBundle.Application.CopyAndPaste.PasteTopologyOperationTitle), string.Empty)
        {
            _projectNodeSelectionManager = projectNodeSelectionManager;
            _clipboardUtility = clipboardUtility;
        }

        protected override bool Validate()
        {
            var projects = ProjectService;

            if (!projects.IsValidOperationContext(OperationContextEnum.ProjectNode))
            {
                return false;
            }

            if (projects.IsReadonly)
            {
                return false;
            }

            // A busy project service or a missing frame project rejects the paste.
            if (!projects.Busy && (projects.FrameProject != null))
            {
                var root = ClipboardService.Data;

                if (root != null)
                {
                    ITypeInfoProvider typeInfo = projects.GetTypeInfoProvider(root);

                    // When the clipboard data has no type info, the check falls through to the
                    // system clipboard below.
                    if (typeInfo != null)
                    {
                        IProjectNode activeNode = projects.ActiveNode;
                        return projects.ValidateFitDTM(typeInfo, activeNode);
                    }
                }

                IDataObject testdataobject = _clipboardUtility.GetDataObject();

                if (testdataobject == null)
                {
                    return false;
                }

                bool df = testdataobject.GetDataPresent(typeof(CopyNode));

                if (df)
                {
                    CopyNode copyNodes = (CopyNode)testdataobject.GetData(typeof(CopyNode));

                    // in case of no active node, we paste to the root node.
                    bool validpaste;
                    // Without an active node the copy is validated against the root, passed as
                    // null.
                    if (projects.ActiveNode == null)
                    {
                        validpaste = copyNodes.ValidatePaste(base.ProjectService.FrameProject, null);
                    }
                    else
                    {
                        validpaste = copyNodes.ValidatePaste(base.ProjectService.FrameProject, projects.ActiveNode.TopologyNode);
                    }

                    return validpaste;
                }
            }
    
            return false;
        }

        /// <summary>
        /// Only ClipboardService.Data is pasted here. When it is null the method returns after
        /// reporting 30 percent and never reaches 100.
        /// </summary>
        protected override void InvolveClipboard()
        {
            var root = ClipboardService.Data;
            var projects = ProjectService;
            var parent = projects.ActiveNode;

            UpdateProgress(30);

            if (root == null)
            {
                return;
            }

            if ((projects.FrameProject != null) && (projects.FrameProject.DTMs != null))
            {
                UpdateProgress(50);

                var typeInfo = projects.FrameProject.DTMs.GetTypeInfoProvider(root);

                // The channel selection action receives the pasted DTM's required protocols and
                // reports the user's choice or cancellation through args.
                var args = new CommChannelSelectionActionEventArgs(typeInfo.RequiredProtocols);

                BaseAction action = ActionFactory.Instance.CreateAction("actionCommChannelSelect");
                action.CommandHandler(this, args);

                // A cancelled channel selection skips the paste but still ends at 100 percent.
                if (!args.Cancelled)
                {
                    AddProgress(60);
                    var channel = args.CommChannel;

                    var nodebeingpasted = projects.ImportManager.PasteFromClipboard(root, parent, channel, true);

                    UpdateProgress(90);

                    projects.SetNewChildAddressOnFdt2Parent(parent, nodebeingpasted);

                    // The pasted node becomes active only when the selection manager allows an
                    // update now; EnableUpdateActiveNode is then called.
                    if (_projectNodeSelectionManager.CanUpdateActiveNodeNow)
                    {
                        projects.ActiveNode = nodebeingpasted;
                        _projectNodeSelectionManager.EnableUpdateActiveNode();
                    }
                }
            }
            UpdateProgress(100);
        }

        protected override void NotifyUser()
        {
            string failString = TokenBundle.Paste_Error_CantPasteFromClipboard;
            _messageBoxService.Show(failString);
        }

        protected override bool PrepareExecute()
        {
            // Progress is reported before validation, so a failed validation still leaves 15
            // percent reported.
            UpdateProgress(15);

            if (!base.PrepareExecute())
            {
                return false;
            }

            return true;
        }
    }
}
