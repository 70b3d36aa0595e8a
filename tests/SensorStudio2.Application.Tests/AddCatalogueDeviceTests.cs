using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using Fdt.Dtm;
using MelmeNix.Application.Actions;
using MelmeNix.Application.ApplicationViews.Command;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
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
    /// active network node, whose type names WPF's ImageSource. The channel dialog needs the WPF desktop, which does
    /// not load under Mono: it settles the bus master's one channel as its view model does.
    /// </summary>
    public class AddCatalogueDeviceTests : RuntimeProjectTestsBase
    {
        private readonly DtmInfoService _dtmInfoService = (DtmInfoService)FormatterServices.GetUninitializedObject(typeof(DtmInfoService));

        public AddCatalogueDeviceTests()
            : base(new[]
                {
                    typeof(AddCatalogueDeviceAction), typeof(CommChannelSelectionAction), typeof(ProjectNodeSelectionManager),
                    typeof(DeviceCatalogueSelection), typeof(AddDeviceCommandInDialog)
                },
                batch => batch.AddExportedValue<IDialogViewModel>("DTMChannelSelectionDialog", new InterfaceDouble<IDialogViewModel>(AnswerChannelDialog).Instance))
        {
            var catalogue = Container.GetExportedValue<IDtmCatalogueService>();
            // The DTM info service's constructor runs up to its next to last line, the subscription to the desktop frame
            // manager, whose interface names WPF's Window: no object can implement it under Mono, so none is given.
            try
            {
                typeof(DtmInfoService).GetConstructors().Single().Invoke(_dtmInfoService, new object[]
                    { catalogue, null, Unanswered<IClassificationValueProvider>(), Unanswered<ICategoryNameService>(), Unanswered<IMarshal>(), Unanswered<IProtocolValueService>(), null, Container.GetExportedValue<IDeviceTypeIdentificationHelper>(), null });
            }
            catch (TargetInvocationException)
            {
                // The missing desktop frame manager ends the constructor there; the steps before it are done.
            }

            Container.SatisfyImportsOnce(_dtmInfoService);
            UpdateCatalogue();
        }

        [Fact]
        public void TheDialogAddsTheBusMasterAtTheRootAndTheTransmitterRowAddsTwoBelowItsChannel()
        {
            var projectService = (ProjectServiceWithoutDesktop)Container.GetExportedValue<IProjectService>();
            projectService.Create();
            var actions = Container.GetExportedValue<IBaseApplicationActions>();
            var selection = Container.GetExportedValue<IDeviceCatalogueSelection>();
            var addInDialog = Container.GetExportedValue<ICommand>("AddDeviceCommandInDialog");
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

            Assert.Empty(HandledExceptions);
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
    }
}
