namespace MelmeNix.Application.UiAutomation.AutomationId.StartPage
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the
    ///             elements in the mmFCA Shell Window Start Page.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class StartPageElements
    {
        /// <summary>   The Start Page New button, that will open a blank mmFCA Suite Project </summary>
        public static readonly string NewButton = "New";

        /// <summary>   The Start Page Import button </summary>
        public static readonly string ImportButton = "Import";

        /// <summary>   The Start Page Brows button, that will open the Backstage Open page </summary>
        public static readonly string BrowseButton = "Browse";
    }
}
