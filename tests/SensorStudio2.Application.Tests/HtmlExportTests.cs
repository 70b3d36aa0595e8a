/*
 * Composes the HTML export parts with MEF in a container that holds only the listed types and some
 * values supplied by hand. It builds a runtime project with a communication DTM and one device DTM
 * below it, then checks the pages and the file hierarchy the print manager writes. xUnit
 * constructs the class once per test, so each test gets a fresh container, catalogue file, output
 * folder and project, and Dispose removes them afterwards. The print manager reaches the project
 * through ProjectDouble, which wraps the runtime topology in Node objects, and gets its paths and
 * style sheets through Descriptor. A separate test drives ProcessRunner alone with a program path
 * that doesn't exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.AccountManagement.Services;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.HTMLExport;
using MelmeNix.Application.PDFReport;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Runtime.Tests;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The HTML export (082) as the frame composes it (MEF), on a runtime frame project holding the stand-in
    /// communication DTM with the stand-in device DTM below it. The export service's own descriptor reads the
    /// product name from the OEM settings and the frame's project service needs the desktop, whose WPF types
    /// don't load under Mono, so the print manager below them is given a descriptor and a project service that
    /// hand on the same values.
    /// </summary>
    public class HtmlExportTests : IDisposable
    {
        /// <summary>
        /// The catalogue file is unique per test instance. The FDT container's configuration places
        /// its DTM catalogue in this file, and Dispose deletes it.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly string _outputFolder = Path.Combine(Path.GetTempPath(), "HtmlExport-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// RecordingExceptionService fills this list, so a test can assert that no exception was
        /// caught and handled during the export.
        /// </summary>
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private CompositionContainer _container;
        /// <summary>
        /// The device node is the single child of the single root node. Tests read its tag and DTM
        /// id to find its page.
        /// </summary>
        private IProjectNode _device;

        public HtmlExportTests()
        {
            Directory.CreateDirectory(_outputFolder);
            ComposeWithProject();
        }

        public void Dispose()
        {
            // The frame is reached through the container's service, so it is released before the
            // container that holds that service is disposed.
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
            Directory.Delete(_outputFolder, true);
        }

        [Fact]
        public void ExportProjectDocumentationWritesOverviewAndDevicePages()
        {
            IPrintManager printManager = _container.GetExportedValue<IPrintManager>();
            var progress = new List<int>();
            // Collects every reported percentage; the last assertion expects the highest one to be
            // 100.
            printManager.Events.Progress += (sender, args) => progress.Add(args.Progress);

            // With no node and no function id the print covers the project, as the overview and
            // the device page checked below show. False selects the ordinary pages, not the PDF
            // report variant.
            var info = printManager.Print(new Descriptor(null, null, Path.Combine(_outputFolder, "Plant.html")), false);

            Assert.NotNull(info);
            Assert.Empty(_handledExceptions);
            // A project never saved names its pages after the unnamed project text.
            string devicePageName = "Print_Text_UnnamedProject_1.html";
            string overview = File.ReadAllText(info.MainPagePath);
            Assert.Equal(Path.Combine(_outputFolder, "Plant.html"), info.MainPagePath);
            // The documentation folder is named after the main page's file name without its
            // extension: "Plant.html" gives "Plant - Print_Text_DocumentationRelativePath". The
            // link is relative to the main page.
            Assert.Contains("<a href=\"Plant - Print_Text_DocumentationRelativePath/" + devicePageName + "\">" + _device.ListItem.TAG + "</a>", overview);
            // The two description lines from ProjectDouble come out in order, each followed by
            // <BR>.
            Assert.Contains("Tank farm<BR>Line 2<BR>", overview);
            Assert.Contains("id=\"" + _device.ListItem.DTMID + "\"", info.FileHierarchy);
            string documentation = Path.Combine(_outputFolder, "Plant - Print_Text_DocumentationRelativePath");
            Assert.True(File.Exists(Path.Combine(documentation, "Logo.png")));
            string devicePage = File.ReadAllText(Path.Combine(documentation, devicePageName));
            Assert.Contains("<div title=\"XHTML File Content\">", devicePage);
            Assert.Contains("<td>Address</td>", devicePage);
            Assert.Equal(100, progress.Max());
        }

        [Fact]
        public void ExportForThePdfReportNamesEachDevicesPageForTheReport()
        {
            IPrintManager printManager = _container.GetExportedValue<IPrintManager>();
            // True selects the PDF report variant. The main page name "Main.Html" gives the "Main
            // - ..." folder that the analyser's answer is checked against.
            var info = printManager.Print(new Descriptor(null, null, Path.Combine(_outputFolder, "Main.Html")), true);
            var analyser = _container.GetExportedValue<IPdfReportXmlAnalyser>();

            // The analyser reads the file hierarchy XML returned by the print and maps a device id
            // to that device's page path, relative to the output folder.
            analyser.Initialize(info.FileHierarchy);

            string devicePage = analyser.GetDeviceHtmlFileNameByDeviceId(_device.ListItem.DTMID);
            Assert.Equal("Main - Print_Text_DocumentationRelativePath/Print_Text_ProjectReportFilePrefix_1.html", devicePage);
            string page = File.ReadAllText(Path.Combine(_outputFolder, devicePage));
            Assert.Contains("<td>Address</td>", page);
            // A report page leaves out the page header fields (title, name, address, parent).
            Assert.DoesNotContain("Print_Text_UserDefinedName", page);
            // A device id that is absent from the hierarchy yields an empty string, not an
            // exception.
            Assert.Equal(string.Empty, analyser.GetDeviceHtmlFileNameByDeviceId(Guid.NewGuid().ToString()));
        }

        [Fact]
        public void ExportDtmParametersWritesTheDtmsParameterReport()
        {
            IPrintManager printManager = _container.GetExportedValue<IPrintManager>();
            string saveFile = Path.Combine(_outputFolder, "Device.html");

            // The descriptor names the device node and function id "9". The result tells whether a
            // page was written to saveFile.
            Assert.True(printManager.PrintDtmParameters(new Descriptor(_device, "9", saveFile), false));

            string page = File.ReadAllText(saveFile);
            Assert.Contains("<td>Address</td>", page);
            // The parameter page must not carry the XHTML file name division.
            Assert.DoesNotContain("<div name=\"XHTML File Name\">", page);
            // A function id the DTM has no report for gives no page.
            Assert.False(printManager.PrintDtmParameters(new Descriptor(_device, "99", saveFile), false));
        }

        [Fact]
        public void PdfConversionWithoutTheConverterProgramFinishesWithAnError()
        {
            var runner = new ProcessRunner();
            // Lets the test thread block until TasksFinished has been raised.
            var finished = new System.Threading.ManualResetEventSlim();
            runner.TasksFinished += (sender, args) => finished.Set();

            // No converter program stands in the folder, so its start fails on the worker thread.
            runner.StartProcesses(new List<ProcessStartInfo> { new ProcessStartInfo(Path.Combine(_outputFolder, "wkhtmltopdf.exe")) });

            // Waits at most 30 seconds (30000 ms), so a missing event fails the test instead of
            // hanging it.
            Assert.True(finished.Wait(30000));
            Assert.True(runner.SomeErrorOccured);
        }

        private void ComposeWithProject()
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            var htmlExport = typeof(HtmlPrintManager).Assembly;
            // Only these types are composed. FDTContainerService and XmlExporter are looked up by
            // name with throwOnError true, so a renamed type fails here. DisableSilentRejection
            // makes a part with an unmet import throw during composition instead of being dropped
            // quietly.
            _container = new CompositionContainer(new TypeCatalog(
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true),
                typeof(CustomBusAddressService), typeof(DtmProxyService), typeof(UserAccountManager), typeof(SecurePasswordService), typeof(UserAccountPersistService),
                typeof(HtmlPrintManager), htmlExport.GetType("MelmeNix.Application.HTMLExport.XmlExporter", true), typeof(PdfReportXmlAnalyser)), CompositionOptions.DisableSilentRejection);
            var batch = new CompositionBatch();
            // Persistence, logging and the message box are exported as null. Their imports are
            // satisfied, but any call on them would throw, so the paths under test must not use
            // them.
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<IExceptionService>(new RecordingExceptionService(_handledExceptions));
            batch.AddExportedValue<ILocalizeService>(LocalizeService.Current);
            batch.AddExportedValue<IMessageBoxService>(null);
            batch.AddExportedValue<IPdfReportSettings>(new ReportSettings());
            // Runs the action passed as the first argument at once on the calling thread and
            // returns null. Work the export marshals therefore finishes inside the call that
            // requested it.
            batch.AddExportedValue<IMarshal>(new InterfaceDouble<IMarshal>((name, args) => { ((Action)args[0])(); return null; }).Instance);
            var projectService = new ProjectDouble();
            batch.AddExportedValue<IProjectService>(projectService.Service);
            _container.Compose(batch);
            // Code that resolves services through the service locator now reaches this same
            // container and its parts.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            var fdtContainer = _container.GetExportedValue<IFDTCONTAINERService>();
            // The configuration places the frame's DTM catalogue in _catalogFile.
            fdtContainer.Initialize(RuntimeProjectTestsBase.StandInDtmsConfiguration(_catalogFile), false);

            IRuntimeFrame frame = fdtContainer.RuntimeFrame;
            IFrameProject project = frame.CreateProject("Plant", new TestEnvironment(), null);
            IDTMListItem communication = project.DTMs.AddDtm(DeviceType(frame, Fdt.Dtm.DtmCategory.Communication));
            // A null parent makes the communication DTM a root node of the topology.
            project.Topology.AddDTM(communication.DTMID, null, null);
            ITypeInfoProvider deviceType = DeviceType(frame, Fdt.Dtm.DtmCategory.Device);
            using (IDTMProxy proxy = communication.OpenDTM())
            {
                // Picks the first channel that supports any protocol the device type requires.
                // First throws if no channel matches, which fails the setup.
                CommChannelInfo channel = proxy.CommChannelInfos.First(info => info.SupportedProtocols.Any(supported => deviceType.RequiredProtocols.Any(required => required.ProtocolId == supported.ProtocolId)));
                IDTMListItem device = project.DTMs.AddDtm(deviceType);
                // Attaching the device under the communication DTM on that channel builds the
                // single root with a single child that _device is read from.
                project.Topology.AddDTM(device.DTMID, communication.DTMID, channel.Id);
            }

            // ProjectDouble reads Project on every call, so it is set once the topology is
            // complete.
            projectService.Project = project;
            // Single throws unless there is exactly one root node with exactly one child.
            _device = projectService.RootNodes.Single().Children.Single();
        }

        private static ITypeInfoProvider DeviceType(IRuntimeFrame frame, Fdt.Dtm.DtmCategory category)
        {
            using (IDTMCatalog catalog = frame.GetDTMCatalog(DataAccessModeEnum.ReadWrite, null))
            {
                // When the installed DTMs differ from the saved catalogue, the catalogue is
                // rebuilt and written back to its file before the query, so the query sees the
                // current installation.
                if (catalog.DTMInstallationChanged)
                {
                    catalog.Update();
                    catalog.Save();
                }

                // An empty filter and an empty sort list every device type. Single requires
                // exactly one installed type of the requested category and throws otherwise.
                return frame.RuntimeFactory.CreateTypeInfoProvider(catalog.DeviceTypeQuery(string.Empty, string.Empty).Single(type => type.DTMType == category));
            }
        }

        /// <summary>
        /// The project service as the export reads it (its nodes, node count, description and state) over a project of
        /// the runtime frame; the frame's project service needs the WPF desktop, which doesn't load under Mono.
        /// </summary>
        private sealed class ProjectDouble : System.Runtime.Remoting.Proxies.RealProxy
        {
            /// <summary>
            /// The transparent proxy implements IProjectService and routes every member call,
            /// getters included, into Invoke.
            /// </summary>
            public ProjectDouble() : base(typeof(IProjectService)) { }

            public IFrameProject Project { get; set; }

            /// <summary>
            /// This is the object exported to the container as IProjectService.
            /// </summary>
            public IProjectService Service => (IProjectService)GetTransparentProxy();

            /// <summary>
            /// Builds new Node wrappers over the topology's root nodes on every read, so two reads
            /// return different wrapper instances.
            /// </summary>
            public IProjectNode[] RootNodes => Project.Topology.RootNodes.Select(node => (IProjectNode)new Node(node)).ToArray();

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
                object result;
                // Only the four getters the export reads are answered. Any other member throws
                // NotSupportedException carrying its name, so an unexpected use fails the test
                // where it happens.
                switch (call.MethodName)
                {
                    case "get_RootNodes": result = RootNodes; break;
                    // Counts every node in the topology; the project built here has two.
                    case "get_NodesCount": result = Project.Topology.AllNodes.Count(); break;
                    case "get_Description": result = new[] { "Tank farm", "Line 2" }; break;
                    case "get_IsNew": result = true; break;
                    default: throw new NotSupportedException(call.MethodName);
                }

                // Returns the result as the call's return value, with no out arguments.
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Presents a topology node as a project node, wrapping parents and children anew on each
        /// read. Members the export does not use throw NotSupportedException.
        /// </summary>
        private sealed class Node : IProjectNode
        {
            public Node(ITopologyNode node)
            {
                TopologyNode = node;
            }

            public IProjectNode[] Parents => TopologyNode.ParentNodes.Select(node => (IProjectNode)new Node(node)).ToArray();
            public IProjectNode[] Children => TopologyNode.ChildNodes.Select(node => (IProjectNode)new Node(node)).ToArray();
            public IProjectNode[] Siblings => throw new NotSupportedException();
            public ITopologyNode TopologyNode { get; }
            public IDTMListItem ListItem => TopologyNode.ListItem;
            /// <summary>
            /// No windows are open and the node is always alive, while BringToFront always returns
            /// false.
            /// </summary>
            public IEnvironmentWindow[] OpenedWindows => new IEnvironmentWindow[0];
            public bool IsAlive => true;
            public bool BringToFront(IEnvironmentWindow window) => false;
            public void UpdateListItem(IDTMListItem listItem) => throw new NotSupportedException();
        }

        /// <summary>
        /// Print settings for the print manager: the target location, the node and function id, and
        /// the style sheets and logo folder from the "Xsl Style Sheet" folder under the
        /// application's base directory.
        /// </summary>
        private sealed class Descriptor : IPrintDescriptor
        {
            private static readonly string StyleSheets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Xsl Style Sheet");

            public Descriptor(IProjectNode node, string functionId, string saveFile)
            {
                Node = node;
                FunctionId = functionId;
                // saveFile must be an absolute path, because the Uri constructor throws on a
                // relative one.
                PrintLocation = new Uri(saveFile);
            }

            public IProjectNode Node { get; }
            public string FunctionId { get; }
            public bool IncludeSubNodes => true;
            public Uri Logo => new Uri(Path.Combine(StyleSheets, "Images"));
            public Uri PrintLocation { get; }
            /// <summary>
            /// Both style sheets are read from disk on every access, so the files must sit in the
            /// folder beside the test assembly.
            /// </summary>
            public string StyleSheet => File.ReadAllText(Path.Combine(StyleSheets, "FDTEntire.xsl"));
            public string StyleSheetForPdfReport => File.ReadAllText(Path.Combine(StyleSheets, "FDTEntireForPdfReport.xsl"));
            public string ProductName => "Sensor Studio 2";
            public string ProductVersion => "2.0.0.0";
        }

        /// <summary>
        /// Report settings with logos, notes and device settings turned on and the headers and
        /// footers left null. Update, upgrade, save and reload do nothing.
        /// </summary>
        private sealed class ReportSettings : IPdfReportSettings
        {
            public string HeaderLeft { get; set; }
            public string HeaderCenter { get; set; }
            public string HeaderRight { get; set; }
            public string FooterLeft { get; set; }
            public string FooterCenter { get; set; }
            public string FooterRight { get; set; }
            public bool PrintApplicationLogo { get; set; } = true;
            public bool PrintCompanyLogo { get; set; } = true;
            // Both read the DTM information service of 077, which this container does not hold.
            public bool PrintDeviceDescription { get; set; }
            public bool PrintDtmInfo { get; set; }
            public bool PrintNotes { get; set; } = true;
            public bool PrintDeviceSettings { get; set; } = true;
            public bool IsUpgradeFromPreviousSetting { get; set; }
            public void UpdateSettings() { }
            public void Upgrade() { }
            public void Save() { }
            public void Reload() { }
        }
    }
}
