/*
 * Persists one aspect of the ribbon layout, whether it is minimized, as a "True"/"False" string in
 * the layout settings. The constructor applies the stored value to the main view right away.
 * StoreLayout writes the view's state back. GetLayout and SetLayout exchange the same string form.
 * ResetLayout loads a default from the OEM resources, falling back to an embedded config resource;
 * when the OEM text is empty it also sets a flag that makes every later RestoreLayout return
 * without doing anything.
 */
namespace MelmeNix.Application.WindowsManagement.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.UiAutomation;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.WindowsManagement.Views;
    using static MelmeNix.Runtime.ApplicationLogger;
    using MelmeNix.Application.Infrastructure.Utility;

    /// <summary>
    /// Responsible to save and restore RibbonBar layout whiled application opens("restore")
    /// and exits("save"), so that the user can keep previous session's ribon bar layout display as wished.
    /// </summary>
    [Export(typeof(ILayoutAccessor))]
    public class RibbonBarLayoutAccessor : ILayoutAccessor
    {
        #region Fields

        // These private fields are used to track and bind RibbonBarControl's status, on change, we
        // can store and restore status synchronously.
        private ILayoutSettings _layoutSettings;
        private IMainView _mainView;
        private IOEMResources _oemResources;
        /// <summary>
        /// ResetLayout strips the extension from this name to form the OEM resource key, and
        /// prefixes the full name with "Config.Layout." for the embedded fallback.
        /// </summary>
        private const string DefaultSettingName = "DefaultRibbonBarLayout.config";
        /// <summary>
        /// Set only by ResetLayout when the OEM default is empty, and never cleared, so for the
        /// rest of this instance's life RestoreLayout is skipped.
        /// </summary>
        private bool _isDefualtLayoutNull;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the accessor and restores the stored ribbon bar layout.
        /// </summary>
        /// <param name="layoutSettings"></param>
        /// <param name="mainView"></param>
        /// <param name="oemResources"></param>
        [ImportingConstructor]
        public RibbonBarLayoutAccessor(
            ILayoutSettings layoutSettings,
            IMainView mainView,
            IOEMResources oemResources)
        {
            _layoutSettings = layoutSettings;
            _mainView = mainView;
            _oemResources = oemResources;

            // Restoring runs during construction, while the flag is still false, so the stored
            // setting always reaches the view at creation.
            RestoreLayout();
        }

        #endregion

        #region ILayoutPersistence Members

        #region Properties

        public string Name
        {
            get { return "RibbonBarAccessor"; }
        }

        #endregion

        #region Methods

        public void RestoreLayout()
        {
            if (_isDefualtLayoutNull)
            {
                return;
            }

            var isMinimized=false;

            // bool.TryParse ignores case and surrounding whitespace and fails on null or other
            // text. For example, "True" or "true" minimizes the ribbon, while "False", "yes" or a
            // missing setting leaves it expanded.
            var isSuccessConvert = bool.TryParse(_layoutSettings.RibbonBarSetting, out isMinimized);

            _mainView.IsRibbonMinimized = isSuccessConvert && isMinimized;
        }

        /// <summary>
        /// Writes the invariant "True" or "False", which is the form RestoreLayout and SetLayout
        /// parse back.
        /// </summary>
        public void StoreLayout()
        {
            // Just set the delegate property
            _layoutSettings.RibbonBarSetting = _mainView.IsRibbonMinimized.ToString(CultureInfo.InvariantCulture);
        }

        public void ResetLayout()
        {
            // For "DefaultRibbonBarLayout.config" the last '.' gives the key
            // "DefaultRibbonBarLayout".
            var layOutName = DefaultSettingName.Substring(0, DefaultSettingName.LastIndexOf('.'));
            var text = _oemResources.GetString(layOutName);

            if (string.IsNullOrEmpty(text))
            {
                _isDefualtLayoutNull = true;

                // The fallback resource name becomes
                // "Config.Layout.DefaultRibbonBarLayout.config".
                text = EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout." + DefaultSettingName);
            }

            bool isMinimized;

            var success = bool.TryParse(text, out isMinimized);
            // Settings and view are updated together, so a following StoreLayout or RestoreLayout
            // sees the same value. A default that does not parse resets to not minimized.
            if (success)
            {
                _layoutSettings.RibbonBarSetting = isMinimized.ToString();
                _mainView.IsRibbonMinimized = isMinimized;
            }
            else
            {
                _layoutSettings.RibbonBarSetting = false.ToString();
                _mainView.IsRibbonMinimized = false;
            }
        }

        public string GetLayout()
        {
            var isMinimized = _mainView.IsRibbonMinimized;
            return isMinimized.ToString(CultureInfo.InvariantCulture);
        }

        public void SetLayout(string newLayout)
        {
            // Null or empty input leaves the ribbon as it is, while any other text that does not
            // parse expands it.
            if (string.IsNullOrEmpty(newLayout))
            {
                return;
            }

            var isMinimized=false;

            var isSuccessConvert = bool.TryParse(newLayout, out isMinimized);

            _mainView.IsRibbonMinimized = isSuccessConvert ? isMinimized : false;
        }

        #endregion Methods

        #endregion
    }
}
