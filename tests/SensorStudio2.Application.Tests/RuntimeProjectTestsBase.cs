using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;
using MelmeNix.Application.Actions;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Scanning.Tests;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The program's project service, application actions, catalogue and FDT container (078), composed by MEF with the
    /// given parts and exports on the runtime and its catalogue of the stand-in DTMs; what the WPF desktop brings is
    /// null, but for the message boxes, whose texts are kept in ShownMessages. The project service's handlers of the
    /// runtime's events need that desktop: its project is created as CreateProject does, making the project node of
    /// each node the topology adds as OnNodeAdded does.
    /// </summary>
    public abstract class RuntimeProjectTestsBase : IDisposable
    {
        protected readonly List<Exception> HandledExceptions = new List<Exception>();
        protected readonly List<string> ShownMessages = new List<string>();
        protected readonly CompositionContainer Container;
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");

        protected RuntimeProjectTestsBase(IEnumerable<Type> parts, Action<CompositionBatch> export)
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            Container = new CompositionContainer(new TypeCatalog(new[]
            {
                typeof(ProjectServiceWithoutDesktop), typeof(ProjectServiceEvents), typeof(BaseAppEnvironment), typeof(MelmeNix.Application.FoundationObjects.Service.DtmProxyService),
                typeof(CustomBusAddressProvider), typeof(XmlDocumentHelper), typeof(ProtocolHandlersManager), typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler),
                typeof(BaseApplicationActions), typeof(DeviceTypeIdentificationHelper),
                application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true)
            }.Concat(parts)));
            var batch = new CompositionBatch();
            batch.AddExportedValue<IExceptionService>(new RecordingExceptionService(HandledExceptions));
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<IDesktopFrameManager>(null);
            batch.AddExportedValue<BaseAppEnvironmentGui>(null);
            batch.AddExportedValue<ICustomBusAddressProviderFdt1>(null);
            batch.AddExportedValue<INamedPipesManager>(null);
            batch.AddExportedValue<IUserAccountService>(null);
            batch.AddExportedValue<IMessageBoxService>(new InterfaceDouble<IMessageBoxService>((name, args) => { ShownMessages.Add((string)args[0]); return null; }).Instance);
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            export(batch);
            Container.Compose(batch);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(Container));

            Container.GetExportedValue<IFDTCONTAINERService>().Initialize(StandInDtmsConfiguration(_catalogFile), false);
        }

        public void Dispose()
        {
            Container.GetExportedValue<IDtmCatalogueService>().Dispose();
            Container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            // The container is not disposed: the add action it would dispose asks the locator, this container, for
            // the project service.
            File.Delete(_catalogFile);
        }

        /// <summary>
        /// The runtime's configuration of the stand-in DTMs beside the tests and the given catalogue file.
        /// </summary>
        internal static string StandInDtmsConfiguration(string catalogFile)
        {
            return "<configuration><appSettings><directorypaths>"
                + "<add key=\"DTMs\" value=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTMs") + "\"/><add key=\"DTMCatalog\" value=\"" + catalogFile + "\"/>"
                + "</directorypaths></appSettings></configuration>";
        }

        /// <summary>
        /// Reads the stand-in DTMs into the runtime's catalogue, writable, and waits for it.
        /// </summary>
        protected IDtmCatalogueService UpdateCatalogue()
        {
            var catalogue = Container.GetExportedValue<IDtmCatalogueService>();
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            catalogue.Update();
            catalogue.WaitForCatalogUpdating();
            return catalogue;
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
