/*
 * Exposes adding a catalogue device to the project as a WPF ICommand that wraps the base
 * application's AddCatalogueDevice action. The device comes from the command parameter or from the
 * shared catalogue selection. Changes to either the selection or the wrapped action are re-raised
 * as this command's CanExecuteChanged, so bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Command
{
    public class AddDeviceCommand : ICommand
    {
        #region Fields
        private readonly IAction _addDeviceAction;
        private readonly IDeviceCatalogueSelection _deviceCatalogueSelection;
        private readonly IProjectService _projectService;
        private readonly IFdtProject _fdtProject;
        #endregion

        #region Constructors
        /// <summary>
        /// Both event subscriptions forward to CanExecuteChanged with this command as the sender,
        /// not the original source.
        /// </summary>
        public AddDeviceCommand(IBaseApplicationActions baseApplication, IDeviceCatalogueSelection deviceCatalogueSelection, IProjectService projectService, IFdtProject fdtProject)
        {
            _addDeviceAction = baseApplication.AddCatalogueDevice;
            _deviceCatalogueSelection = deviceCatalogueSelection;
            _deviceCatalogueSelection.SelectedDeviceChanged += OnSelectedDeviceChanged;
            _projectService = projectService;
            _fdtProject = fdtProject;

            _addDeviceAction.CanExecuteChanged += this.AddDeviceCommandCanExecuteChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is the active node as the project service sees it, and CanExecute passes it to the
        /// protocol-fit check. The null and DTM-installed checks in CanExecute read the FDT
        /// project's active node instead.
        /// </summary>
        public IProjectNode ProjectNode
        {
            get
            {
                return _projectService.ActiveNode;
            }
        }

        #endregion

        #region Methods       
        private void OnSelectedDeviceChanged(object sender, EventArgs e)
        {
            CanExecuteChanged(this, e);
        }

        private void AddDeviceCommandCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged(this, e);
        }

        /// <summary>
        /// A parameter takes precedence over the selection: CanExecute(catalogueA) checks
        /// catalogueA even when another device is selected. CanExecute(null) falls back to the
        /// selected device and returns false when nothing is selected. The wrapped action is asked
        /// last, with a null argument.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_fdtProject.ActiveNode is null)
                return false;
            if (_fdtProject.ActiveNode.IsDtmNotInstalled) 
                return false;
            IDeviceCatalogue deviceCatalogue = parameter as IDeviceCatalogue;
            if (deviceCatalogue == null && _deviceCatalogueSelection.SelectedDevice == null)
            {
                return false;
            }
            else if (deviceCatalogue == null)
            {
                deviceCatalogue = _deviceCatalogueSelection.SelectedDevice;
            }

            return deviceCatalogue != null && _projectService.ValidateDtmProtocolFit(deviceCatalogue, this.ProjectNode) && _addDeviceAction.CanExecute(null);
        }

        /// <summary>
        /// Unlike CanExecute, this reads the parameter as a type info provider rather than a
        /// catalogue entry. Any other parameter, including null, falls back to the selected
        /// device's TypeInfo, and with no selection the call does nothing.
        /// </summary>
        public void Execute(object parameter)
        {
            Runtime.ITypeInfoProvider typeInfoProvider = parameter as Runtime.ITypeInfoProvider;
            if (typeInfoProvider != null)
            {
                var e = new MelmeNix.Application.Model.DTMDeviceTypeInfoEventArgs(typeInfoProvider);
                _addDeviceAction.ExecuteAction(e);
            }
            else if (_deviceCatalogueSelection.SelectedDevice != null)
            {
                var e = new MelmeNix.Application.Model.DTMDeviceTypeInfoEventArgs(_deviceCatalogueSelection.SelectedDevice.TypeInfo);
                _addDeviceAction.ExecuteAction(e);
            }
        }

        /// <summary>
        /// It starts with an empty handler, so the forwarding methods can invoke it without a null
        /// check.
        /// </summary>
        public event EventHandler CanExecuteChanged = (a, b) => { };
        #endregion

    }
}
