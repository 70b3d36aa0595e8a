/*
 * Holds the shared string keys for the ribbon plugin: its plugin name, the action tab, the button
 * identifiers and a style key, each equal to its own identifier through nameof.
 */
namespace SensorStudio2.RibbonPlugin
{
    public class Constants
    {
        // best practices: less number of string -> eliminate the number of typing errors
        public const string StandardViewPlugin = nameof(StandardViewPlugin);
        public const string ActionTab = nameof(ActionTab);
        public const string ConnectButton = nameof(ConnectButton);
        public const string DisconnectButton = nameof(DisconnectButton);
        public const string UploadButton = nameof(UploadButton);
        public const string DownloadButton = nameof(DownloadButton);
        public const string GeneralNodeInfoButton = nameof(GeneralNodeInfoButton);
        public const string DeviceTypeInfoButton = nameof(DeviceTypeInfoButton);
        public const string SwitchToStandardViewButton = nameof(SwitchToStandardViewButton);
        public const string SwitchToExpertViewButton = nameof(SwitchToExpertViewButton);
    
        public const string CustomRibbonStyle = nameof(CustomRibbonStyle);
    }
}
