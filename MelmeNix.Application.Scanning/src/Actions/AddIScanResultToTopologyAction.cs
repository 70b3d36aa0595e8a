using System;
using System.Collections;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Scanning;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace FdtDtmIpc
{
    /// <summary>
    /// The scanned devices the user chose, handed on to be added to the project.
    /// </summary>
    public class AddIScanResultEventArgs : EventArgs
    {
        public AddIScanResultEventArgs(ArrayList devicesToBeAddedToTopology, object scanAction)
        {
            DevicesToBeAddedToTopology = devicesToBeAddedToTopology;
            ScanAction = scanAction;
        }

        /// <summary>
        /// The AssignedDeviceInfo entries to add.
        /// </summary>
        public ArrayList DevicesToBeAddedToTopology { get; private set; }

        public object ScanAction { get; private set; }

        /// <summary>
        /// The project nodes created, in the order of the devices.
        /// </summary>
        public ArrayList AddedNodes { get; } = new ArrayList();
    }

    /// <summary>
    /// Adds the chosen scanned devices to the topology below the channel they were found on, each
    /// at the address it was found at. A device whose place is taken (see
    /// ScanService.IsDeviceTypeAlreadyPlaced) is left out.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddIScanResultToTopologyAction : BaseAction
    {
        private readonly ScanService _scanService;

        [ImportingConstructor]
        public AddIScanResultToTopologyAction(ScanService scanService)
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            _scanService = scanService;
            Operation = UserAccountOperationEnum.AddDevice;
        }

        public override void Execute(EventArgs eventArgs)
        {
            var args = (AddIScanResultEventArgs)eventArgs;
            foreach (AssignedDeviceInfo device in args.DevicesToBeAddedToTopology)
            {
                ITypeInfoProvider typeInfo = device.DeviceTypeInfo.TypeInfo;
                string busAddress = null;
                if (_scanService.IsDeviceTypeAlreadyPlaced(device, ref typeInfo, ref busAddress) == true)
                {
                    continue;
                }

                args.AddedNodes.Add(_scanService.AddDeviceToProject(device));
            }
        }
    }
}
