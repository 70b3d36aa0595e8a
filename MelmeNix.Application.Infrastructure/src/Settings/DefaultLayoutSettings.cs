/*
 * Supplies the Default view mode's layout set to LayoutSettingsManager, keeping the live values in
 * the injected ILayoutSettings store instead of the base class's XML file. Each of the seven
 * defaults is resolved lazily through the base ReadDefaultLayoutSettings, OEM string first and
 * embedded resource second, and kept in a private field. When the manager calls
 * LoadLayoutSettings, the base forwards to the overridden loader here, which seeds only the empty
 * store values; SaveLayoutSettings then hands persistence to the store. Because the property
 * overrides forward to the store, any base code using these properties reads and writes the store
 * as well.
 */
namespace MelmeNix.Application.Infrastructure.Settings
{
    using System.ComponentModel.Composition;
    using SensorStudio2.Interfaces.ViewMode;
    using MelmeNix.Application.PersistencyControl;

    /// <summary>
    /// Layouts for ViewModes.Default. All values go through ILayoutSettings instead of a layout file.
    /// </summary>
    [Export(typeof(ICustomizedLayoutSetting))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DefaultLayoutSettings : CustomizedLayoutSettings
    {
        /// <summary>
        /// Holds the current values of this mode; each property override below reads and writes it,
        /// and SaveLayoutSettings persists it. It is assigned once, in the constructor.
        /// </summary>
        private readonly ILayoutSettings _layoutSettings;

        /// <summary>
        /// Cached defaults, one per setting. Each stays null until its getter first runs, and stays
        /// empty if both the OEM string and the embedded resource come back empty.
        /// </summary>
        private string _defaultWindowsLayoutSetting;
        private string _defaultNetworkViewLayoutSetting;
        private string _defaultCatalogViewLayoutSetting;
        private string _detDefaultMonitorViewLayoutSetting;
        private string _defaultErrorLogViewLayoutSetting;
        private string _defaultQuickAccessBarSetting;
        private string _defaultRibbonBarSetting;

        /// <summary>
        /// Shared creation gives one instance per container; the manager collects it through
        /// ImportMany, keys it by Mode and calls LoadLayoutSettings on it during its own
        /// construction. Nothing is read here.
        /// </summary>
        [ImportingConstructor]
        public DefaultLayoutSettings(ILayoutSettings layoutSettings, IOEMResources oemResources) : base(oemResources)
        {
            _layoutSettings = layoutSettings;
        }

        /// <summary>
        /// Overridden so every read and write goes to the user-settings store, never to the base
        /// auto-properties.
        /// </summary>
        public override string WindowsLayoutSetting
        {
            // Before LoadLayoutSettings runs, this returns whatever the store already holds, which
            // can be empty.
            get { return _layoutSettings.WindowsLayoutSetting; }
            set { _layoutSettings.WindowsLayoutSetting = value; }
        }

        public override string QuickAccessBarSetting
        {
            get { return _layoutSettings.QuickAccessBarSetting; }
            set { _layoutSettings.QuickAccessBarSetting = value; }
        }

        public override string RibbonBarSetting
        {
            get { return _layoutSettings.RibbonBarSetting; }
            set { _layoutSettings.RibbonBarSetting = value; }
        }

        public override string CatalogViewLayoutSetting
        {
            get { return _layoutSettings.CatalogViewLayoutSetting; }
            set { _layoutSettings.CatalogViewLayoutSetting = value; }
        }

        public override string ErrorLogViewLayoutSetting
        {
            get { return _layoutSettings.ErrorLogViewLayoutSetting; }
            set { _layoutSettings.ErrorLogViewLayoutSetting = value; }
        }

        public override string MonitorViewLayoutSetting
        {
            get { return _layoutSettings.MonitorViewLayoutSetting; }
            set { _layoutSettings.MonitorViewLayoutSetting = value; }
        }

        public override string NetworkViewLayoutSetting
        {
            get { return _layoutSettings.NetworkViewLayoutSetting; }
            set { _layoutSettings.NetworkViewLayoutSetting = value; }
        }

        public override ViewModes Mode
        {
            get
            {
                // LayoutSettingsManager stores this object under this key; a second exported
                // settings class reporting Default would make the manager's dictionary build
                // throw.
                return ViewModes.Default;
            }
        }

        /// <summary>
        /// Empty because this mode never uses the base file path.
        /// </summary>
        protected override string LayoutFileName
        {
            // Path.Combine with an empty name yields the WindowLayouts folder itself, so the base
            // file load and save must stay overridden here or they would target a folder path.
            get { return string.Empty; }
        }

        /// <summary>
        /// Defaults are read once and cached. An empty result is not cached, so the lookup is
        /// retried on the next call.
        /// </summary>
        public override string GetDefaultWindowsLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultWindowsLayoutSetting))
            {
                // Example: if the OEM resources hold a non-empty string under
                // DefaultWindowsLayout, that string is cached and returned; otherwise the embedded
                // Config.Layout.DefaultWindowsLayout.config text is used. Expert mode asks for the
                // same key and file, so both modes get the same default.
                _defaultWindowsLayoutSetting = ReadDefaultLayoutSettings("DefaultWindowsLayout", "Config.Layout.DefaultWindowsLayout.config");
            }

