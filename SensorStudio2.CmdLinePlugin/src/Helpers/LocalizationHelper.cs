using System.Reflection;
using WPFLocalizeExtension.Extensions;


namespace SensorStudio2.CmdLinePlugin.Helpers
{
    /// <summary>
    /// Helper class for localization.
    /// </summary>
    public static class LocalizationHelper
    {
        #region Field

        /// <summary>
        /// The assembly name and resource class name as resource key prefix. The name format gives "AssemblyName:ResourceClassName:".
        /// Example: "LocalizeSampleApp:LocalizeResource:".
        /// </summary>
        private static string _resourceKeyPrefix;

        #endregion


        #region Constructor

        /// <summary>
        /// Static constructor of <see cref="LocalizationHelper"/>.
        /// </summary>
        static LocalizationHelper()
        {
            // The calling assembly is whichever first touches this class, so the prefix is fixed
            // by that first caller for the process lifetime.
            var assemblyName = Assembly.GetCallingAssembly().GetName().Name;

            // Replace the LocalizeResource with the corresponding localize resource class name in this Application.
            var localizeResourceClassName = nameof(Resources.LocalizeResource);

            // Build the resource key prefix.
            _resourceKeyPrefix = assemblyName + ":" + localizeResourceClassName + ":";
        }
        #endregion


        #region Methods

        /// <summary>
        /// Get the localized string.
        /// </summary>
        /// 
        /// <param name="resourceKey">The resource key.</param>
        /// 
        /// <returns>The value resolved for the resource key.</returns>
        public static string GetString(string resourceKey)
        {
            // The key takes the form "Assembly:LocalizeResource:Key", e.g.
            // "X:LocalizeResource:WelcomePageTitle"; an unresolved key leaves localizedText as
            // whatever LocExtension yields.
            new LocExtension(_resourceKeyPrefix + resourceKey).ResolveLocalizedValue(out string localizedText);
            return localizedText;
        }

        #endregion
    }
}
