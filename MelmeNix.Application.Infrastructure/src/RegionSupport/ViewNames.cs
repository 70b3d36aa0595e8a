namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    /// <summary>
    /// Container class for storing View names used throughout the project
    /// </summary>
    public static class ViewNames
    {

        /// <summary>
        /// Names are compared as plain strings, so a change here must match every registration that
        /// uses the same text.
        /// </summary>
        public const string Main = "MainView";

        public const string Start = "StartView";

        /// <summary>
        /// Unlike the others, this value has no "View" suffix.
        /// </summary>
        public const string GeneralOptions = "GeneralOptions";
    }
}
