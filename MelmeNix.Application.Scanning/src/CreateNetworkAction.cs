/*
 * Builds a network under the selected driver node by scanning every communication channel that
 * node's DTM has. Execute first asks the user for a bus protocol for each channel, keeping
 * channels and protocols in matching order. It then goes online, runs the channel scan action for
 * each channel with the next protocol, and matches each scan result against the catalogue. The
 * FDT3 or FDT2 matching path is chosen by proxy type. The collected results are shown in a dialog,
 * and the devices the user keeps go to the add-to-topology action, while the DtmOpened event keeps
 * the enabled state current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Fdt.Communication;
using Fdt.Datatypes;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Scanning.Actions;
using MelmeNix.Application.Scanning.Presentations;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using FdtDtmIpc;
using Fdt.Dtm;

namespace MelmeNix.Application.Scanning
{
  /// <summary>
  /// NonShared creation gives each import its own instance, so the per-run fields below are not
  /// shared between users of the action.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class CreateNetworkAction : BaseAction
  {
    private readonly IProjectActiveNodeService _projectActiveNodeService;
    /// <summary>
    /// Protocol chosen for each channel, in the same order as the channel ids collected with it;
    /// PrepareRequest reads it by _protocolIndex.
    /// </summary>
    private List<Guid> _protocolIDs;
    /// <summary>
    /// One MatchingResults entry per channel whose scan returned a result; channels without a
    /// result add nothing.
    /// </summary>
    private ArrayList _matchingResults;
    /// <summary>
    /// Position of the next protocol to use; each PrepareRequest call reads one entry and advances
    /// it by one.
    /// </summary>
    private int       _protocolIndex;
    /// <summary>
    /// Set when a channel scan or the results dialog is cancelled; after the dialog it stops the
    /// add-to-topology step.
    /// </summary>
    private bool      _cancelAll;
    private ScanService _scanService;
    private StandardResourceManager _standardResourceManager;

    /// <summary>
    /// Subscribes to DtmOpened, so the service's event holds a reference to this instance until
    /// Dispose removes the handler.
    /// </summary>
    [ImportingConstructor]
    public CreateNetworkAction(ScanService scanService, IDesktopFrameManager desktopFrameManager, IProjectActiveNodeService projectActiveNodeService)
      : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
    {
      _desktopFrameManager = desktopFrameManager;
      _standardResourceManager = TokenBundle.ResourceManager;
      _scanService = scanService;
      _projectActiveNodeService = projectActiveNodeService;
      Operation=UserAccountOperationEnum.ProjectScanNetwork;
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
        // Each check returns false as soon as it fails; the scan needs an available, writable
        // project in online access mode with an active node.
        if (!ProjectService.IsValidOperationContext(OperationContextEnum.OfflineMode))  return false;

        if (!ProjectService.IsValidOperationContext(OperationContextEnum.IsNewProject)) return false;

        if (ProjectService.IsProjectAvailable == false)
        {
          return false;
        }

        var project = ProjectService.FrameProject;

        if (project == null || project.DataAccessMode != DataAccessModeEnum.Online)
        {
          return false;
        }

        var selectedNode = ProjectService.ActiveNode;

        if (selectedNode == null)
        {
          return false;
        }

        if (ProjectService.IsReadonly)
        {
          return false;
        }

        // Only a node whose DTM is a protocol driver or gateway driver can be scanned; any other
        // type disables the action.
        var categoryType = selectedNode.ListItem.DTMTypeInfo.DTMType;

        return (categoryType == DtmCategory.DeviceProtocolDriver
                || categoryType == DtmCategory.GatewayDriver);

      }
    }

    /// <summary>
    /// Asks a protocol for every channel of the selected node, scans each channel, matches the
    /// devices found against the catalogue, shows the result and adds the devices the user keeps
    /// to the topology. A cancel anywhere ends the whole run.
    /// </summary>
    public override void Execute(EventArgs eventArgs)
    {
      // Resets the protocol list, index and results so a repeated Execute starts empty.
      InitialiseMembers();
      _cancelAll = false;
      var channelIDs = new ArrayList();
      // Stops before going online if the user cancels any protocol choice.
      if (!CollectChannelInfo(channelIDs))
        return;

      var node = _scanService.GetProjectNode();
      using (var dtmProxy = _scanService.GetDTMProxy())
      {
        // Channels are scanned online, so an offline DTM is connected first; the using block
        // disposes the proxy after the last channel.
        if (!dtmProxy.IsOnline)
          dtmProxy.GoOnline(ConnectMode.Online);

        var channels = dtmProxy.CommChannels.ToList();
        foreach (string channelId in channelIDs)
        {
          // First throws InvalidOperationException when no channel has this id, so every id from
          // CollectChannelInfo must still be among the proxy's channels.
          var proxy = channels.First(channel => channel.ChannelID == channelId);
          // Each call consumes the next protocol, so the i-th channel is scanned with the i-th
          // protocol: with channels A, B and protocols P1, P2, A gets P1 and the index moves to 1,
          // then B gets P2.
          var args = CreateEventArgs(proxy, dtmProxy);
          ActionFactory.GetInstance().CreateAction(ActionFactory.ChannelScan).CommandHandler(this, args);
          // A cancelled channel scan ends the whole run at once; channels already scanned are
          // neither shown nor added.
          if (args.Canceled)
          {
            _cancelAll = true;
            return;
          }
          // A channel with no scan result is skipped and adds no entry for the dialog.
          if (args.IScanResult == null)
            continue;

          // FDT3 proxies are matched with PerformMatching, all others with PerformMatchingFdt2;
          // both return a list of MatchingDeviceResult arrays.
          var queryResults = dtmProxy is IFdt3DtmProxy
            ? _scanService.PerformMatching(args.IScanResult.DeviceScanInfos)
            : _scanService.PerformMatchingFdt2(args.IScanResult.DeviceScanInfos);
          AddMatchingResults(queryResults, proxy);
        }
      }

      var devicesToBeAddedToTopology = new ArrayList();
      // DisplayResult fills this list with the devices the user keeps; with no matching results it
      // stays empty and is still passed on.
      DisplayResult(node, devicesToBeAddedToTopology);
      if (_cancelAll)
        return;
      ContinueScanning(devicesToBeAddedToTopology);
    }

    /// <summary>
    /// Cleanup my resources
    /// </summary>
    public override void Dispose()
    {
      // Removes the DtmOpened handler added in the constructor before the base cleanup.
      UnregisterEvents();
      base.Dispose();
    }

    #endregion

    #region protected methods
    protected override void OnUpdateState(object sender, EventArgs e)
    {
      // Without the scan permission the action is disabled whatever the project state, and
      // CanExecuteChanged is raised only on the permitted path.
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

    /// <summary>
    /// Logs an info entry for the given DTM id; with a null logging service nothing is logged.
    /// </summary>
    private static void FdtLogEventAsInfo(ILoggingService loggingService, string dtmId, string message)
    {
      if (loggingService != null)
      {
        loggingService.FdtLogEvent(LogEventTypeEnum.Info, dtmId, message);
      }
    }

    #region private methods

    #region MakeEventArgs
    private ScanActionEventArgs CreateEventArgs(ICommChannelProxy proxy, IDTMProxy dtmProxy)
    {
      // Pulls the next protocol, so this must be called exactly once per channel, in channel
      // order.
      var scanRequest = PrepareRequest();
      var args        = new ScanActionEventArgs
                        {
                          CommChannelProxy = proxy
                        , ScanRequest      = scanRequest
                        , DTMProxy         = dtmProxy
                        };
      return args;
    }

    private void ContinueScanning(ArrayList devicesToBeAddedToTopology)
    {
      // Only a null list skips the topology step; an empty list still reaches the add action.
      if (devicesToBeAddedToTopology == null)
        return;

      var addIScanResultToTopologyAction = ServiceLocator.Current.GetInstance<AddIScanResultToTopologyAction>();
      addIScanResultToTopologyAction.CommandHandler(this, new AddIScanResultEventArgs(devicesToBeAddedToTopology, this));
    }

    #region DisplayResult
    private void DisplayResult(IProjectNode node, ArrayList devicesToBeAddedToTopology)
    {
      // With no results no dialog appears and _cancelAll keeps its current value.
      if (_matchingResults.Count > 0)
      {
        devicesToBeAddedToTopology.Clear();
        using (IScanResultsDialog scanResultDialog = (IScanResultsDialog)GuiFactory.GetInstance().CreateForm(GuiFactory.Forms.OverviewMatchedIScanResultsWindow))
        {
          _matchingResults.TrimToSize();
          // The dialog puts the kept devices into devicesToBeAddedToTopology; the final argument
          // is true here, where the live list passes false.
          var res = scanResultDialog.ShowDialog(_desktopFrameManager.MainWindow, _matchingResults, node, devicesToBeAddedToTopology, true);
          // Only Cancel aborts; any other dialog result lets Execute go on to the topology step.
          if (res == System.Windows.Forms.DialogResult.Cancel)
          {
            _cancelAll = true;
          }
        }
      }
    }
    #endregion

    #region PrepareRequest
    private ScanRequestFdt1 PrepareRequest()
    {
      // Indexing past the last chosen protocol throws ArgumentOutOfRangeException, which happens
      // if more requests are made than protocols were chosen.
      ScanRequestFdt1 ret        = new ScanRequestFdt1(_protocolIDs[_protocolIndex], ScanMode.Full);
      _protocolIndex             = _protocolIndex + 1;
      return ret;

    }
    #endregion

    #region InitialiseMembers
    private void InitialiseMembers()
    {
      _protocolIndex = 0;
      // A capacity of 5 is only the initial size; both lists grow as needed.
      _protocolIDs   = new List<Guid>(5);
      _matchingResults = new ArrayList(5);
    }
    #endregion

    #region ManageUserInput
    private bool CollectChannelInfo(ArrayList channelIDs)
    {
      List<String> allChannels = new List<string>();

      // With no project node the channel list stays empty, the loop does nothing and the method
      // returns true.
      IProjectNode node = _scanService.GetProjectNode();
      if (node != null)
      {
        // This proxy is opened only to read the channel ids and is disposed before any protocol
        // question.
        using (IDTMProxy dtmProxy = _scanService.GetDTMProxy())
        {
          var commChannelsInfos = dtmProxy.CommChannelInfos;
          allChannels.AddRange(commChannelsInfos.Select(i => i.Id));
        }
      }
      // One event-args object is reused for every channel, with ChannelId overwritten and
      // CreateNetwork set on each pass.
      var selectProtocolEventArgs = new ProtocolSelectionEventArgs();
      var selectProtocolAction    = ActionFactory.GetInstance().CreateAction("SelectProtocolAction");
      foreach (string channelId in allChannels)
      {
        selectProtocolEventArgs.ChannelId     = channelId;
        selectProtocolEventArgs.CreateNetwork = true;
        selectProtocolAction.CommandHandler(this, selectProtocolEventArgs);
        // Cancelling the protocol choice for any channel aborts the whole collection, and Execute
        // then returns without scanning.
        if (selectProtocolEventArgs.Canceled)
        {
          return false;
        }
        else
        {
          // Protocol and channel are added together, keeping both lists the same length and order.
          _protocolIDs.Add(selectProtocolEventArgs.BusProtocolId);
          channelIDs.Add(channelId);
        }
      }
      return true;
    }
    #endregion

    #region Event handling

    private void RegisterEvents()
    {
      _projectActiveNodeService.DtmOpened += OnUpdateState;
    }

    private void UnregisterEvents()
    {
      _projectActiveNodeService.DtmOpened -= OnUpdateState;
    }

    #endregion

    private void AddMatchingResults(List<MatchingDeviceResult[]> queryResults, ICommChannelProxy proxy)
    {
      // Pairs the matches with the channel they came from, so the dialog gets one entry per
      // scanned channel.
      var result = new MatchingResults(queryResults, proxy);
      _matchingResults.Add(result);
    }
    #endregion

    #endregion
  }
}
