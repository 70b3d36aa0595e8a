/*
 * Enables and runs adding a catalogue device from a dialog. CanExecute takes a type-info source
 * from the parameter or from the dialog selection, then asks the project service whether it fits
 * the active node. Execute wraps the same kind of source in DTMDeviceTypeInfoEventArgs and passes
 * it to the AddCatalogueDevice action. Both subscribed events are relayed as this command's
 * CanExecuteChanged, so bound controls re-query when the dialog selection or the add action
 * changes.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using MelmeNix.Application.Services;
using MelmeNix.Application.Infrastructure;


namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Dialog variant that follows the dialog selection and its own change event and checks fit
    /// with ValidateFitDTM. It has no active-node or installed-DTM checks.
    /// </summary>
    [Export("AddDeviceCommandInDialog", typeof(ICommand))]
    public class AddDeviceCommandInDialog : ICommand
    {
        #region Fields
        private readonly IBaseApplicationActions _baseApplicationActions;
        private readonly IDeviceCatalogueSelection _deviceCatalogueSelection;
        private readonly IProjectService _projectService;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public AddDeviceCommandInDialog(IBaseApplicationActions baseApplication, IDeviceCatalogueSelection deviceCatalogueSelection, IProjectService projectService)
        {
            _baseApplicationActions = baseApplication;
            _deviceCatalogueSelection = deviceCatalogueSelection;
            // The handler is attached to the dialog-specific event, not SelectedDeviceChanged, so
            // changes to the main catalogue selection do not re-query this command.
            _deviceCatalogueSelection.SelectedDeviceChangedInDialog += OnSelectedDeviceChanged;
            _projectService = projectService;
            // This subscription only triggers a re-query. CanExecute does not ask the add action
            // whether it can run.
            _baseApplicationActions.AddCatalogueDevice.CanExecuteChanged += this.AddDeviceCommandCanExecuteChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read from the project service on every access, so CanExecute checks fit against
        /// whichever node is active at that moment.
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

        public bool CanExecute(object parameter)
        {
            Runtime.ITypeInfoProvider typeInfoPrivider = parameter as Runtime.ITypeInfoProvider;
            // A parameter that is not an ITypeInfoProvider, such as a string, becomes null here,
            // so the dialog selection decides; with nothing selected the result is false.
            if (typeInfoPrivider == null && _deviceCatalogueSelection.SelectedDeviceInDialog == null)
            {
                return false;
            }
            else if (typeInfoPrivider == null)
            {
               typeInfoPrivider = _deviceCatalogueSelection.SelectedDeviceInDialog;
            }
            return typeInfoPrivider != null && _projectService.ValidateFitDTM(typeInfoPrivider, this.ProjectNode);
        }

        public void Execute(object parameter)
        {

            // The parameter is preferred over the dialog selection, in the same order that
            // CanExecute uses.
            Runtime.ITypeInfoProvider typeInfoPrivider = parameter as Runtime.ITypeInfoProvider;
            if (typeInfoPrivider != null)
            {
                var e = new MelmeNix.Application.Model.DTMDeviceTypeInfoEventArgs(typeInfoPrivider);
                _baseApplicationActions.AddCatalogueDevice.ExecuteAction(e);
            }
            else
            {
                // The dialog selection object itself is passed as the type-info source, not a
                // TypeInfo property of it.
                var e = new MelmeNix.Application.Model.DTMDeviceTypeInfoEventArgs(_deviceCatalogueSelection.SelectedDeviceInDialog);
                _baseApplicationActions.AddCatalogueDevice.ExecuteAction(e);
            }
        }

        /// <summary>
        /// The empty initial handler lets both relay methods raise the event without a null check,
        /// even when nothing has subscribed.
        /// </summary>
        public event EventHandler CanExecuteChanged = (a, b) => { };
        #endregion

    }
}
