/*
 * Holds seven layout strings as user-scoped settings, each property reading and writing the base
 * indexer under its own name. One shared instance exists. It is created when the type is first
 * used, passed through Synchronized, and reached through Default. The strings are opaque here:
 * nothing in this class parses, checks or combines them, so whatever is written is read back
 * unchanged.
 */
using System.Configuration;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// The saved window, view, quick access bar and ribbon layouts, kept in the user.config. The
    /// bootstrapper hands Default to the composition as ILayoutSettings.
    /// </summary>
    public sealed class LayoutSettings : UserSettingBase, ILayoutSettings
    {
        /// <summary>
        /// Built once by the static initialiser. The cast is needed because Synchronized returns
        /// the base type, and it succeeds only if that call gives back an instance of this class.
        /// </summary>
        private static readonly LayoutSettings DefaultInstance = (LayoutSettings)Synchronized(new LayoutSettings());

        public static LayoutSettings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WindowsLayoutSetting
        {
            // The key must match the property name, as for every property below; if the property
            // is renamed but the key is not, it no longer finds its setting.
            get { return (string)this["WindowsLayoutSetting"]; }
            set { this["WindowsLayoutSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NetworkViewLayoutSetting
        {
            get { return (string)this["NetworkViewLayoutSetting"]; }
            set { this["NetworkViewLayoutSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CatalogViewLayoutSetting
        {
            get { return (string)this["CatalogViewLayoutSetting"]; }
            set { this["CatalogViewLayoutSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MonitorViewLayoutSetting
        {
            get { return (string)this["MonitorViewLayoutSetting"]; }
            set { this["MonitorViewLayoutSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ErrorLogViewLayoutSetting
        {
            get { return (string)this["ErrorLogViewLayoutSetting"]; }
            set { this["ErrorLogViewLayoutSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string QuickAccessBarSetting
        {
            get { return (string)this["QuickAccessBarSetting"]; }
            set { this["QuickAccessBarSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RibbonBarSetting
        {
            get { return (string)this["RibbonBarSetting"]; }
            set { this["RibbonBarSetting"] = value; }
        }
    }
}
