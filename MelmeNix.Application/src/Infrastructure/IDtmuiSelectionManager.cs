namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Holds whether only the selected device's DTM user interfaces are shown.
    /// </summary>
    public interface IDtmuiSelectionManager
    {
        /// <summary>
        /// Gets or sets a value indicating whether to show DTMUIs for selected device only.
        /// If this property is true, only show programming UI of the selected device. 
        /// If it is false, the programming UIs of all the devices in current network will be displayed.
        /// </summary>
        bool ShowSelectedDeviceUiOnly { get; set; }
    }
}
