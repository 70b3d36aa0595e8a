namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.About.ContactSupport
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Contact Support view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class ContactSupportElements
    {
        /// <summary> 
        /// The id is defined as Contact Support button
        /// 
        /// </summary>
        public static readonly string ContactSupport = "ContactSupport";
    }
}
