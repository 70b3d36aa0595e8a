/*
 * Export and import of topologies through ImportExportManager, which is composed here by MEF on a
 * runtime frame built from the DTMs directory. Projects are made by Network: one communication DTM
 * with devices in Channel1, whose bus addresses the communication DTM sets. The project service is
 * an InterfaceDouble answered by AnswerProjectService, which hands out the current _project and
 * project nodes built over it. It also sets a child's address by asking the parent DTM. Files are
 * written and read through ImportExportSerializer's static methods, reached by reflection in Call.
 * IMarshal runs each action at once, so all work stays on the test thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Network;
using Fdt.Frame.ImportExport;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.CopyPaste;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Runtime.Tests;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// Topology export and import through 078's ImportExportManager and the XML files of its actions, and copy and paste
    /// of a device, on projects of the stand-in DTMs: a communication DTM with devices below it, each with the address
    /// its parent gave it, read through the program's HART protocol handler. The frame's project service needs the WPF
    /// desktop, so the manager gets one that hands on the project and asks a parent for a new child's address as it does.
    /// </summary>
    public class TopologyImportExportTests : IDisposable
    {
        /// <summary>
        /// Looked up by name with throwOnError true, so a missing type fails at class load rather
        /// than on the first Call.
        /// </summary>
        private static readonly Type Serializer = typeof(BaseAppEnvironment).Assembly.GetType("MelmeNix.Application.Actions.Misc.ImportExportSerializer", true);
        /// <summary>
        /// Each test instance gets its own catalog and topology files under the temp path, deleted
        /// in Dispose.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly string _file = Path.Combine(Path.GetTempPath(), "Topology-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly IRuntimeFrame _frame;
        private readonly CompositionContainer _container;
        /// <summary>
        /// The project that AnswerProjectService hands out as FrameProject. Tests and Export set it
        /// before each export or import, so the manager always works on whichever project was
        /// assigned last.
        /// </summary>
        private IFrameProject _project;

        public TopologyImportExportTests()
        {
            // The frame's DTM catalogue is written to this instance's own catalog file.
            _frame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame(RuntimeProjectTestsBase.StandInDtmsConfiguration(_catalogFile));
            // ImportExportManager is taken from the application assembly by name; IExportManager
            // and IImportManager are later fetched from this container.
            _container = new CompositionContainer(new TypeCatalog(typeof(BaseAppEnvironment).Assembly.GetType("MelmeNix.Application.Services.ImportExportManager", true), typeof(XmlDocumentHelper),
                typeof(CustomBusAddressProvider), typeof(ProtocolHandlersManager), typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler)));
            var batch = new CompositionBatch();
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILocalizeService>(LocalizeService.Current);
            // Every call on the project service goes to AnswerProjectService with the member's
            // name and arguments.
            batch.AddExportedValue<IProjectService>(new InterfaceDouble<IProjectService>(AnswerProjectService).Instance);
            // The first argument is run as an Action at once, so anything marshalled runs
            // synchronously on the calling thread.
            batch.AddExportedValue<IMarshal>(new InterfaceDouble<IMarshal>((name, args) => { ((Action)args[0])(); return null; }).Instance);
            _container.Compose(batch);
            // The locator is process-wide; from here on it resolves through this container.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));
        }

        public void Dispose()
        {
            // The frame is disposed before the container and the files are deleted.
            _frame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
            File.Delete(_file);
        }

        [Fact]
        public void AnExportedTopologyIsImportedIntoANewProjectWithItsDtmsDataAndAddresses()
        {
            // The source project has addresses "3" and "5"; it is assigned to _project because the
            // export reads FrameProject.
            IFrameProject source = _project = Network("3", "5");
            // Export(null, true) is saved, and loading it must throw ImportFileNoDatasetException.
            // The exception is matched by type name only. The second export, with false, is the
            // one that can be imported.
            Call("SaveExportedData", _container.GetExportedValue<IExportManager>().Export(null, true), _file);
            Assert.Equal("ImportFileNoDatasetException", Assert.ThrowsAny<Exception>(() => Call("LoadImportData", _file)).GetType().Name);
            Call("SaveExportedData", _container.GetExportedValue<IExportManager>().Export(null, false), _file);

            // The import goes into a fresh empty project, at the root (no parent node, no
            // channel).
            _project = NewProject();
            _container.GetExportedValue<IImportManager>().Import(null, null, false, (TopologyImportExport)Call("LoadImportData", _file));

            // The communication DTM has no address, so it gives null. After ordering, the expected
            // list is null, "3", "5", the same addresses the source had.
            Assert.Equal(new[] { null, "3", "5" }, Addresses(_project).OrderBy(address => address));
            // Both sides are exported again and compared by Describe, so data sets and the channel
            // structure must match node for node.
            Assert.Equal(Describe(Export(source)), Describe(Export(_project)));
        }

        [Fact]
        public void APastedAndAnImportedDeviceGetAFreeAddressFromTheirParent()
        {
            // Devices start at addresses "7" and "2" under the one communication node.
            _project = Network("7", "2");
            ITopologyNode communication = _project.Topology.RootNodes.Single();
            var device = (IDTMTopologyNode)communication.ChildNodes.First();

            var copy = new CopyNode(true, _project.DTMs, device);
            // A device copy may be pasted under the communication node.
            Assert.True(copy.ValidatePaste(_project, communication));
            // Only a host fits at the root.
            Assert.False(copy.ValidatePaste(_project, null));
            // A copy of the communication node itself may be pasted at the root.
            Assert.True(new CopyNode(true, _project.DTMs, (IDTMTopologyNode)communication).ValidatePaste(_project, null));
            // Pasted into the copied device's own channel.
            ITopologyNode pasted = copy.PasteNode(_project, communication, copy.ChannelId);
            // As the paste action does after the paste.
            AnswerProjectService("SetNewChildAddressOnFdt2Parent", new object[] { ProjectNode(communication.NodeID), ProjectNode(pasted.NodeID) });

            // The paste makes a new node; its tag gets " (2)" appended to the original tag.
            Assert.NotEqual(device.NodeID, pasted.NodeID);
            Assert.Equal(device.ListItem.TAG + " (2)", pasted.ListItem.TAG);
            // The pasted device is the fourth node. The parent gave it "1", which neither "7" nor
            // "2" holds.
            Assert.Equal(new[] { null, "7", "2", "1" }, Addresses(_project));

            // Only the original device is exported, by passing its project node.
            Call("SaveExportedData", _container.GetExportedValue<IExportManager>().Export(ProjectNode(device.NodeID), false), _file);
            // Imported into the same channel under the communication node. The new device gets
            // "3", since "7", "2" and "1" are taken.
            _container.GetExportedValue<IImportManager>().Import(ProjectNode(communication.NodeID), copy.ChannelId, false, (TopologyImportExport)Call("LoadImportData", _file));
            Assert.Equal(new[] { null, "7", "2", "1", "3" }, Addresses(_project));
        }

        [Fact]
        public void AnFdt1ExportFileIsReadOnTheImportPathAndItsFdt1DtmsAreReported()
        {
            // Writes, by hand, a file in the FDT 1 interchange format with one DTM labelled GW-1
            // and a random system tag.
            File.WriteAllText(_file, "<Fdt:Data xmlns:Fdt=\"http://www.prostep.org/fdt/schema/FdtApplicationDataInterchange\" xmlns:FdtCfg=\"http://www.prostep.org/fdt/schema/FdtCfg\" xmlns:FdtInfo=\"http://www.prostep.org/fdt/schema/FdtInfo\">"
                + "<FdtCfg:SourceInfo TcrId=\"frame-1\" Label=\"Old frame\"><FdtCfg:DtmInfo Label=\"GW-1\" DtmSystemTag=\"" + Guid.NewGuid() + "\">"
                + "<FdtCfg:Instance><FdtInfo:DTMInfo name=\"Gateway DTM\"/><FdtCfg:Descriptor id=\"GW-1\"/></FdtCfg:Instance></FdtCfg:DtmInfo></FdtCfg:SourceInfo></Fdt:Data>");
            _project = NewProject();
            var manager = _container.GetExportedValue<IImportManager>();
            var errors = new List<string>();
            // Each reported error becomes "tag: name version, exception type name".
            manager.Events.Error += (sender, dtmInfo, tag, exception) => errors.Add(tag + ": " + dtmInfo.Name + " " + dtmInfo.SupportedFDTVersion + ", " + exception.GetType().Name);

            manager.Import(null, null, false, (TopologyImportExport)Call("LoadImportData", _file));

            // The one DTM is reported with FDT version 1.2.0 and FdtVersionDisabledException, and
            // nothing is added to the project.
            Assert.Equal(new[] { "GW-1: Gateway DTM 1.2.0, FdtVersionDisabledException" }, errors);
            Assert.Empty(_project.DTMs);
        }

        private IFrameProject NewProject()
        {
            // Each project gets a unique name. Its environment uses the container's bus address
            // provider, so addresses are read through the composed HART protocol handler.
            return _frame.CreateProject("P" + Guid.NewGuid().ToString("N"), new TestEnvironment { CustomBusAddressProvider = _container.GetExportedValue<ICustomBusAddressProvider>() }, null);
        }

        /// <summary>
        /// Handler for the project-service InterfaceDouble, switched on the called member's name;
        /// property reads arrive as their getter names.
        /// </summary>
        private object AnswerProjectService(string name, object[] args)
        {
            switch (name)
            {
                case "get_FrameProject":
                    return _project;
                case "GetProjectNode":
                    return ProjectNode((string)args[0]);
                case "SetNewChildAddressOnFdt2Parent":
                    // As ProjectService.SetNewChildAddressOnFdt2Parent: the parent is asked for the child's address.
                    using (IDTMProxy parent = ((IProjectNode)args[0]).ListItem.OpenDTM())
                    {
                        parent.SetChildBusAddresses(new[] { ((IProjectNode)args[1]).ListItem.DTMID });
                    }

                    return null;
                default:
                    // Any other member answers null.
                    return null;
            }
        }

        private IProjectNode ProjectNode(string nodeId)
        {
            // The lambda reads _project on each call, so a node built here follows whichever
            // project is current. TopologyNode and ListItem are looked up by nodeId; every other
            // member gives null.
            return new InterfaceDouble<IProjectNode>((name, args) => name == "get_TopologyNode" ? _project.Topology[nodeId] : name == "get_ListItem" ? (object)_project.DTMs[nodeId] : null).Instance;
        }

        /// <summary>
        /// The communication DTM with a device below its channel for each address, which it then gives them.
        /// </summary>
        private IFrameProject Network(params string[] addresses)
        {
            IFrameProject project = NewProject();
            // The communication DTM is added as a root node (no parent, no channel).
            IDTMListItem communication = project.DTMs.AddDtm(DeviceType(DtmCategory.Communication));
            project.Topology.AddDTM(communication.DTMID, null, null);
            var addressInfos = new FdtList<DeviceAddressInfo>();
            foreach (string address in addresses)
            {
                IDTMListItem device = project.DTMs.AddDtm(DeviceType(DtmCategory.Device));
                // Every device goes under the communication DTM in "Channel1".
                project.Topology.AddDTM(device.DTMID, communication.DTMID, "Channel1");
                // Each address is keyed by the device's DTM id as a Guid and uses the device
                // type's first required protocol.
                addressInfos.Add(new DeviceAddressInfo(new Guid(device.DTMID)) { ProtocolId = DeviceType(DtmCategory.Device).RequiredProtocols[0].ProtocolId, Address = new DeviceAddress { Address = address } });
            }

            using (var proxy = (IFDT2DTMProxy)communication.OpenDTM())
            {
                // The communication DTM sets all its children's addresses in one call; the proxy
                // is disposed afterwards.
                proxy.SetChildBusAddresses(addressInfos, Fdt.Communication.SetDeviceAddressMethod.bySetBusAddresses);
            }

            return project;
        }

        private ITypeInfoProvider DeviceType(DtmCategory category)
        {
            // The catalogue is opened read-write so it can be updated and saved when the DTM
            // installation has changed.
            using (IDTMCatalog catalog = _frame.GetDTMCatalog(DataAccessModeEnum.ReadWrite, null))
            {
                if (catalog.DTMInstallationChanged)
                {
                    catalog.Update();
                    catalog.Save();
                }

                // Single throws unless exactly one installed device type has the requested
                // category.
                return _frame.RuntimeFactory.CreateTypeInfoProvider(catalog.DeviceTypeQuery(string.Empty, string.Empty).Single(type => type.DTMType == category));
            }
        }

        private static string[] Addresses(IFrameProject project)
        {
            // The protocol comes from the project's last DTM. In these projects that is a device,
            // and Last throws on a project with no DTMs.
            Guid protocol = project.DTMs.Last().DTMTypeInfo.RequiredProtocols[0].ProtocolId;
            // One entry per node, in AllNodes order, with null where a node has no address for
            // that protocol.
            return project.Topology.AllNodes.Select(node => node.ListItem.GetCustomBusAddress(protocol)?.DisplayAddress).ToArray();
        }

        private TopologyImportExport Export(IFrameProject project)
        {
            // This also makes the given project current for later answers of the project service.
            _project = project;
            return _container.GetExportedValue<IExportManager>().Export(null, false);
        }

        /// <summary>
        /// Each DTM's tag, device type and data set with the DTMs in its channels.
        /// </summary>
        private static string Describe(TopologyImportExport data)
        {
            // Assigned null first so the lambda can call itself. For a DTM with data set A and
            // children B and C in channel c, it gives "A[c:B[];C[]]". The cast throws for any node
            // that is not an Fdt2DtmNode.
            Func<IEnumerable<DtmNode>, string> describe = null;
            describe = nodes => string.Join(";", nodes.Select(node => ((Fdt2DtmNode)node).ImportExportDataset
                + "[" + string.Join(",", node.ChannelNodes.Select(channel => channel.Id + ":" + describe(channel.ChildDtmNodes))) + "]"));
            return describe(data.DtmNodes);
        }

        private static object Call(string method, params object[] arguments)
        {
            try
            {
                // Only public static methods are looked up; a wrong name makes GetMethod return
                // null and Invoke throw.
                return Serializer.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, arguments);
            }
            catch (TargetInvocationException exception)
            {
                // The serializer's own exception is rethrown, so tests can match its type instead
                // of TargetInvocationException.
                throw exception.InnerException;
            }
        }
    }
}
