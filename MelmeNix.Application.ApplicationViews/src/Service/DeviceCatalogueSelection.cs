#pragma warning disable 0067

namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;

    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Runtime;

    /// <summary>
    /// The service provides the capability to mark the selected device in catalogue.
    /// </summary>
    [Export(typeof(IDeviceCatalogueSelection))]
     [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceCatalogueSelection : IDeviceCatalogueSelection
    {
        /// <summary>
        /// Selections in the main window and in the dialog are tracked apart, each with its own
        /// change event.
        /// </summary>
        private IDeviceCatalogue _selectedDevice;

        private ITypeInfoProvider _selectedDeviceInDialog;

        private bool _isDeviceCatalogueEmpty;

        /// <summary>
        /// Occurs when IsDeviceCatalogueEmpty has changed.
        /// </summary>
        public event EventHandler IsDeviceCatalogueEmptyChanged = delegate { };

        /// <summary>
        /// Occurs when the selected device in device catalogue has changed in the main window.
        /// </summary>
        public event EventHandler SelectedDeviceChanged = delegate { };

        /// <summary>
        /// Occurs when the selected device in device catalogue has changed in the dialog.
        /// </summary>
        public event EventHandler SelectedDeviceChangedInDialog = delegate { };

        /// <summary>
        /// Gets or sets a value indicating whether the device catalogue is empty.
        /// </summary>
        /// <value><c>true</c> if this the device catalogue is empty; otherwise, <c>false</c>.</value>
        public bool IsDeviceCatalogueEmpty
        {
            get
            {
                return _isDeviceCatalogueEmpty;
            }

            // Raises the event on every set, even when the value is unchanged.
            set
            {
                _isDeviceCatalogueEmpty = value;
                IsDeviceCatalogueEmptyChanged(this, null);
            }
        }

        /// <summary>
        /// Gets or sets the selected device in device catalogue in main window.
        /// </summary>
        public IDeviceCatalogue SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }

            // Raises the event only when the reference changes; setting the same device again is
            // silent.
            set
            {
                if (_selectedDevice != value)
                {
                    _selectedDevice = value;
                    SelectedDeviceChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected device in device catalogue in dialog.
        /// </summary>
        public ITypeInfoProvider SelectedDeviceInDialog
        {
            get
            {
                return _selectedDeviceInDialog;
            }

            // Same rule as SelectedDevice: only a change of reference raises the dialog event.
            set
            {
                if (_selectedDeviceInDialog != value)
                {
                    _selectedDeviceInDialog = value;
                    SelectedDeviceChangedInDialog(this, null);
                }
            }
        }
    }
}
