/*
 * Runs one DTM function from a context menu entry. The class is NonShared, so each entry gets its
 * own instance, which Initialize fills with the id, toggle flag and function item. Execute then
 * either brings an already open window for that function to the front, or opens a DTM proxy for
 * the active node and executes the function.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DTMContextMenuEntryAction : BaseAction
    {
        private bool _isToggleable;
        private bool _wouldBeDisabledActually;
        private BaseAppEnvironmentGui _baseAppEnvironmentGui;

        [ImportingConstructor]
        public DTMContextMenuEntryAction(BaseAppEnvironmentGui baseAppEnvironmentGui)
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            _baseAppEnvironmentGui = baseAppEnvironmentGui;
        }

        public override string ActionID { get; set; }

        /// <summary>
        /// Must be called before Execute, because ActionID and FunctionItem are set only here.
        /// </summary>
        public void Initialize(string actionId, bool isToggleable, bool wouldBeDisabledActually, Fdt.Dtm.Functions.FunctionItem functionItem)
        {
            _isToggleable = isToggleable;
            _wouldBeDisabledActually = wouldBeDisabledActually;
            FunctionItem = functionItem;
            ActionID = actionId;
        }

        public override bool IsToggleable
        {
            get
            {
                return _isToggleable;
            }
        }

        private Fdt.Dtm.Functions.FunctionItem FunctionItem { get; set; }

        public override void Execute(EventArgs eventArgs)
        {
            if (ProjectService == null)
                return;

            IProjectNode networkNode = ProjectService.ActiveNode;
            if (networkNode == null)
            {
                return;
            }

            IDTMListItem dtmListItem = networkNode.ListItem;

            // When this flag is set, a window already open for this DTM and ActionID is brought to
            // the front instead of running the function again. If BringWindowToFront returns
            // false, execution continues.
            if (_wouldBeDisabledActually)
            {
                if (_baseAppEnvironmentGui.BringWindowToFront(dtmListItem.DTMID, ActionID))
                {
                    return;
                }
            }

            // The proxy is disposed as soon as ExecuteFunction returns.
            using (IDTMProxy proxy = OpenDTMProxy(networkNode))
            {
                proxy.ExecuteFunction(FunctionItem);
            }
        }
    }
}
