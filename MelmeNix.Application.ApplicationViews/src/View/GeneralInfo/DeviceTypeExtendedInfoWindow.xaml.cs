namespace MelmeNix.Application.ApplicationViews.View.GeneralInfo
{
    using MelmeNix.Application.Infrastructure.Dialog;

    /// <summary>
    /// Shows the extended information of a device type as read-only text.
    /// </summary>
    public partial class DeviceTypeExtendedInfoWindow : DialogWindow
    {
        public DeviceTypeExtendedInfoWindow()
        {
            this.InitializeComponent();
        }
    }
}
