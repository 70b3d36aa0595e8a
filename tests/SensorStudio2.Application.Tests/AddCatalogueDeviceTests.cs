using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CommonServiceLocator;
using Fdt.Dtm;
using MelmeNix.Application.Actions;
using MelmeNix.Application.ApplicationViews.Command;
using MelmeNix.Application.ApplicationViews.Service;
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
    /// Add device from the catalogue (the ribbon's and the network row menu's Add device, then OK in the add-device
    /// dialog): 077's dialog command, 078's add action, its channel selection and the project service, composed by MEF
    /// on a runtime project and the stand-in DTMs of the runtime's catalogue. The channel dialog and the project
    /// service's handlers of the runtime's events need the WPF desktop, which does not load under Mono: the channel
    /// dialog settles the bus master's one channel as its view model does, and the project service creates its
    /// project as CreateProject does, making the project node of each node the topology adds as OnNodeAdded does.
    /// </summary>
    public class AddCatalogueDeviceTests : IDisposable
    {
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private readonly CompositionContainer _container;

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
        public void TheDialogAddsTheCatalogueDeviceBelowTheChannelOfTheActiveBusMaster()
        {
            var projectService = (ProjectServiceWithoutDesktop)_container.GetExportedValue<IProjectService>();
            projectService.Create();
            IAction addAction = _container.GetExportedValue<IBaseApplicationActions>().AddCatalogueDevice;
            var selection = _container.GetExportedValue<IDeviceCatalogueSelection>();
            var addInDialog = _container.GetExportedValue<ICommand>("AddDeviceCommandInDialog");

            // The bus master first, with no active node: at the root.
            Assert.True(addAction.CanExecute(null));
            selection.SelectedDeviceInDialog = CatalogueType(DtmCategory.Communication);
            addInDialog.Execute(null);
            IProjectNode busMaster = projectService.RootNodes.Single();
            projectService.ActiveNode = busMaster;

            Assert.True(addAction.CanExecute(null));
            ITypeInfoProvider transmitterType = CatalogueType(DtmCategory.Device);
            selection.SelectedDeviceInDialog = transmitterType;
            Assert.True(addInDialog.CanExecute(null));
            addInDialog.Execute(null);

            Assert.Empty(_handledExceptions);
            ITopologyNode transmitter = busMaster.TopologyNode.ChildNodes.Single();
            Assert.Equal(transmitterType.Name, transmitter.ListItem.DTMTypeInfo.Name);
            Assert.Equal("Channel1", transmitter.GetCommChannelID(busMaster.TopologyNode.NodeID));
            Assert.Equal("1", transmitter.ListItem.GetCustomBusAddress(transmitterType.RequiredProtocols.Single().ProtocolId).DisplayAddress);
            Assert.Same(busMaster, projectService.ActiveNode);
        }

        /// <summary>
        /// A catalogue row's type, as the device catalogue's DTM info service makes it.
        /// </summary>
        private ITypeInfoProvider CatalogueType(DtmCategory category)
        {
            IDeviceTypeInfoEntry entry = _container.GetExportedValue<IDtmCatalogueService>().QueryForDeviceType(string.Empty, string.Empty).Single(type => type.DTMType == category);
            return _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(entry);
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
