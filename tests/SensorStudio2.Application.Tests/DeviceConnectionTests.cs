using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using Fdt.Dtm;
using MelmeNix.Application.Actions;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// Connect and Disconnect of a device (078's go online and go offline actions, which hand on to the online/offline
    /// toggle), composed by MEF on a runtime project with the stand-in bus master and device. Connect's own check asks
    /// the network view's node (077, WPF), which does not load under Mono: Connect is run, not asked.
    /// </summary>
    public class DeviceConnectionTests : RuntimeProjectTestsBase
    {
        public DeviceConnectionTests()
            : base(new[] { typeof(GoOnlineAction), typeof(GoOfflineAction), typeof(GoOnlineOfflineAction) }, batch =>
                {
                    batch.AddExportedValue<IFdtProject>(new InterfaceDouble<IFdtProject>((name, args) => null).Instance);
                    batch.AddExportedValue<IProjectActiveNodeService>(new InterfaceDouble<IProjectActiveNodeService>((name, args) => null).Instance);
                    batch.AddExportedValue<ILocalizeService>(new InterfaceDouble<ILocalizeService>((name, args) => args.Last()).Instance);
                    batch.AddExportedValue<IProgressBarFactory>(new InterfaceDouble<IProgressBarFactory>((name, args) => name == "CreateProgressBar" ? ProgressBar() : null).Instance);
                })
        {
            UpdateCatalogue();
        }

        [Fact]
        public void AConnectedDeviceOffersDisconnectAndDisconnectTakesItOffline()
        {
            // With no desktop thread to queue them on, the project service's events reach the actions on the thread
            // that raises them, the stand-in DTM's worker for a disconnect, before the action returns.
            SynchronizationContext.SetSynchronizationContext(null);
            var projectService = (ProjectServiceWithoutDesktop)Container.GetExportedValue<IProjectService>();
            projectService.Create();
            IProjectNode busMaster = projectService.AddDTM(CatalogueType(DtmCategory.Communication), null, null, true);
            projectService.ActiveNode = projectService.AddDTM(CatalogueType(DtmCategory.Device), busMaster, "Channel1", true);
            var actions = Container.GetExportedValue<IBaseApplicationActions>();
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
            Assert.Empty(HandledExceptions);
        }

        private ITypeInfoProvider CatalogueType(DtmCategory category)
        {
            IDeviceTypeInfoEntry entry = Container.GetExportedValue<IDtmCatalogueService>().QueryForDeviceType(string.Empty, string.Empty).Single(type => type.DTMType == category);
            return Container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(entry);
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
