/*
 * String identifiers for the built-in device ribbon buttons. They cover connecting, loading and
 * storing, opening the device UI views, and the channel and additional function lists.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    /// <summary>
    /// These are const fields, so their values are copied into every referencing assembly at
    /// compile time. Changing a value means rebuilding those assemblies.
    /// </summary>
    public class BuildInDeviceButtons
    {
        public const string Connect = "Connect";
        public const string Disconnect = "Disconnect";
        public const string LoadFromDevice = "LoadFromDevice";
        public const string StoreToDevice = "StoreToDevice";

        public const string OfflineUi = "OfflineUI";
        public const string OnlineUi = "OnlineUI";
        /// <summary>
        /// The field name ConfigUi differs from its value "ConfigurationUI", and code receives the
        /// value.
        /// </summary>
        public const string ConfigUi = "ConfigurationUI";
        public const string ObserveUi = "ObserveUI";
        public const string CompareUi = "CompareUI";
        public const string DiagnosisUi = "DiagnosisUI";

        public const string ChannelFunctions = "ChannelFunctions";
        public const string AdditionalFunctions = "AdditionalFunctions";
    }
}
