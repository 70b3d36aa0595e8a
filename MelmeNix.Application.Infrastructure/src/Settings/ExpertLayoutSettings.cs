/*
 * Supplies the Expert view mode's layout set. The base class keeps the seven values in its
 * auto-properties and reads and writes them as ExpertLayouts.xml in the WindowLayouts folder; this
 * class adds only the mode, the file name and seven lazily cached defaults. The base loader calls
 * every default getter before reading the file, so the first LoadLayoutSettings fills each cache
 * whose lookup gives non-empty text.
 */
namespace MelmeNix.Application.Infrastructure.Settings
{
    using System.ComponentModel.Composition;
    using SensorStudio2.Interfaces.ViewMode;
    using MelmeNix.Application.PersistencyControl;

    /// <summary>
    /// Expert-mode layouts, stored in ExpertLayouts.xml. The default keys are the same as the None
    /// mode's, so both modes share vendor overrides.
    /// </summary>
    [Export(typeof(ICustomizedLayoutSetting))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExpertLayoutSettings : CustomizedLayoutSettings
    {
        /// <summary>
        /// Default caches, null until first use. They are separate from the Default mode's fields,
        /// so each mode resolves and caches its own copy.
        /// </summary>
        private string _defaultWindowsLayoutSetting;
        private string _defaultNetworkViewLayoutSetting;
        private string _defaultCatalogViewLayoutSetting;
        private string _detDefaultMonitorViewLayoutSetting;
        private string _defaultErrorLogViewLayoutSetting;
        private string _defaultQuickAccessBarSetting;
        private string _defaultRibbonBarSetting;

        /// <summary>
        /// No state to set up; the manager later calls LoadLayoutSettings, which seeds defaults and
        /// then reads the file.
        /// </summary>
        [ImportingConstructor]
        public ExpertLayoutSettings(IOEMResources oemResources) : base(oemResources)
        {
        }

        /// <summary>
        /// Combined with WindowLayoutsPath by the base class for loading and saving.
        /// </summary>
        protected override string LayoutFileName
        {
            get { return "ExpertLayouts.xml"; }
        }

        public override ViewModes Mode
        {
            get
            {
                // Key for this object in LayoutSettingsManager's dictionary; the manager switches
                // to it when the controller's current mode is Expert.
                return ViewModes.Expert;
            }
        }

        /// <summary>
        /// Cached after the first non-empty read. An empty default is looked up again on every
        /// call.
        /// </summary>
        public override string GetDefaultWindowsLayoutSetting()
        {
            if (string.IsNullOrEmpty(_defaultWindowsLayoutSetting))
            {
                // Example: with no OEM string under DefaultWindowsLayout, the embedded
                // Config.Layout.DefaultWindowsLayout.config text is cached, and a later call
                // returns it without another lookup.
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
                _detDefaultMonitorViewLayoutSetting = ReadDefaultLayoutSettings("DefaultMonitorViewLayout", "Config.Layout.DefaultMonitorViewLayout.config");
            }

            return _detDefaultMonitorViewLayoutSetting;

        }

        /// <summary>
        /// Resource lookup order: OEM string first, then the embedded file.
        /// </summary>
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
            // If the file exists but lacks an element, the base loader keeps this default for the
            // missing setting and for each setting it reads after that one.
            if (string.IsNullOrEmpty(_defaultRibbonBarSetting))
            {
                _defaultRibbonBarSetting = ReadDefaultLayoutSettings("DefaultRibbonBarLayout", "Config.Layout.DefaultRibbonBarLayout.config");
            }

            return _defaultRibbonBarSetting;

        }
    }
}
