namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.NetworkView
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements in the mmFCA
    ///             Shell Window Network View.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public class NetworkViewElements
    {
        /// <summary>   The Network SubView in the mmFCA GUI Shell's Network view. </summary>
        public static readonly string RootNode = "RootNode";
        /// <summary>
        /// The asterisk element in the Network view. As a bare literal, a search must be scoped to
        /// the Network view, because other views may reuse the name.
        /// </summary>
        public static readonly string Asterisk = "Asterisk";
    }
}
