namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    using System.Windows.Media;
    using MelmeNix.Application.FoundationObjects;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Provides an interface for accessing the General Information view.
    /// </summary>
    public interface IGeneralInfo
    {
        /// <summary>
        /// Refreshes the data on the General Information view.
        /// </summary>
        /// <param name="deviceIcon">
        /// The device icon.
        /// </param>
        void RefreshData(ImageSource deviceIcon);

        /// <summary>
        /// Loads the device information.
        /// </summary>
        /// <param name="currentDevice">
        /// The currentDevice.
        /// </param>
        void LoadDeviceInformation(IDeviceCatalogue currentDevice);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is operating network view.
        /// </summary>
        bool IsOperatingNetworkView { get; set; }

        /// <summary>
        /// Gets or sets the active node.
        /// </summary>
        INetworkInfo ActiveNode { get; set; }
    }
}
