namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon.Device
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements (Device Tab Group
    ///             view) in the mmFCA Shell Window Ribbon.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class DeviceElements
    {
        /// <summary> Cut menu item.</summary>
        public static readonly string Cut = "Cut";
        /// <summary> Copy menu item.</summary>
        public static readonly string Copy = "Copy";
        /// <summary> Paste menu item.</summary>
        public static readonly string Paste = "Paste";
        /// <summary> Add menu item.</summary>
        public static readonly string Add = "Add";
        /// <summary> Remove menu item.</summary>
        public static readonly string Remove = "Remove";
        /// <summary> Rename menu item.</summary>
        public static readonly string Rename = "Rename";
        /// <summary> Connect menu item.</summary>
        public static readonly string Connect = "Connect";
        /// <summary> Disconnect menu item.</summary>
        public static readonly string Disconnect = "Disconnect";
        /// <summary> Load from device menu item.</summary>
        public static readonly string LoadfromDevice = "LoadFromDevice";
        /// <summary> Store to device menu item.</summary>
        public static readonly string StoreToDevice = "StoreToDevice";
        /// <summary> Set offline parameter menu item.</summary>
        public static readonly string SetOfflineParameter = "SetOfflineParameter";
        /// <summary> Set online parameter menu item.</summary>
        public static readonly string SetOnlineParameter = "SetOnlineParameter";
        /// <summary> Configuration menu item.</summary>
        public static readonly string Configuration = "Configuration";
        /// <summary> Observe menu item.</summary>
        public static readonly string Observe = "Observe";
        /// <summary> Compare menu item.</summary>
        public static readonly string Compare = "Compare";
        /// <summary> Diagnosis menu item.</summary>
        public static readonly string Diagnosis = "Diagnosis";
        /// <summary> Channel functions menu item.</summary>
        public static readonly string ChannelFunctions = "ChannelFunctions";
        /// <summary> Additional functions menu item.</summary>
        public static readonly string AdditionalFunctions = "AdditionalFunctions";
        /// <summary> Update catalog menu item.</summary>
        public static readonly string UpdateCatalogue = "UpdateCatalogue";
        /// <summary> Filter on allowed menu item.</summary>
        public static readonly string FilterOnAllowed = "FilterOnAllowed";
        /// <summary>
        /// The DTM Info button. The string matches TopologyElements.DTMInfo, so a search must be
        /// scoped to the Device tab to find this one and not the Topology copy.
        /// </summary>
        public static readonly string DTMInfo = "DTMInfo";
        /// <summary>
        /// The button that exports the selected device's identification information.
        /// </summary>
        public static readonly string ExportDeviceIdentInfo = "ExportDeviceIdentInfo";
        /// <summary>
        /// The button that shows a device's setting page. Like the other ribbon ids in this class,
        /// it carries no common prefix.
        /// </summary>
        public static readonly string DisplaySettingPage = "DisplaySettingPage";
    }
}
