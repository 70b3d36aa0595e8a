namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.About.ProductWebsite
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Product Website view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class ProductWebsiteElements
    {
        /// <summary> 
        /// The id is defined as Product website button
        /// 
        /// </summary>
        public static readonly string ProductWebsite = "ProductWebsite";
    }
}
