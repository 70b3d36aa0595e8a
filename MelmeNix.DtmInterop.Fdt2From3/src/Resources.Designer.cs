using System.Globalization;
using System.Resources;

namespace MelmeNix.DtmInterop.Fdt2From3
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceManager ??= new ResourceManager("MelmeNix.DtmInterop.Fdt2From3.Resources", typeof(Resources).Assembly); }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string IDTMInteropFactoryIncorrectTypeIn
        {
            get { return ResourceManager.GetString("IDTMInteropFactoryIncorrectTypeIn", resourceCulture); }
        }

        internal static string IDTMInteropFactoryIncorrectTypeInOldType
        {
            get { return ResourceManager.GetString("IDTMInteropFactoryIncorrectTypeInOldType", resourceCulture); }
        }

        internal static string IDTMInteropFactoryIncorrectTypeInNewType
        {
            get { return ResourceManager.GetString("IDTMInteropFactoryIncorrectTypeInNewType", resourceCulture); }
        }

        internal static string IDTMInteropFactoryCannotReplaceDTMOnDatasets
        {
            get { return ResourceManager.GetString("IDTMInteropFactoryCannotReplaceDTMOnDatasets", resourceCulture); }
        }

        internal static string IDTMInteropFactoryUnexpectedDTM
        {
            get { return ResourceManager.GetString("IDTMInteropFactoryUnexpectedDTM", resourceCulture); }
        }
    }
}
