namespace MelmeNix.Application.UiAutomation.AutomationId
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for all parts in the
    ///             mmFCA Suite Main Window.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class ShellWindow
    {
        /// <summary>   The main window of the mmFCA Suite GUI </summary>
        public static readonly string Window = CommonAid.PrefixId + "MainWindow";

        /// <summary>   The initial user selection window it is displayed,
        ///             when the mmFCA Suite GUI is launched.
        ///             </summary>
        public static readonly string StartPage = "StartPage";

        /// <summary>   The user page with most of the mmFCA Suite featurality (Device List, Error Log, FDT monitor etc.) </summary>
        public static readonly string MainPage = "MainPage";

        /// <summary>   The backstage page with less frequent used mmFCA Suite featurality  (New, Open , Save As etc.)</summary>
        public static readonly string BackstagePage = "BackstagePage";
    }
}
