/*
 * Chooses the bus protocol for a communication channel during a scan and writes the result back
 * into the ProtocolSelectionEventArgs passed to Execute. Execute gets the project node from
 * ScanService, opens a DTM proxy on it and looks up the channel by ChannelId. A single supported
 * protocol is taken directly, and a pair made of the SmartVarId and HartId protocols resolves to
 * HartId without asking the user. Any other set goes to a protocol selection dialog, whose chosen
 * entry or cancellation is recorded on the arguments. Without a project node the protocol is set
 * to Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// MEF exports this action with a NonShared policy, so each import gets its own instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectProtocolAction : BaseAction
    {
        private readonly ScanService _scanService;
        private readonly IDialogService _dialogService;
        
        /// <summary>
        /// The base gets the user account service from the service locator rather than from the
        /// imported parameters, and Operation is set to DTMConnect.
        /// </summary>
        [ImportingConstructor]
        public SelectProtocolAction(
            ScanService scanService,
            IDesktopFrameManager desktopFrameManager,
            IDialogService dialogService)
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {            
            _scanService = scanService;
            _desktopFrameManager = desktopFrameManager;
            Operation = UserAccountOperationEnum.DTMConnect;
            _dialogService = dialogService;
        }

        public override void Execute(EventArgs eventArgs)
        {
            // The cast throws InvalidCastException for any other EventArgs type, and results reach
            // the caller only through this object.
            var protoArgs = (ProtocolSelectionEventArgs)eventArgs;

            var projectNode = ScanService.GetProjectNode();
            if (projectNode != null)
            {
                // The proxy is disposed when the block exits, including on each early return
                // below.
                using (var dtmProxy = OpenDTMProxy(projectNode))
                {
                    var pChannel = dtmProxy.CommChannelInfos.FirstOrDefault(i => i.Id == protoArgs.ChannelId);
                    // An unknown channel id returns without setting BusProtocolId or Canceled.
                    if (pChannel == null)
                    {
                        return;
                    }

                    // ToArray reads the sequence once, so the Length checks and indexing below all
                    // see the same set.
                    var supportedProtocols = pChannel.SupportedProtocols.ToArray();
                    var selectedProtocols = new List<Guid>();
                    // With no supported protocols the arguments are left unchanged.
                    if (supportedProtocols.Length < 1)
                    {
                        return;
                    }
                    
                    if (supportedProtocols.Length == 1)
                    {
                        protoArgs.BusProtocolId = supportedProtocols[0].ProtocolId;
                        return;
                    }
                    
                    // With exactly two protocols, one SmartVarId and one HartId, HartId is chosen
                    // without a dialog; if both entries hold the same id, only one flag is true
                    // and the dialog is shown.
                    if (supportedProtocols.Length == 2)
                    {
                        var protocolA = supportedProtocols[0];
                        var protocolB = supportedProtocols[1];

                        const string SmartVarId = "036D1497-387B-11D4-86E1-00E0987270B9";
                        const string HartId = "036D1499-387B-11D4-86E1-00E0987270B9";
                        var isSmartVar = protocolA.ProtocolId.CompareTo(new Guid(SmartVarId)) == 0 ||
                                          protocolB.ProtocolId.CompareTo(new Guid(SmartVarId)) == 0;
                        var isHart = protocolA.ProtocolId.CompareTo(new Guid(HartId)) == 0  ||
                                        protocolB.ProtocolId.CompareTo(new Guid(HartId)) == 0;
                        if (isSmartVar & isHart)
                        {
                            protoArgs.BusProtocolId = new Guid(HartId);
                            return;
                        }
                    }

                    // The view model is resolved by the name "ProtocolSelectionDialog", and
                    // selectedProtocols is passed in and read back after the dialog closes.
                    var protocolSelectionDialogViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("ProtocolSelectionDialog");
                    // When a network is being created, the project node's TAG is passed to the
                    // dialog as well.
                    if (protoArgs.CreateNetwork)
                    {
                        protocolSelectionDialogViewModel.Initialize(supportedProtocols, selectedProtocols, protoArgs.ChannelId, projectNode.ListItem.TAG);
                    }
                    else
                    {
                        protocolSelectionDialogViewModel.Initialize(supportedProtocols, selectedProtocols, protoArgs.ChannelId);
                    }

                    _dialogService.ShowDialog(protocolSelectionDialogViewModel);

                    // Comparing with true treats a null DialogResult as cancel; on accept, First
                    // throws if the dialog left the list empty.
                    if (protocolSelectionDialogViewModel.DialogResult == true)
                    {
                        protoArgs.BusProtocolId = selectedProtocols.First();
                    }
                    else
                    {
                        protoArgs.Canceled = true;
                    }
                }
            }
            else
            {
                // Without a project node the protocol becomes Guid.Empty, and Canceled is left as
                // it was.
                protoArgs.BusProtocolId = Guid.Empty;
            }
        }

        private ScanService ScanService
        {
            get { return _scanService; }
        }
    }
}
