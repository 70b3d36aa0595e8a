namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.About.RegisterProduct
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements in the mmFCA
    ///             Shell Window Register product view.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public class RegisterProductElements
    {
        /// <summary>   The register product in the mmFCA GUI Shell's Register product view. </summary>
        public static readonly string RegisterProduct = "RegisterProduct";
    }
}
