/*
 * Supplies the Standard view mode's layout set, loaded from and saved to StandardLayouts.xml by
 * the base class. Its seven default getters look up OEM strings under Standard-prefixed keys, so a
 * vendor string for this mode does not reach the Default or Expert modes. Each result is cached in
 * a private field once non-empty, and the base loader calls all seven before reading the file.
 */
namespace MelmeNix.Application.Infrastructure.Settings
{
    using System.ComponentModel.Composition;
    using SensorStudio2.Interfaces.ViewMode;
    using MelmeNix.Application.PersistencyControl;

    /// <summary>
    /// Standard-mode layouts, stored in StandardLayouts.xml. The OEM keys use the "Standard"
    /// prefix, but the embedded fallback files are shared with the other modes.
    /// </summary>
    [Export(typeof(ICustomizedLayoutSetting))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardLayoutSettings : CustomizedLayoutSettings
    {
        /// <summary>
        /// Per-mode default caches; they start null and are filled by the getters below.
        /// </summary>
        private string _defaultWindowsLayoutSetting;
        private string _defaultNetworkViewLayoutSetting;
        private string _defaultCatalogViewLayoutSetting;
        private string _detDefaultMonitorViewLayoutSetting;
        private string _defaultErrorLogViewLayoutSetting;
        private string _defaultQuickAccessBarSetting;
        private string _defaultRibbonBarSetting;

        /// <summary>
        /// No state to set up; loading happens when the manager calls LoadLayoutSettings.
        /// </summary>
        [ImportingConstructor]
        public StandardLayoutSettings(IOEMResources oemResources) : base(oemResources)
        {
        }

        public override ViewModes Mode
        {
            get
            {
                // Key for this object in LayoutSettingsManager's dictionary; a switch to Standard
                // makes it the target of every forwarded call.
                return ViewModes.Standard;
            }
        }

        protected override string LayoutFileName
        {
            // Joined with the WindowLayouts folder by the base class, so this mode keeps its own
            // file beside the others.
            get { return "StandardLayouts.xml"; }
        }

        /// <summary>
        /// An empty result is not cached, so the lookup is retried on each call.
        /// </summary>
        public override string GetDefaultWindowsLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultWindowsLayoutSetting))
            {
                // Example: with no OEM string under StandardWindowsLayout, the embedded
                // Config.Layout.DefaultWindowsLayout.config text is used, the same text Expert
                // mode falls back to; a non-empty StandardWindowsLayout string replaces it for
                // this mode only.
                _defaultWindowsLayoutSetting = ReadDefaultLayoutSettings("StandardWindowsLayout", "Config.Layout.DefaultWindowsLayout.config");
            }

            return _defaultWindowsLayoutSetting;
        }

        public override string GetDefaultNetworkViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultNetworkViewLayoutSetting))
            {
                _defaultNetworkViewLayoutSetting = ReadDefaultLayoutSettings("StandardNetworkViewLayout", "Config.Layout.DefaultNetworkViewLayout.config");
            }

            return _defaultNetworkViewLayoutSetting;

        }

        public override string GetDefaultCatalogViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultCatalogViewLayoutSetting))
            {
                _defaultCatalogViewLayoutSetting = ReadDefaultLayoutSettings("StandardCatalogViewLayout", "Config.Layout.DefaultCatalogViewLayout.config");
            }

            return _defaultCatalogViewLayoutSetting;

        }

        public override string GetDefaultMonitorViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_detDefaultMonitorViewLayoutSetting))
            {
                _detDefaultMonitorViewLayoutSetting = ReadDefaultLayoutSettings("StandardMonitorViewLayout", "Config.Layout.DefaultMonitorViewLayout.config");
            }

            return _detDefaultMonitorViewLayoutSetting;

        }

        public override string GetDefaultErrorLogViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultErrorLogViewLayoutSetting))
            {
                _defaultErrorLogViewLayoutSetting = ReadDefaultLayoutSettings("StandardErrorLogViewLayout", "Config.Layout.DefaultErrorLogViewLayout.config");
            }

            return _defaultErrorLogViewLayoutSetting;

        }

        public override string GetDefaultQuickAccessBarSetting()
        {
            if (string.IsNullOrEmpty(_defaultQuickAccessBarSetting))
            {
                _defaultQuickAccessBarSetting = ReadDefaultLayoutSettings("StandardQuickAccessBarLayout", "Config.Layout.DefaultQuickAccessBarLayout.config");
            }

            return _defaultQuickAccessBarSetting;

        }

        /// <summary>
        /// Only the OEM key differs from the other modes; the embedded fallback is the same file.
        /// </summary>
        public override string GetDefaultRibbonBarSetting()
        {
            if (string.IsNullOrEmpty(_defaultRibbonBarSetting))
            {
                _defaultRibbonBarSetting = ReadDefaultLayoutSettings("StandardRibbonBarLayout", "Config.Layout.DefaultRibbonBarLayout.config");
            }

            return _defaultRibbonBarSetting;

        }
    }
}
