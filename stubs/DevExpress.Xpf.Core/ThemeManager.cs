// Stand-in for the DevExpress WPF core library (DevExpress.Xpf.Core): the application-wide theme name.
using System;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Holds the name of the theme the DevExpress controls of the application use and tells
    /// listeners when it changes.
    /// </summary>
    public static class ThemeManager
    {
        private static string _applicationThemeName;

        public static event EventHandler ApplicationThemeChanged;

        public static string ApplicationThemeName
        {
            get { return _applicationThemeName; }
            set
            {
                if (_applicationThemeName == value)
                {
                    return;
                }
                _applicationThemeName = value;
                var handler = ApplicationThemeChanged;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            }
        }
    }
}
