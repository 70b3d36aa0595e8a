namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon.Messages
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements (Messages Tab Group
    ///             view) in the mmFCA Shell Window Ribbon.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class MessagesElements
    {
        /// <summary> Copy all messages in Error Log menu item.</summary>
        public static readonly string CopyAll = "CopyAll";
        /// <summary> Copy selected messages in Error Log menu item.</summary>
        public static readonly string CopySelected = "CopySelected";
        /// <summary> Delete all messages in Error Log menu item.</summary>
        public static readonly string CleanAllEntries = "CleanAllEntries";
        /// <summary> Toggle Auto Scroll in Error Log menu item.</summary>
        public static readonly string AutoScroll = "AutoScroll";
    }
}
