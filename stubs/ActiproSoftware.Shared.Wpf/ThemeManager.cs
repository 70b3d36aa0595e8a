// Stand-in for the Actipro WPF themes: the theme manager the application starts with.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>
    /// Names of the themes of the registered catalogs.
    /// </summary>
    public enum ThemeName
    {
        MetroLight
    }

    /// <summary>
    /// Keeps the registered theme names and the current theme. It starts in update mode: settings made
    /// before <see cref="EndUpdate"/> are applied together when the update ends.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly HashSet<string> _registeredThemes = new HashSet<string>(StringComparer.Ordinal);

        private static bool _isUpdating = true;

        private static string _currentTheme;

        private static string _appliedTheme;

        /// <summary>
        /// Raised when a new current theme has been applied.
        /// </summary>
        public static event EventHandler CurrentThemeChanged;

        /// <summary>
        /// Whether windows and native controls follow the current theme too.
        /// </summary>
        public static bool AreNativeThemesEnabled { get; set; }

        /// <summary>
        /// Name of the current theme; it must belong to a registered catalog.
        /// </summary>
        public static string CurrentTheme
        {
            get
            {
                return _currentTheme;
            }

            set
            {
                if (value != null && !_registeredThemes.Contains(value))
                {
                    throw new ArgumentException(string.Format("The theme '{0}' belongs to no registered theme catalog.", value), "value");
                }

                _currentTheme = value;
                if (!_isUpdating)
                {
                    ApplyCurrentTheme();
                }
            }
        }

        /// <summary>
        /// Ends the update mode and applies the current theme.
        /// </summary>
        public static void EndUpdate()
        {
            _isUpdating = false;
            ApplyCurrentTheme();
        }

        internal static void RegisterThemes(IEnumerable<string> themeNames)
        {
            foreach (var themeName in themeNames)
            {
                _registeredThemes.Add(themeName);
            }
        }

        private static void ApplyCurrentTheme()
        {
            if (string.Equals(_appliedTheme, _currentTheme, StringComparison.Ordinal))
            {
                return;
            }

            _appliedTheme = _currentTheme;
            var handler = CurrentThemeChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Registers the Metro theme catalog with the theme manager.
    /// </summary>
    public static class ThemesMetroThemeCatalogRegistrar
    {
        public static void Register()
        {
            ThemeManager.RegisterThemes(Enum.GetNames(typeof(ThemeName)));
        }
    }
}
