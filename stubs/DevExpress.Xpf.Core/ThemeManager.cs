// Stand-in for the DevExpress WPF core library (DevExpress.Xpf.Core): the application-wide theme name.
namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Holds the name of the theme the DevExpress controls of the application use.
    /// </summary>
    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }
    }
}
