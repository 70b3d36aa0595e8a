/*
 * Lets the user choose a communication channel for a device and returns the choice through the
 * event args rather than a return value. Callers create it through ActionFactory and pass
 * CommChannelSelectionActionEventArgs carrying the required protocols. Afterwards they read
 * CommChannel and Cancelled from those args. The channel list comes from a named dialog view model
 * that receives the catalogue and a proxy for the active node's DTM.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using CommonServiceLocator;
using System.Collections;
using IFrameProject = MelmeNix.Runtime.IFrameProject;
using IDTMCatalogue = MelmeNix.Runtime.IDTMCatalogue;
using IDTMListItem = MelmeNix.Runtime.IDTMListItem;
using IDTMProxy = MelmeNix.Runtime.IDTMProxy;
using DTMStateEnum = MelmeNix.Runtime.DTMStateEnum;
using ILinkingDTMListItem = MelmeNix.Runtime.ILinkingDTMListItem;
using DataAccessModeEnum = MelmeNix.Runtime.DataAccessModeEnum;
using DTMIdentificationStateEnum = MelmeNix.Runtime.DTMIdentificationStateEnum;
using ITypeInfoProvider = MelmeNix.Runtime.ITypeInfoProvider;
using GenericActionHandler = MelmeNix.Runtime.GenericActionHandler;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CommChannelSelectionAction : BaseAction
    {
        private IDtmCatalogueService _dtmCatalogueService;

        [ImportingConstructor]
        public CommChannelSelectionAction(IDtmCatalogueService dtmCatalogueService)
            : base(CommonServiceLocator.ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            _dtmCatalogueService = dtmCatalogueService;
        }

        public override void Execute(System.EventArgs eventArgs)
        {
            var argsObj = (CommChannelSelectionActionEventArgs) eventArgs;
            // The cast throws if another EventArgs type is passed. Cancelled starts as true, so
            // any path that does not reach an explicit success leaves the caller adding nothing.
            argsObj.Cancelled = true;

            IProjectNode activeNode = null;
            if (ProjectService != null)
                activeNode = ProjectService.ActiveNode;

            // With no active node there is nothing to query, so the result is not cancelled and
            // the channel is null.
            if (activeNode == null)
            {
                argsObj.CommChannel = null;
                argsObj.Cancelled = false;
                return;
            }
            using (IDTMProxy dtmProxy = OpenDTMProxy(activeNode))
            {
                var vm = ServiceLocator.Current.GetInstance<IDialogViewModel>("DTMChannelSelectionDialog");
                var selectAction = new ArrayList();
                // Initialize receives selectAction to fill with the choice. If Initialize already
                // sets DialogResult, no dialog is shown.
                vm.Initialize(_dtmCatalogueService.Catalogue, dtmProxy, argsObj.RequiredProtocols, selectAction);
                if (vm.DialogResult == null)
                {
                    var ds = ServiceLocator.Current.GetInstance<IDialogService>();
                    ds.ShowDialog(vm);
                }
                // true takes the first selectAction entry as the channel. false shows the
                // CommChannel_Error_SelectionNoMatch warning and stays cancelled. null leaves
                // Cancelled true with no message.
                if (vm.DialogResult == true)
                {
                    argsObj.CommChannel = selectAction[0] as string;
                    argsObj.Cancelled = false;
                }
                else if (vm.DialogResult == false)
                {
                    string text = TokenBundle.ResourceManager.GetString("CommChannel_Error_SelectionNoMatch");
                    _messageBoxService.Show(text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
