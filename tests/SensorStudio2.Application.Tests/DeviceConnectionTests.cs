using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using CommonServiceLocator;
using Fdt.Dtm;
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
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// Connect and Disconnect of a device (078's go online and go offline actions, which hand on to the online/offline
    /// toggle), composed by MEF on a runtime project with the stand-in bus master and device. Connect's own check asks
    /// the network view's node (077, WPF), which does not load under Mono: Connect is run, not asked.
    /// </summary>
    public class DeviceConnectionTests : IDisposable
    {
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private readonly CompositionContainer _container;

        public DeviceConnectionTests()
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            _container = new CompositionContainer(new TypeCatalog(
                typeof(AddCatalogueDeviceTests.ProjectServiceWithoutDesktop), typeof(ProjectServiceEvents), typeof(BaseAppEnvironment), typeof(MelmeNix.Application.FoundationObjects.Service.DtmProxyService),
                typeof(CustomBusAddressProvider), typeof(XmlDocumentHelper), typeof(ProtocolHandlersManager), typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler),
                typeof(BaseApplicationActions), typeof(GoOnlineAction), typeof(GoOfflineAction), typeof(GoOnlineOfflineAction), typeof(DeviceTypeIdentificationHelper),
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
            batch.AddExportedValue<IFdtProject>(new InterfaceDouble<IFdtProject>((name, args) => null).Instance);
            batch.AddExportedValue<IProjectActiveNodeService>(new InterfaceDouble<IProjectActiveNodeService>((name, args) => null).Instance);
            batch.AddExportedValue<ILocalizeService>(new InterfaceDouble<ILocalizeService>((name, args) => args.Last()).Instance);
            batch.AddExportedValue<IProgressBarFactory>(new InterfaceDouble<IProgressBarFactory>((name, args) => name == "CreateProgressBar" ? ProgressBar() : null).Instance);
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
            File.Delete(_catalogFile);
        }

        [Fact]
        public void AConnectedDeviceOffersDisconnectAndDisconnectTakesItOffline()
        {
            // With no desktop thread to queue them on, the project service's events reach the actions on the thread
            // that raises them, the stand-in DTM's worker for a disconnect, before the action returns.
            SynchronizationContext.SetSynchronizationContext(null);
            var projectService = (AddCatalogueDeviceTests.ProjectServiceWithoutDesktop)_container.GetExportedValue<IProjectService>();
            projectService.Create();
            IProjectNode busMaster = projectService.AddDTM(CatalogueType(DtmCategory.Communication), null, null, true);
            projectService.ActiveNode = projectService.AddDTM(CatalogueType(DtmCategory.Device), busMaster, "Channel1", true);
            var actions = _container.GetExportedValue<IBaseApplicationActions>();
            IAction connect = actions.GoOnline, disconnect = actions.GoOffline, toggle = actions.GoOnlineOffline;
            IDTMListItem device = projectService.ActiveNode.ListItem;
            Assert.Equal(DTMStateEnum.DTMRunning, device.DTMState);
            Assert.False(disconnect.CanExecute(null));

            connect.ExecuteAction(EventArgs.Empty);
            Assert.Equal(DTMStateEnum.DTMOnline, device.DTMState);
            Assert.True(disconnect.CanExecute(null));
            Assert.True(toggle.Toggle);

            disconnect.ExecuteAction(EventArgs.Empty);
            Assert.Equal(DTMStateEnum.DTMRunning, device.DTMState);
            Assert.False(disconnect.CanExecute(null));
            Assert.False(toggle.Toggle);
            Assert.Equal(DTMStateEnum.DTMOnline, busMaster.ListItem.DTMState);
            Assert.Empty(_handledExceptions);
        }

        private ITypeInfoProvider CatalogueType(DtmCategory category)
        {
            IDeviceTypeInfoEntry entry = _container.GetExportedValue<IDtmCatalogueService>().QueryForDeviceType(string.Empty, string.Empty).Single(type => type.DTMType == category);
            return _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(entry);
        }

        /// <summary>
        /// Runs the action it is shown for, as the progress window does.
        /// </summary>
        private static IProgressBar ProgressBar()
        {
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
    }
}
