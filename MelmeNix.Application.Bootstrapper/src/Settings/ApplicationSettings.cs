/*
 * Exposes three application-scoped limits and a switch; each property reads the settings indexer
 * under its own name and casts the value, and a value missing from the .config falls back to the
 * attribute's default.
 */
using System.Configuration;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// The application limits, read from the appSettings-like section of the program's .config.
    /// The bootstrapper hands Default to the composition as IApplicationSettings.
    /// </summary>
    public sealed class ApplicationSettings : ApplicationSettingsBase, IApplicationSettings
    {
        /// <summary>
        /// Synchronized is needed because it serializes access from several threads; the cast is
        /// needed because it returns SettingsBase.
        /// </summary>
        private static readonly ApplicationSettings DefaultInstance = (ApplicationSettings)Synchronized(new ApplicationSettings());

        public static ApplicationSettings Default
        {
            get { return DefaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1000")]
        public int MaxErrorsCount
        {
            // The key must match the property name exactly, or the indexer throws
            // SettingsPropertyNotFoundException.
            get { return (int)this["MaxErrorsCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1000")]
        public int MaxMessagesCount
        {
            get { return (int)this["MaxMessagesCount"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool OpenProjectInNewProcess
        {
            // There is no setter, since application-scoped values are read-only at run time.
            get { return (bool)this["OpenProjectInNewProcess"]; }
        }
    }
}
