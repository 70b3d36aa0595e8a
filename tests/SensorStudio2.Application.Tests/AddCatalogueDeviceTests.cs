using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using CommonServiceLocator;
using Fdt.Dtm;
using MelmeNix.Application.Actions;
using MelmeNix.Application.ApplicationViews.Command;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// Adding devices from the catalogue's rows: the rows the add-device dialog lists (the protocol fit 077's add
    /// command asks for), OK in the dialog (077's dialog command) and a row's Add (077's add command), with 078's add
    /// action, its channel selection and the project service, composed by MEF on a runtime project; the rows are made
    /// from the infos 077's DTM info service builds on the update of the runtime's catalogue of the stand-in DTMs. Not
    /// run: the ribbon's and row menu's Add device opening the dialog, and the add command's first check, the view's
    /// active network node, whose type names WPF's ImageSource. The channel dialog and the project service's handlers
    /// of the runtime's events need the WPF desktop, which does not load under Mono: the channel dialog settles the
    /// bus master's one channel as its view model does, and the project service creates its project as CreateProject
    /// does, making the project node of each node the topology adds as OnNodeAdded does.
    /// </summary>
    public class AddCatalogueDeviceTests : IDisposable
    {
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private readonly CompositionContainer _container;
        private readonly DtmInfoService _dtmInfoService = (DtmInfoService)FormatterServices.GetUninitializedObject(typeof(DtmInfoService));

        public AddCatalogueDeviceTests()
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            _container = new CompositionContainer(new TypeCatalog(
                typeof(ProjectServiceWithoutDesktop), typeof(ProjectServiceEvents), typeof(BaseAppEnvironment), typeof(MelmeNix.Application.FoundationObjects.Service.DtmProxyService),
                typeof(CustomBusAddressProvider), typeof(XmlDocumentHelper), typeof(ProtocolHandlersManager), typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler),
                typeof(BaseApplicationActions), typeof(AddCatalogueDeviceAction), typeof(CommChannelSelectionAction), typeof(ProjectNodeSelectionManager),
                typeof(DeviceCatalogueSelection), typeof(AddDeviceCommandInDialog), typeof(DeviceTypeIdentificationHelper),
                application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true)));
            var batch = new CompositionBatch();
            batch.AddExportedValue<IExceptionService>(new RecordingExceptionService(_handledExceptions));
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<IDesktopFrameManager>(null);
            batch.AddExportedValue<BaseAppEnvironmentGui>(null);
            batch.AddExportedValue<ICustomBusAddressProviderFdt1>(null);
            batch.AddExportedValue<INamedPipesManager>(null);
            batch.AddExportedValue<IUserAccountService>(null);
            batch.AddExportedValue<IMessageBoxService>(null);
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            batch.AddExportedValue<IDialogViewModel>("DTMChannelSelectionDialog", new InterfaceDouble<IDialogViewModel>(AnswerChannelDialog).Instance);
            _container.Compose(batch);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            string dtms = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTMs");
            _container.GetExportedValue<IFDTCONTAINERService>().Initialize("<configuration><appSettings><directorypaths>"
                + "<add key=\"DTMs\" value=\"" + dtms + "\"/><add key=\"DTMCatalog\" value=\"" + _catalogFile + "\"/>"
                + "</directorypaths></appSettings></configuration>", false);
            var catalogue = _container.GetExportedValue<IDtmCatalogueService>();
            // The DTM info service's constructor runs up to its last line, the subscription to the desktop frame
            // manager, whose interface names WPF's Window: no object can implement it under Mono.
            var constructed = Assert.Throws<TargetInvocationException>(() => typeof(DtmInfoService).GetConstructors().Single().Invoke(_dtmInfoService, new object[]
                { catalogue, null, Unanswered<IClassificationValueProvider>(), Unanswered<ICategoryNameService>(), Unanswered<IMarshal>(), Unanswered<IProtocolValueService>(), null, _container.GetExportedValue<IDeviceTypeIdentificationHelper>(), null }));
            Assert.IsType<NullReferenceException>(constructed.InnerException);
            _container.SatisfyImportsOnce(_dtmInfoService);
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            catalogue.Update();
            catalogue.WaitForCatalogUpdating();
        }

        public void Dispose()
        {
            _container.GetExportedValue<IDtmCatalogueService>().Dispose();
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            // The container is not disposed: the add action it would dispose asks the locator, this container, for
            // the project service.
            File.Delete(_catalogFile);
        }

        [Fact]
        public void TheDialogAddsTheBusMasterAtTheRootAndTheTransmitterRowAddsTwoBelowItsChannel()
        {
            var projectService = (ProjectServiceWithoutDesktop)_container.GetExportedValue<IProjectService>();
            projectService.Create();
            var actions = _container.GetExportedValue<IBaseApplicationActions>();
            var selection = _container.GetExportedValue<IDeviceCatalogueSelection>();
            var addInDialog = _container.GetExportedValue<ICommand>("AddDeviceCommandInDialog");
            var addDevice = new AddDeviceCommand(actions, selection, projectService, null);
            List<DeviceCatalogue> rows = CatalogueRows(addDevice);
            DeviceCatalogue busMasterRow = rows.Single(row => row.DtmCategory == DtmCategory.Communication);
            DeviceCatalogue transmitterRow = rows.Single(row => row.DtmCategory == DtmCategory.Device);

            // The dialog, with no active node, lists the bus master alone: OK adds it at the root.
            Assert.True(actions.AddCatalogueDevice.CanExecute(null));
            Assert.Same(busMasterRow, rows.Single(row => projectService.ValidateDtmProtocolFit(row, projectService.ActiveNode)));
            selection.SelectedDeviceInDialog = busMasterRow.TypeInfo;
            addInDialog.Execute(null);
            IProjectNode busMaster = projectService.RootNodes.Single();
            projectService.ActiveNode = busMaster;

            // Below the active bus master only the transmitter's row fits; its Add adds one each time.
            Assert.True(actions.AddCatalogueDevice.CanExecute(null));
            Assert.Same(transmitterRow, rows.Single(row => projectService.ValidateDtmProtocolFit(row, busMaster)));
            transmitterRow.AddDeviceCommand.Execute(null);
            transmitterRow.AddDeviceCommand.Execute(null);

            Assert.Empty(_handledExceptions);
            ITopologyNode[] transmitters = busMaster.TopologyNode.ChildNodes.ToArray();
            Assert.All(transmitters, transmitter => Assert.Equal(transmitterRow.TypeInfo.Name, transmitter.ListItem.DTMTypeInfo.Name));
            Assert.All(transmitters, transmitter => Assert.Equal("Channel1", transmitter.GetCommChannelID(busMaster.TopologyNode.NodeID)));
            Guid protocol = transmitterRow.RequiredProtocols.Single().ProtocolId;
            Assert.Equal(new[] { "1", "2" }, transmitters.Select(transmitter => transmitter.ListItem.GetCustomBusAddress(protocol).DisplayAddress).OrderBy(address => address).ToArray());
            Assert.Same(busMaster, projectService.ActiveNode);
        }

        /// <summary>
        /// The catalogue's rows, made from the DTM info service's infos as DeviceCatalogueViewModel makes them (the
        /// members the add checks read), their Add being the given command.
        /// </summary>
        private List<DeviceCatalogue> CatalogueRows(ICommand addDevice)
        {
            var deviceCommands = new InterfaceDouble<IDeviceCommands>((name, args) => name == "get_AddDevice" ? addDevice : null).Instance;
            return _dtmInfoService.DtmInfoList.Select(info => new DeviceCatalogue(deviceCommands, info)
            {
                TypeInfo = info.TypeInfo,
                RequiredProtocols = info.RequiredProtocols,
                SupportedProtocols = info.SupportedProtocols,
                DtmCategory = info.DtmCategory
            }).ToList();
        }

        private static T Unanswered<T>()
        {
            return new InterfaceDouble<T>((name, args) => null).Instance;
        }

        /// <summary>
        /// As DTMChannelSelectionViewModel.Initialize with one channel: it picks that channel and answers OK unshown.
        /// </summary>
        private static object AnswerChannelDialog(string name, object[] args)
        {
            if (name == "Initialize")
            {
                var parameters = (object[])args[0];
                ((ArrayList)parameters[3]).Add(((IDTMProxy)parameters[1]).CommChannelInfos.Single().Id);
            }

            return name == "get_DialogResult" ? (object)true : null;
        }

        /// <summary>
        /// The program's project service, creating its project as CreateProject does and handing on the DTMs' state
        /// changes as OnDTMStateChanged does on the desktop's thread.
        /// </summary>
        [Export(typeof(IProjectService))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        internal sealed class ProjectServiceWithoutDesktop : ProjectService
        {
            private static readonly MethodInfo CreateProjectNode = typeof(ProjectService).Assembly.GetType("MelmeNix.Application.Services.ProjectNodeFactory", true).GetMethod("Create");

            [ImportingConstructor]
            public ProjectServiceWithoutDesktop(IFDTCONTAINERService fdtContainerService, IExceptionService exceptionService)
                : base(fdtContainerService, null, null, exceptionService)
            {
            }

            public void Create()
            {
                m_project = RuntimeFrame.CreateProject(FixedProjectName, m_environment.Value, m_logListener);
                m_project.Topology.Events.NodeAdded += (sender, nodeId, parentNodeId) =>
                    CreateProjectNode.Invoke(null, new object[] { m_project.Topology.AllNodes[nodeId], m_project.DTMs[nodeId] });
                m_project.DTMs.Events.DTMStateChanged += (sender, dtmId, dtmState, error) => Events.OnStateChanged(this, dtmId, dtmState, error);
                IsProjectAvailable = true;
            }
        }
    }
}
