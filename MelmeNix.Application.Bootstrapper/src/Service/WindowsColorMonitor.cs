/*
 * Watches Windows color preference changes and raises SystemThemeChanged when the visual theme
 * file name differs from the last one seen, or, when the theme query fails, when the basic window
 * colors differ. The constructor subscribes to SystemEvents.UserPreferenceChanged and records the
 * initial theme name and three SystemColors values; each color-category notification compares
 * against that state and then refreshes it.
 */
using Microsoft.Win32;
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using NativeMethods = MelmeNix.Application.FoundationObjects.WinApi.NativeMethods;

namespace MelmeNix.Application.Bootstrapper.Service
{
    public class WindowsColorMonitor
    {
        #region Properties

        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check; handlers
        /// receive this monitor as sender and null event arguments.
        /// </summary>
        public event EventHandler SystemThemeChanged = delegate { };

        #endregion

        #region Fields

        /// <summary>
        /// Capacity of each string buffer handed to GetCurrentThemeName, matching the Windows
        /// MAX_PATH length; S_OK is the HRESULT success code.
        /// </summary>
        private const int MaxPath = 260;
        private const int S_OK = 0;

        private Color _windowColor;
        private Color _windowFrameColor;
        private Color _windowTextColor;
        private static WindowsColorMonitor _instance;
        private string _currentTheme;

        #endregion

        #region Inherited

        public WindowsColorMonitor()
        {
            SystemEvents.UserPreferenceChanged += UserPreferenceChanged;

            _windowColor = SystemColors.WindowColor;
            _windowFrameColor = SystemColors.WindowFrameColor;
            _windowTextColor = SystemColors.WindowTextColor;

            var szColorBuff = new StringBuilder(MaxPath);
            var szSizeBuff = new StringBuilder(MaxPath);
            var szThemeFileName = new StringBuilder(MaxPath);

            // Only the theme file name is kept; the color scheme and size buffers are required by
            // the call but discarded.
            NativeMethods.GetCurrentThemeName(szThemeFileName, MaxPath, szColorBuff, MaxPath, szSizeBuff, MaxPath);

            _currentTheme = szThemeFileName.ToString();
        }

        #endregion

        #region Methods

        private void UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            var previousTheme = _currentTheme;
            if (e.Category == UserPreferenceCategory.Color)
            {
                var szColorBuff = new StringBuilder(MaxPath);
                var szSizeBuff = new StringBuilder(MaxPath);
                var szThemeFileName = new StringBuilder(MaxPath);

                var result = NativeMethods.GetCurrentThemeName(szThemeFileName, MaxPath, szColorBuff, MaxPath, szSizeBuff, MaxPath);
                _currentTheme = szThemeFileName.ToString();
                
                // A different theme name raises the event and returns early, leaving the color
                // snapshot as it was.
                if (!string.Equals(previousTheme, _currentTheme))
                {
                    SystemThemeChanged(this, null);
                    return;
                }

                // Colors are compared only when the theme query failed; when it succeeds with an
                // unchanged name, a color change alone raises nothing.
                if (result != S_OK)
                {
                    var windowColor = SystemColors.WindowColor;
                    var windowFrameColor = SystemColors.WindowFrameColor;
                    var windowTextColor = SystemColors.WindowTextColor;

                    if (windowColor != _windowColor
                        || windowFrameColor != _windowFrameColor
                        || windowTextColor != _windowTextColor)
                    {
                        SystemThemeChanged(this, null);
                    }
                }

                // Refreshes the snapshot so the next notification compares against the colors now
                // in effect.
                _windowColor = SystemColors.WindowColor;
                _windowFrameColor = SystemColors.WindowFrameColor;
                _windowTextColor = SystemColors.WindowTextColor;
            }
        }

        #endregion

        #region Properties

        public static WindowsColorMonitor Instance => _instance ?? (_instance = new WindowsColorMonitor());

        #endregion
    }
}
