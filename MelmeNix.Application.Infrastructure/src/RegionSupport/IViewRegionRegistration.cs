namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    /// <summary>
    ///  This interface provides much needed support for Prism "Views" by allowing views to 
    ///  indicate what region should be used for their appearance in Shell UI.
    /// </summary>
    public interface IViewRegionRegistration
    {
        /// <summary>
        ///     Get the Prism region for display.
        /// </summary> 
        string RegionName { get; }
    }
}
