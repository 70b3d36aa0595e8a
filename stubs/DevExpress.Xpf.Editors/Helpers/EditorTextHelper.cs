// Stand-in for the DevExpress WPF editors library (DevExpress.Xpf.Editors.Helpers): the namespace the views import.
using System.Globalization;

namespace DevExpress.Xpf.Editors.Helpers
{
    /// <summary>
    /// Display text of an editor value: empty for null, invariant text otherwise.
    /// </summary>
    public static class EditorTextHelper
    {
        public static string GetDisplayText(object value)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
