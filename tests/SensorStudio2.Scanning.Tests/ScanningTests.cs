/*
 * Runs the scanning actions end to end on a live runtime frame. The constructor composes the
 * scanning services and actions in a MEF container and fills every other import from a batch:
 * lambdas answer by member name, and some imports are simply null. It points the global service
 * locator at that container, builds a DTM catalogue in a temporary file and creates a project
 * whose only topology node is the communication DTM. Each test then runs actions through
 * ActionFactory and checks the fields they fill in on the event args, plus the exceptions reported
 * to the exception service. Dispose tears down the catalogue, the frame and the container, and
 * deletes the catalogue file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonServiceLocator;
using Fdt.Dtm;
using FdtDtmIpc;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Scanning;
using MelmeNix.Application.Scanning.Actions;
using MelmeNix.Application.Scanning.GUI;
using MelmeNix.Application.Scanning.Presentations;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Base.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Runtime.Tests;
using Xunit;

namespace SensorStudio2.Scanning.Tests
{
    /// <summary>
    /// The scanning part (085) as the frame composes it (MEF), on the runtime frame the FDT container service
    /// creates, with the stand-in communication DTM (installed in bin/DTMs) as the selected node of a project.
    /// The stand-in bus has the stand-in device connected at address 1.
    /// </summary>
    public class ScanningTests : IDisposable
    {
        /// <summary>
        /// Protocol id of the communication DTM's channel. A channel scan with it finds the device
        /// at address 1, and a scan with any other id finds nothing.
        /// </summary>
        private static readonly Guid StandInProtocolId = new Guid("036d1498-387b-11d4-86e1-00e0987270b9");
        /// <summary>
        /// Device type id the scan reports for the device at address 1; the topology child added
        /// from the scan result carries the same id.
        /// </summary>
        private static readonly Guid StandInDeviceTypeId = new Guid("e4bc7fb6-43bf-48c1-b531-bbf5e19ae3a5");

        /// <summary>
        /// A new catalogue file for each test instance ("N" gives 32 hex digits without dashes), so
        /// no two tests share a catalogue; Dispose deletes it.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Filled by the exception service set up in the constructor. Tests assert that it is
        /// empty, or that it holds exactly the one exception an action reported.
        /// </summary>
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private readonly CompositionContainer _container;
        private readonly IFrameProject _project;
        private readonly Node _communicationNode;
        /// <summary>
        /// Read and replaced through the project service's ActiveNode property; it starts as the
        /// communication node.
        /// </summary>
        private IProjectNode _activeNode;

        public ScanningTests()
        {
            // GetType with true throws when a name is not found, so a missing service type fails
            // construction instead of composing without it.
            var application = typeof(BaseAppEnvironment).Assembly;
            // Only these parts are composed. Any import they have that none of them exports must
            // come from the batch below.
            _container = new CompositionContainer(new TypeCatalog(
                application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true),
                typeof(CustomBusAddressService), typeof(DtmProxyService), typeof(ScanService),
                typeof(ChannelScanAction), typeof(HardwareScanAction), typeof(SelectProtocolAction), typeof(SelectChannelAction),
                typeof(CreateNetworkAction), typeof(LifelistAction), typeof(AddIScanResultToTopologyAction), typeof(ChangeAssignmentDialog)));
            var batch = new CompositionBatch();
            // A null export only satisfies the import; any member call through it throws
            // NullReferenceException.
            batch.AddExportedValue<IProjectPersistence>(null);
            // Each reported exception is recorded from the first argument and not rethrown, so an
            // action carries on after reporting it.
            batch.AddExportedValue<IExceptionService>(new InterfaceDouble<IExceptionService>((name, args) => { _handledExceptions.Add((Exception)args[0]); return null; }).Instance);
            batch.AddExportedValue<IDeviceTypeIdentificationHelper>(new NameIdentificationHelper());
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            // Every project service member is routed to AnswerProjectService.
            batch.AddExportedValue<IProjectService>(new InterfaceDouble<IProjectService>(AnswerProjectService).Instance);
            batch.AddExportedValue<IProjectActiveNodeService>(new InterfaceDouble<IProjectActiveNodeService>((name, args) => null).Instance);
            // Only IsOperationValid answers true and every other member answers null, so user
            // rights never block an action.
            batch.AddExportedValue<IUserAccountService>(new InterfaceDouble<IUserAccountService>((name, args) => name == "IsOperationValid" ? (object)true : null).Instance);
            // Any message box throws with its first argument in the text, so a test that reaches
            // one fails with the message the user would have seen.
            batch.AddExportedValue<IMessageBoxService>(new InterfaceDouble<IMessageBoxService>((name, args) => throw new InvalidOperationException("Message box: " + args[0])).Instance);
            // The desktop frame manager's members are WPF types, which do not load under Mono.
            batch.AddExportedValue<IDesktopFrameManager>(null);
            // Progress bars run their action on the calling thread; see ProgressBar.
            batch.AddExportedValue<IProgressBarFactory>(new InterfaceDouble<IProgressBarFactory>((name, args) => name == "CreateProgressBar" ? ProgressBar() : null).Instance);
            batch.AddExportedValue<IDialogService>(null);
            batch.AddExportedValue<ICursorStateService>(null);
            batch.AddExportedValue<IOnlineHelpManager>(null);
            _container.Compose(batch);
            // The service locator is global state. ServiceLocator.Current resolves from this
            // container from here on, including in the test body.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            // DTMs are read from the DTMs folder next to the test assembly, and the catalogue is
            // kept in the per-test temporary file.
            string dtms = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTMs");
            var containerService = _container.GetExportedValue<IFDTCONTAINERService>();
            containerService.Initialize("<configuration><appSettings><directorypaths>"
                + "<add key=\"DTMs\" value=\"" + dtms + "\"/><add key=\"DTMCatalog\" value=\"" + _catalogFile + "\"/>"
                + "</directorypaths></appSettings></configuration>", false);
            var catalogue = _container.GetExportedValue<IDtmCatalogueService>();
            // ReadWrite lets Update write the catalogue file. WaitForCatalogUpdating blocks until
            // the update ends, so the queries below see the installed DTMs.
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            catalogue.Update();
            catalogue.WaitForCatalogUpdating();

            _project = containerService.RuntimeFrame.CreateProject("P", new TestEnvironment(), null);
            // Single throws unless the catalogue holds exactly one communication DTM type, so
            // setup fails when the DTMs folder has none or several.
            var communicationType = catalogue.QueryForDeviceType("DTMType = '" + DtmCategory.Communication + "'", string.Empty).Single();
            var communication = _project.DTMs.AddDtm(containerService.RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(communicationType));
            // Added with no parent and no channel. AddDtm adds children below it with a parent
            // node id and a channel.
            _project.Topology.AddDTM(communication.DTMID, null, null);
            _communicationNode = new Node(_project, communication.DTMID);
            _activeNode = _communicationNode;
        }

        public void Dispose()
        {
            // The catalogue and the frame are released before the container they were taken from,
            // then the catalogue file is removed.
            _container.GetExportedValue<IDtmCatalogueService>().Dispose();
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
        }

        [Fact]
        public void ChannelScanReportsTheDeviceOnTheBusForItsProtocolOnly()
        {
            // The proxy is disposed at the end of the using block.
            using (var dtmProxy = _communicationNode.ListItem.OpenDTM())
            {
                // The DTM goes online before scanning. Single requires the DTM to have exactly one
                // channel.
                dtmProxy.GoOnline(ConnectMode.Online);
                var channel = dtmProxy.CommChannels.Single();

                var found = ScanChannel(dtmProxy, channel, StandInProtocolId);
                // A fresh random protocol id, which the device on the bus does not use.
                var other = ScanChannel(dtmProxy, channel, Guid.NewGuid());

                Assert.False(found.Canceled);
                // Assert.Single fails on zero devices as well as on several.
                var device = Assert.Single(found.IScanResult.DeviceScanInfos);
                Assert.Equal("1", device.Address.Address);
                Assert.Equal(StandInProtocolId, device.ProtocolId);
                Assert.Equal("Stand-in", device.ManufacturerId.Value);
                // DeviceTypeId.Value is parsed as a Guid, so a value that is not a GUID fails with
                // FormatException.
                Assert.Equal(StandInDeviceTypeId, new Guid(device.DeviceTypeId.Value));
                Assert.Empty(other.IScanResult.DeviceScanInfos);
                Assert.Empty(_handledExceptions);
            }
        }

        [Fact]
        public void HardwareScanFindsTheDeviceOnEveryChannelAndADtmWithoutChannelsDoesNotScan()
        {
            // The device DTM goes below the communication node on Channel1. Its proxy is the one
            // the hardware scan is refused for.
            var device = AddStandInDevice();
            using (var communicationProxy = _communicationNode.ListItem.OpenDTM())
            using (var deviceProxy = device.ListItem.OpenDTM())
            {
                var scanned = new HardwareScanActionEventArgs(communicationProxy);
                var notScanned = new HardwareScanActionEventArgs(deviceProxy);
                // Both calls run the same action. The device scan raises
                // DTMFunctionNotSupportedException, which the action reports and turns into
                // Canceled and FunctionNotSupported.
                ActionFactory.GetInstance().CreateAction(ActionFactory.HardwareScan).CommandHandler(this, scanned);
                ActionFactory.GetInstance().CreateAction(ActionFactory.HardwareScan).CommandHandler(this, notScanned);

                // The test never calls GoOnline, so the hardware scan brought the communication
                // DTM online itself.
                Assert.True(communicationProxy.IsOnline);
                Assert.False(scanned.Canceled);
                Assert.Equal("1", Assert.Single(scanned.IScanResult.DeviceScanInfos).Address.Address);
                Assert.True(notScanned.Canceled);
                Assert.True(notScanned.FunctionNotSupported);
                Assert.Null(notScanned.IScanResult);
                // Exactly one exception was reported, from the device scan; the communication scan
                // reported none.
                Assert.IsType<MelmeNix.Runtime.Exceptions.DTMFunctionNotSupportedException>(Assert.Single(_handledExceptions));
            }
        }

        [Fact]
        public void HardwareScanThatFailsToStartForAnotherReasonEndsCanceledInsteadOfWaiting()
        {
            var failure = new InvalidOperationException("The DTM cannot go online.");
            var events = new InterfaceDouble<IDTMProxyEvents>((name, args) => null).Instance;
            // The Events getter answers an events object whose members all answer null. GoOnline
            // throws the failure, and every other member answers null.
            var proxy = new InterfaceDouble<IDTMProxy>((name, args) => name == "get_Events" ? events : name == "GoOnline" ? throw failure : (object)null).Instance;
            var scanArgs = new HardwareScanActionEventArgs(proxy);

            // Runs on a pool thread, so an action that waits forever for its scan to start shows
            // up as a timeout instead of a hung test run.
            var scan = System.Threading.Tasks.Task.Run(() => ActionFactory.GetInstance().CreateAction(ActionFactory.HardwareScan).CommandHandler(this, scanArgs));

            // Thirty seconds bounds the wait. False means the action was still waiting after
            // GoOnline failed.
            Assert.True(scan.Wait(TimeSpan.FromSeconds(30)));
            Assert.True(scanArgs.Canceled);
            Assert.Null(scanArgs.IScanResult);
            // Assert.Same requires the reported exception to be the very object GoOnline threw,
            // not a wrapper.
            Assert.Same(failure, Assert.Single(_handledExceptions));
        }

        [Fact]
        public void SelectProtocolTakesTheChannelsOnlyProtocolAndLeavesAnUnknownChannelUnanswered()
        {
            // Channel1 is the communication DTM's channel; NoSuchChannel matches none of its
            // channels.
            var known = new ProtocolSelectionEventArgs { ChannelId = "Channel1" };
            var unknown = new ProtocolSelectionEventArgs { ChannelId = "NoSuchChannel" };

            ActionFactory.GetInstance().CreateAction(ActionFactory.SelectProtocol).CommandHandler(this, known);
            ActionFactory.GetInstance().CreateAction(ActionFactory.SelectProtocol).CommandHandler(this, unknown);

            Assert.Equal(StandInProtocolId, known.BusProtocolId);
            Assert.False(known.Canceled);
            // An unknown channel leaves BusProtocolId at its default, Guid.Empty, and does not set
            // Canceled.
            Assert.Equal(Guid.Empty, unknown.BusProtocolId);
            Assert.False(unknown.Canceled);
        }

        [Fact]
        public void ScanResultMatchedAgainstTheCatalogueAddsTheDeviceTheUserKeepsBelowTheChannel()
        {
            // The action is only checked as enabled; the test then takes its steps one by one
            // instead of running Execute.
            AssertEnabled(ActionFactory.CreateNetwork);
            var dialogRows = new List<TreeNodeInfoBase>();
            var devices = new ArrayList();
            using (var dtmProxy = _communicationNode.ListItem.OpenDTM())
            {
                var channel = dtmProxy.CommChannels.Single();
                // ScanAndMatch selects the protocol and goes online itself.
                var matchingResults = ScanAndMatch(dtmProxy, channel);

                // accept true clicks OK, and the dialog puts the kept device into devices.
                var answer = ShowScanResults(matchingResults, devices, accept: true, rows: dialogRows);
                Assert.Equal(DialogResult.OK, answer);
            }
            // Resolved through the service locator set in the constructor.
            var addToTopology = ServiceLocator.Current.GetInstance<AddIScanResultToTopologyAction>();
            addToTopology.CommandHandler(this, new AddIScanResultEventArgs(devices, this));

            Assert.Empty(_handledExceptions);
            // One row was shown, for the device at address 1.
            Assert.Equal("1", Assert.Single(dialogRows).GetAddress());
            var child = Assert.Single(_communicationNode.Children);
            Assert.Equal(StandInDeviceTypeId, new Guid(child.ListItem.DTMTypeInfo.ID));
            // The child's topology node records Channel1 of the communication DTM as its channel.
            Assert.Equal("Channel1", child.TopologyNode.GetCommChannelID(_communicationNode.ListItem.DTMID));
        }

        [Fact]
        public void LiveListScansTheOnlyChannelAndAddsNothingWhenTheUserCancelsTheResults()
        {
            AssertEnabled(ActionFactory.Scan);
            var selection = new CommChannelSelectionArgs();
            // Fills CommChannels with the channel ids to scan; the test requires exactly one.
            ActionFactory.GetInstance().CreateAction(ActionFactory.SelectChannel).CommandHandler(this, selection);
            var dialogRows = new List<TreeNodeInfoBase>();
            var devices = new ArrayList();
            using (var dtmProxy = _communicationNode.ListItem.OpenDTM())
            {
                // Picks the channel proxy whose id the selection returned.
                var channel = dtmProxy.CommChannels.Single(c => c.ChannelID == (string)Assert.Single(selection.CommChannels));
                var matchingResults = ScanAndMatch(dtmProxy, channel);

                // accept false clicks Cancel.
                var answer = ShowScanResults(matchingResults, devices, accept: false, rows: dialogRows);
                Assert.Equal(DialogResult.Cancel, answer);
            }

            Assert.False(selection.Cancelled);
            Assert.Empty(_handledExceptions);
            var row = Assert.Single(dialogRows);
            Assert.Equal("Stand-in", row.GetManufacturer());
            // The row already carries the catalogue type matched to the device, even though the
            // user then cancels.
            Assert.Equal(StandInDeviceTypeId, new Guid(row.AssignedDeviceTypeInfo.DeviceTypeInfo.Id));
            // Cancel leaves devices empty, so the topology stays unchanged.
            Assert.Empty(devices);
            Assert.Empty(_communicationNode.Children);
        }

        /// <summary>
        /// The Topology tab's Scan and create or Scan and select, on the communication node of the runtime's project,
        /// state updated as on the active node's DtmOpened. The action's Execute then runs the steps the tests take until
        /// the results window, whose owner it takes from the desktop frame manager, which does not load under Mono.
        /// </summary>
        private static void AssertEnabled(string action)
        {
            BaseAction scan = ActionFactory.GetInstance().CreateAction(action);
            // UpdateState comes first so that CanExecute reflects the current active node.
            scan.UpdateState();
            Assert.True(scan.CanExecute(EventArgs.Empty));
        }

        /// <summary>
        /// Scans the channel with its protocol as the create network and live list actions do and
        /// matches the devices found against the catalogue.
        /// </summary>
        private ArrayList ScanAndMatch(IDTMProxy dtmProxy, ICommChannelProxy channel)
        {
            var protocol = new ProtocolSelectionEventArgs { ChannelId = channel.ChannelID };
            // Selecting the protocol first gives the scan the channel's own protocol id.
            ActionFactory.GetInstance().CreateAction(ActionFactory.SelectProtocol).CommandHandler(this, protocol);
            dtmProxy.GoOnline(ConnectMode.Online);
            var scan = ScanChannel(dtmProxy, channel, protocol.BusProtocolId);
            var scanService = _container.GetExportedValue<ScanService>();
            var matchingResults = new ArrayList();
            // PerformMatchingFdt2 matches the scanned devices against the catalogue.
            // HandleMatchingResults then fills matchingResults for the channel, with an empty list
            // as its second input.
            scanService.HandleMatchingResults(scanService.PerformMatchingFdt2(scan.IScanResult.DeviceScanInfos), new ArrayList(), matchingResults, channel);
            return matchingResults;
        }

        /// <summary>
        /// The scan results window, with the user answering it as soon as it shows.
        /// </summary>
        private DialogResult ShowScanResults(ArrayList matchingResults, ArrayList devices, bool accept, List<TreeNodeInfoBase> rows)
        {
            using (var dialog = (IScanResultsDialog)GuiFactory.GetInstance().CreateForm(GuiFactory.Forms.OverviewMatchedIScanResultsWindow))
            {
                // Shown fires inside the modal loop of ShowDialog once the window is visible. The
                // click there answers the dialog and ends the loop.
                dialog.Shown += (sender, e) =>
                {
                    // Rows are copied before the click closes the dialog.
                    rows.AddRange(dialog.Rows);
                    ((IButtonControl)(accept ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
                };
                // Null is passed as the first argument. The answer of the clicked button is
                // returned.
                return dialog.ShowDialog(null, matchingResults, _communicationNode, devices, true);
            }
        }

        private ScanActionEventArgs ScanChannel(IDTMProxy dtmProxy, ICommChannelProxy channel, Guid protocolId)
        {
            // Full scan of the given channel for the given protocol; the action writes its outcome
            // into args.
            var args = new ScanActionEventArgs { CommChannelProxy = channel, DTMProxy = dtmProxy, ScanRequest = new ScanRequestFdt1(protocolId, ScanMode.Full) };
            ActionFactory.GetInstance().CreateAction(ActionFactory.ChannelScan).CommandHandler(this, args);
            return args;
        }

        private IProjectNode AddStandInDevice()
        {
            var frame = _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame;
            // Single requires exactly one device DTM type in the catalogue.
            var deviceType = _container.GetExportedValue<IDtmCatalogueService>().QueryForDeviceType("DTMType = '" + DtmCategory.Device + "'", string.Empty).Single();
            return AddDtm(frame.RuntimeFactory.CreateTypeInfoProvider(deviceType), _communicationNode, "Channel1", true);
        }

        /// <summary>
        /// The members of the project service the scanning part calls, on the runtime project.
        /// </summary>
        private object AnswerProjectService(string name, object[] args)
        {
            // Property accessors arrive as get_ and set_ member names. Members not listed here
            // answer null.
            switch (name)
            {
                case "get_ActiveNode": return _activeNode;
                case "set_ActiveNode": _activeNode = (IProjectNode)args[0]; return null;
                case "get_FrameProject": return _project;
                case "get_IsProjectAvailable": return true;
                case "IsValidOperationContext": return true;
                case "get_DtmProxyService": return _container.GetExportedValue<IDtmProxyService>();
                // The four AddDTM arguments are passed to AddDtm in the same order.
                case "AddDTM": return AddDtm((ITypeInfoProvider)args[0], (IProjectNode)args[1], (string)args[2], (bool)args[3]);
                default: return null;
            }
        }

        private IProjectNode AddDtm(ITypeInfoProvider typeInfo, IProjectNode parent, string channelId, bool validate)
        {
            // The DTM must be running before it is placed in the topology. The cast requires an
            // IFdt2DTMListItem.
            var item = _project.DTMs.AddDtm(typeInfo);
            ((IFdt2DTMListItem)item).WaitForRunningState();
            // A null parent gives a null parent node id; otherwise the parent's topology node id
            // is used.
            _project.Topology.AddDTM(item.DTMID, parent == null ? null : parent.TopologyNode.NodeID, channelId, validate);
            return new Node(_project, item.DTMID);
        }

        /// <summary>
        /// Runs the action it is shown for, as the progress window does.
        /// </summary>
        private static IProgressBar ProgressBar()
        {
            // Shared by the lambda calls: Initialize stores the action and ShowProgressUi runs it.
            // ShowProgressUi before Initialize therefore throws NullReferenceException.
            IProgressAction action = null;
            return new InterfaceDouble<IProgressBar>((name, args) =>
            {
                if (name == "Initialize")
                {
                    action = (IProgressAction)args[0];
                }
                else if (name == "ShowProgressUi")
                {
                    action.PerformAction();
                }
                return null;
            }).Instance;
        }

        /// <summary>
        /// Every overload uses the type's name as its identifier.
        /// </summary>
        private sealed class NameIdentificationHelper : IDeviceTypeIdentificationHelper
        {
            public string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo) => deviceTypeInfo.Name;

            public string GetDeviceTypeIdentifier(IDTMListItem dtmListItem) => dtmListItem.DTMTypeInfo.Name;

            public string GetDeviceTypeIdentifier(ITypeInfoProvider typeInfoProvider) => typeInfoProvider.Name;
        }

        /// <summary>
        /// Holds only the project and the DTM id and looks up its list item and topology node on
        /// each access, so it follows the current topology. Each read of Parents or Children builds
        /// new Node instances.
        /// </summary>
        private sealed class Node : IProjectNode
        {
            private readonly IFrameProject _project;
            private readonly string _id;

            public Node(IFrameProject project, string id)
            {
                _project = project;
                _id = id;
            }

            public IProjectNode[] Parents => TopologyNode.ParentNodes.Select(node => (IProjectNode)new Node(_project, node.NodeID)).ToArray();

            public IProjectNode[] Children => TopologyNode.ChildNodes.Select(node => (IProjectNode)new Node(_project, node.NodeID)).ToArray();

            public IProjectNode[] Siblings => throw new NotSupportedException();

            public ITopologyNode TopologyNode => _project.Topology[_id];

            public IDTMListItem ListItem => _project.DTMs[_id];

            /// <summary>
            /// Reports no open windows, and BringToFront always answers false.
            /// </summary>
            public IEnvironmentWindow[] OpenedWindows => new IEnvironmentWindow[0];

            public bool IsAlive => true;

            public bool BringToFront(IEnvironmentWindow window) => false;

            /// <summary>
            /// Ignores the update; ListItem always reads from the project.
            /// </summary>
            public void UpdateListItem(IDTMListItem listItem)
            {
            }
        }
    }
}