            return _defaultWindowsLayoutSetting;
        }

        public override string GetDefaultNetworkViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultNetworkViewLayoutSetting))
            {
                _defaultNetworkViewLayoutSetting = ReadDefaultLayoutSettings("DefaultNetworkViewLayout", "Config.Layout.DefaultNetworkViewLayout.config");
            }

            return _defaultNetworkViewLayoutSetting;

        }

        public override string GetDefaultCatalogViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultCatalogViewLayoutSetting))
            {
                _defaultCatalogViewLayoutSetting = ReadDefaultLayoutSettings("DefaultCatalogViewLayout", "Config.Layout.DefaultCatalogViewLayout.config");
            }

            return _defaultCatalogViewLayoutSetting;

        }

        public override string GetDefaultMonitorViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_detDefaultMonitorViewLayoutSetting))
            {
                // Same lookup as the other getters; only the key, the embedded file name and the
                // cache field differ.
                _detDefaultMonitorViewLayoutSetting = ReadDefaultLayoutSettings("DefaultMonitorViewLayout", "Config.Layout.DefaultMonitorViewLayout.config");
            }

            return _detDefaultMonitorViewLayoutSetting;

        }

        public override string GetDefaultErrorLogViewLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultErrorLogViewLayoutSetting))
            {
                _defaultErrorLogViewLayoutSetting = ReadDefaultLayoutSettings("DefaultErrorLogViewLayout", "Config.Layout.DefaultErrorLogViewLayout.config");
            }

            return _defaultErrorLogViewLayoutSetting;

        }

        public override string GetDefaultQuickAccessBarSetting()
        {
            if (string.IsNullOrEmpty(_defaultQuickAccessBarSetting))
            {
                _defaultQuickAccessBarSetting = ReadDefaultLayoutSettings("DefaultQuickAccessBarLayout", "Config.Layout.DefaultQuickAccessBarLayout.config");
            }

            return _defaultQuickAccessBarSetting;

        }

        public override string GetDefaultRibbonBarSetting()
        {
            if (string.IsNullOrEmpty(_defaultRibbonBarSetting))
            {
                _defaultRibbonBarSetting = ReadDefaultLayoutSettings("DefaultRibbonBarLayout", "Config.Layout.DefaultRibbonBarLayout.config");
            }

            return _defaultRibbonBarSetting;

        }

        /// <summary>
        /// Only empty settings are filled with defaults; values already in user settings are kept.
        /// There is no XML file, so the base loader is not called.
        /// </summary>
        protected override void LoadCustomizedLayoutSettings()
        {
            // Example: the store holds a saved windows layout and an empty ribbon bar value; this
            // check keeps the saved layout, and the ribbon check below writes the default into the
            // store. Each check stands alone, so their order does not matter, and nothing is saved
            // here.
            if (string.IsNullOrEmpty(WindowsLayoutSetting))
            {
                WindowsLayoutSetting = GetDefaultWindowsLayoutSetting();
            }

            if (string.IsNullOrEmpty(QuickAccessBarSetting))
            {
                QuickAccessBarSetting = GetDefaultQuickAccessBarSetting();
            }

            if (string.IsNullOrEmpty(RibbonBarSetting))
            {
                RibbonBarSetting = GetDefaultRibbonBarSetting();
            }

            if (string.IsNullOrEmpty(CatalogViewLayoutSetting))
            {
                CatalogViewLayoutSetting = GetDefaultCatalogViewLayoutSetting();
            }

            if (string.IsNullOrEmpty(ErrorLogViewLayoutSetting))
            {
                ErrorLogViewLayoutSetting = GetDefaultErrorLogViewLayoutSetting();
            }

            if (string.IsNullOrEmpty(MonitorViewLayoutSetting))
            {
                MonitorViewLayoutSetting = GetDefaultMonitorViewLayoutSetting();
            }

            if (string.IsNullOrEmpty(NetworkViewLayoutSetting))
            {
                NetworkViewLayoutSetting = GetDefaultNetworkViewLayoutSetting();
            }
        }

        /// <summary>
        /// Persists through the settings store. The base save, folder creation included, is
        /// skipped.
        /// </summary>
        public override void SaveLayoutSettings()
        {
            // The setters already wrote every value straight into the store, so this one call
            // persists all seven; nothing is copied first.
            _layoutSettings.Save();
        }
    }
}
