namespace MelmeNix.Application.Scanning.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The part's own resources (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager("MelmeNix.Application.Scanning.Properties.Resources", typeof(Resources).Assembly);
                }
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }
    }
}
