namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.ComponentModel.Composition;

    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.PersistencyControl;

    /// <summary>
    /// <see cref="QuickAccessBarLayoutAccessor"/> provides the capability to persistence the layout of QuickAccessBar.
    /// </summary>
    [Export(typeof(ILayoutAccessor))]
    public class QuickAccessBarLayoutAccessor : ILayoutAccessor
    {
        private readonly ILayoutSettings _layoutSettings;
        private readonly IDockSiteHelper _dockSiteHelper;
        private readonly IOEMResources _oemResources;

        /// <summary>
        /// Gets the accessor's name, this name will be used to determine how to store the layout when the application is closed.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // This name is the key under which the quick access bar layout is stored when the
                // application closes.
                return "QuickAccessBarAccessor";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickAccessBarLayoutAccessor"/> class.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <param name="dockSiteHelper">The dock site helper.</param>
        /// <param name="oemResources">The oem resources.</param>
        [ImportingConstructor]
        public QuickAccessBarLayoutAccessor(ILayoutSettings layoutSettings, IDockSiteHelper dockSiteHelper, IOEMResources oemResources)
        {
            _layoutSettings = layoutSettings;
            _dockSiteHelper = dockSiteHelper;
            _oemResources = oemResources;
        }

        /// <summary>
        /// Restores this instance.
        /// </summary>
        public void RestoreLayout()
        {
            var layout = _layoutSettings.QuickAccessBarSetting;
            // Nothing stored means the bar keeps its built-in layout.
            if (!string.IsNullOrEmpty(layout))
            {
                _dockSiteHelper.RestoreQuickAccessBarLayout(layout);
            }
        }

        /// <summary>
        /// Stores this instance.
        /// </summary>
        public void StoreLayout()
        {
            var layout = _dockSiteHelper.GetQuickAccessBarLayout();
            // A null layout keeps the last saved setting rather than erasing it.
            if (layout != null)
            {
                _layoutSettings.QuickAccessBarSetting = layout;
            }
        }

        /// <summary>
        /// The default comes from the OEM resources, or else from the embedded file. If both are
        /// empty, the bar is left as it is.
        /// </summary>
        public void ResetLayout()
        {
            string defaultLayout = GetDefaultLayout();
            if (!string.IsNullOrEmpty(defaultLayout))
            {
                _dockSiteHelper.RestoreQuickAccessBarLayout(defaultLayout);
            }
        }

        /// <summary>
        /// Callers get an empty string, never null, when the bar gives no layout.
        /// </summary>
        public string GetLayout()
        {
            string layout = _dockSiteHelper.GetQuickAccessBarLayout();
            if (layout != null)
            {
                return layout;
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty or null layout is ignored, so the bar is never reset to nothing.
        /// </summary>
        public void SetLayout(string newLayout)
        {
            if (string.IsNullOrEmpty(newLayout))
            {
                return;
            }

            _dockSiteHelper.RestoreQuickAccessBarLayout(newLayout);
        }

        private string GetDefaultLayout()
        {
            // OEM resources may override the default; the embedded config file is the fallback.
            var defaultLayout = _oemResources.GetString("DefaultQuickAccessBarLayout");
            if (string.IsNullOrEmpty(defaultLayout))
            {
                return EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout.DefaultQuickAccessBarLayout.config");
            }

            return defaultLayout;
        }
    }
}
