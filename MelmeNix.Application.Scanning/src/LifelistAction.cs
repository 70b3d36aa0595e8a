/*
 * Runs a live list scan: the user first picks which communication channels of the selected driver
 * node to scan, then a bus protocol for each. Execute goes online, runs the channel scan action
 * for each chosen channel with its protocol, and matches each result against the catalogue through
 * the FDT3 or FDT2 path depending on proxy type. Any matches are shown in a dialog. Only when the
 * user confirms with OK are the kept devices handed to the add-to-topology action, and DtmOpened
 * keeps the enabled state current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Fdt.Communication;
using Fdt.Datatypes;
using CommonServiceLocator;
using MelmeNix.Application.Base.Infrastructure;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.Presentations;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Scanning.Actions;
using MelmeNix.Application.Scanning.Presentations;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using FdtDtmIpc;
using Fdt.Dtm;

namespace MelmeNix.Application.Scanning
{
  /// <summary>
  /// Exported under its own type with NonShared creation, so each import gets a fresh instance with
  /// its own per-run fields.
  /// </summary>
  [Export(typeof(LifelistAction))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class LifelistAction : BaseAction
  {
    private readonly IProjectActiveNodeService _projectActiveNodeService;
    private StandardResourceManager _standardResourceManager;
    /// <summary>
    /// Protocol for each chosen channel, in the same order as the channel ids from GetUserInput.
    /// </summary>
    private List<Guid> _protocolIDs;
    /// <summary>
    /// One MatchingResults entry per channel whose scan returned a result.
    /// </summary>
    private ArrayList  _matchingResults;
    /// <summary>
    /// Index of the next protocol to hand out; PrepareRequest advances it by one per call.
    /// </summary>
    private int        _protocolIndex;
    private ScanService _scanService;

    /// <summary>
    /// Subscribes to DtmOpened, so the service keeps a reference to this instance until Dispose
    /// removes the handler.
    /// </summary>
    [ImportingConstructor]
    public LifelistAction(ScanService                           scanService
                        , IDesktopFrameManager                  desktopFrameManager
                        , IProjectActiveNodeService             projectActiveNodeService)
      : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
    {
      _desktopFrameManager = desktopFrameManager;
      _scanService         = scanService;
      _standardResourceManager = TokenBundle.ResourceManager;
      _projectActiveNodeService = projectActiveNodeService;
      Operation = UserAccountOperationEnum.ProjectScanNetwork;
      RegisterEvents();
    }

    #region Overrides of BaseAction

    /// <summary>
    /// Update commandhandler executable status.
    /// </summary>
    protected override bool IsExecutable
    {
      get
      {
        IProjectService projectService = ProjectService;

        // The conditions match those of CreateNetworkAction, checked in a slightly different
        // order; any failing check disables the action.
        if (!projectService.IsValidOperationContext(OperationContextEnum.OfflineMode)) return false;

        if (projectService.IsProjectAvailable == false)
        {
          return false;
        }

        if (!projectService.IsValidOperationContext(OperationContextEnum.IsNewProject)) return false;

        IProjectNode selectedNode = projectService.ActiveNode;
        if (selectedNode == null)
          return false;

        var project = projectService.FrameProject;
        if (project == null || project.DataAccessMode != DataAccessModeEnum.Online)
        {
          return false;
        }

        if (projectService.IsReadonly)
        {
          return false;
        }

        // Only protocol driver and gateway driver nodes can be scanned.
        var categoryType = selectedNode.ListItem.DTMTypeInfo.DTMType;
        return (categoryType == DtmCategory.DeviceProtocolDriver || categoryType == DtmCategory.GatewayDriver);
      }
    }

    /// <summary>
    /// The live list: scans the channels and protocols the user picks, matches the devices found
    /// against the catalogue and shows them; the devices the user keeps are added to the topology.
    /// </summary>
    public override void Execute(EventArgs eventArgs)
    {
      // Clears the protocols, index and results left from an earlier run.
      InitialiseMembers();
      ArrayList channelIDs = new ArrayList();
      // Returns without going online if the user cancels channel or protocol selection.
      if (!GetUserInput(channelIDs))
        return;

      IProjectNode node = _scanService.GetProjectNode();
      using (IDTMProxy dtmProxy = _scanService.GetDTMProxy())
      {
        // Scanning needs an online DTM; the using block disposes the proxy after all channels are
        // scanned.
        if (!dtmProxy.IsOnline)
          dtmProxy.GoOnline(ConnectMode.Online);

        var channels = new List<ICommChannelProxy>(dtmProxy.CommChannels);
        foreach (string channelId in channelIDs)
        {
          // Find returns null when no channel has this id, and that null proxy is passed on in the
          // scan arguments.
          ICommChannelProxy proxy = channels.Find(channel => channel.ChannelID == channelId);
          // Consumes the next protocol, pairing the i-th chosen channel with the i-th chosen
          // protocol.
          ScanActionEventArgs args = MakeEventArgs(proxy, dtmProxy);
          ActionFactory.GetInstance().CreateAction(ActionFactory.ChannelScan).CommandHandler(this, args);
          // A cancelled scan ends the run with nothing shown or added.
          if (args.Canceled)
            return;
          // Channels without a scan result add no entry.
          if (args.IScanResult == null)
            continue;

          // FDT3 proxies are matched with PerformMatching, all others with PerformMatchingFdt2.
          List<MatchingDeviceResult[]> queryResults = dtmProxy is IFdt3DtmProxy
            ? _scanService.PerformMatching(args.IScanResult.DeviceScanInfos)
            : _scanService.PerformMatchingFdt2(args.IScanResult.DeviceScanInfos);
          AddMatchingResults(queryResults, proxy);
        }
      }

      // With no matches there is nothing to show and the topology is left unchanged.
      if (_matchingResults.Count == 0)
        return;

      ArrayList devicesToBeAddedToTopology = new ArrayList();
      using (IScanResultsDialog scanResultDialog = (IScanResultsDialog)GuiFactory.GetInstance().CreateForm(GuiFactory.Forms.OverviewMatchedIScanResultsWindow))
      {
        // Any result other than OK skips the topology step; the final argument is false here,
        // where network creation passes true.
        if (scanResultDialog.ShowDialog(_desktopFrameManager.MainWindow, _matchingResults, node, devicesToBeAddedToTopology, false) != DialogResult.OK)
          return;
      }

      // The add action receives whatever devices the dialog put into the list, possibly none.
      var addIScanResultToTopologyAction = ServiceLocator.Current.GetInstance<AddIScanResultToTopologyAction>();
      addIScanResultToTopologyAction.CommandHandler(this, new AddIScanResultEventArgs(devicesToBeAddedToTopology, this));
    }

    /// <summary>
    /// Cleanup my resources
    /// </summary>
    public override void Dispose()
    {
      // Removes the handler added in the constructor before the base cleanup.
      UnregisterEvents();
      base.Dispose();
    }

    #endregion

    #region protected methods

    /// <summary>
    /// Update commandhandler executable status.
    /// </summary>
    protected override void OnUpdateState(object sender, EventArgs e)
    {
      // Without scan permission the action is disabled and CanExecuteChanged is not raised.
      if (_userAccountService != null && _userAccountService.IsOperationValid(UserAccountOperationEnum.ProjectScanNetwork))
      {
        Enabled = IsExecutable;
        RaiseCanExecuteChanged(new EventArgs());
      }
      else
      {
        Enabled = false;
      }
    }

    #endregion

    #region private methods

    #region FdtLogEventAsInfo

    /// <summary>
    /// Skips logging when no logging service is given.
    /// </summary>
    private static void FdtLogEventAsInfo(ILoggingService loggingService, string dtmId, string message)
    {
      if (loggingService != null)
      {
        loggingService.FdtLogEvent(LogEventTypeEnum.Info, dtmId, message);
      }
    }

    #endregion FdtLogEvents

    /// <summary>
    /// Make event arguments
    /// </summary>
    /// <param name="proxy">communication channel proxy</param>
    /// <param name="dtmProxy">DTM proxy</param>
    private ScanActionEventArgs MakeEventArgs(ICommChannelProxy proxy, IDTMProxy dtmProxy)
    {
      // Must be called once per channel in channel order, or the pairing of channels and protocols
      // shifts.
      ScanRequestFdt1 scanRequest = PrepareRequest();
      ScanActionEventArgs args = new ScanActionEventArgs
                                 {
                                   CommChannelProxy = proxy
                                 , ScanRequest = scanRequest
                                 , DTMProxy = dtmProxy
                                 };

      return args;
    }

    private ScanRequestFdt1 PrepareRequest()
    {
      // Reading past the last chosen protocol throws ArgumentOutOfRangeException.
      ScanRequestFdt1 ret = new ScanRequestFdt1(_protocolIDs[_protocolIndex], ScanMode.Full);
      _protocolIndex = _protocolIndex + 1;
      return ret;
    }

    #region InitialiseMembers
    private void InitialiseMembers()
    {
      _protocolIndex = 0;
      // Capacities of 5 are only initial sizes.
      _protocolIDs = new List<Guid>(5);
      _matchingResults = new ArrayList(5);
    }
    #endregion

    private bool GetUserInput(ArrayList channelIDs)
    {
      // First step: the user picks the channels; cancelling here ends input before any protocol
      // question.
      CommChannelSelectionArgs channelSelection = new CommChannelSelectionArgs();
      BaseAction channelSelectionAction = ActionFactory.GetInstance().CreateAction("SelectChannelAction");
      channelSelectionAction.CommandHandler(this, channelSelection);
      if (channelSelection.Cancelled)
      {
        return false;
      }
      ProtocolSelectionEventArgs selectProtocolEventArgs = new ProtocolSelectionEventArgs();
      // The same variable now holds the protocol selection action, which runs once for each chosen
      // channel.
      channelSelectionAction = ActionFactory.GetInstance().CreateAction("SelectProtocolAction");
      foreach (string channelId in channelSelection.CommChannels)
      {
        // The args object is reused across channels and only ChannelId is set each time; unlike
        // network creation, CreateNetwork is not set.
        selectProtocolEventArgs.ChannelId = channelId;
        channelSelectionAction.CommandHandler(this, selectProtocolEventArgs);
        // Cancelling the protocol for one channel aborts the whole input.
        if (selectProtocolEventArgs.Canceled)
        {
          return false;
        }
        else
        {
          // Adding protocol and channel together keeps the two lists aligned for PrepareRequest.
          _protocolIDs.Add(selectProtocolEventArgs.BusProtocolId);
          channelIDs.Add(channelId);
        }
      }
      return true;
    }

    #region Event handling

    private void RegisterEvents()
    {
      _projectActiveNodeService.DtmOpened                += OnUpdateState;
    }

    private void UnregisterEvents()
    {
      _projectActiveNodeService.DtmOpened                -= OnUpdateState;
    }

    #endregion

    private void AddMatchingResults(List<MatchingDeviceResult[]> queryResults, ICommChannelProxy proxy)
    {
      // Ties the matches to their channel so the dialog receives one entry per scanned channel.
      MatchingResults result = new MatchingResults(queryResults, proxy);
      _matchingResults.Add(result);
    }

    #endregion

  }
}
