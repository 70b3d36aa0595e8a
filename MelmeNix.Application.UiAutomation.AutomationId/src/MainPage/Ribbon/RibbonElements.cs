namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the
    ///             elements in the mmFCA Shell Window Ribbon exept for the Tab Groups Project
    ///             andpecific device functions..
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class RibbonElements
    {
        /// <summary>   The Device Tab of the Ribbon.</summary>
        public static readonly string DeviceTab = "DeviceTab";

        /// <summary>   The Topology Tab of the Ribbon. </summary>
        public static readonly string TopologyTab = "TopologyTab";

        /// <summary>   The View Tab of the Ribbon.</summary>
        public static readonly string ViewTab = "ViewTab";

        /// <summary>   The Group & Filter Tab of the Ribbon. </summary>
        public static readonly string GroupAndFilterTab = "GroupAndFilterTab";

        /// <summary>   The Messages.</summary>
        public static readonly string MessagesTab = "MessagesTab";
        /// <summary>
        /// The Project tab. The class summary excludes the Project tab group, but the tab itself
        /// still has an id here.
        /// </summary>
        public static readonly string ProjectTab = "ProjectTab";
    }
}
