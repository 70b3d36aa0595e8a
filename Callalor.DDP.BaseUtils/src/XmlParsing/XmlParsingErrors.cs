namespace Callalor.DDP.BaseUtils.XmlParsing
{
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Reports errors found while parsing XML files.
    /// </summary>
    public class XmlParsingErrors
    {
        /// <summary>
        /// Shows a parsing error with the file, line and position it was found at.
        /// </summary>
        /// <param name="owner">The owner of the message box; may be null.</param>
        /// <param name="exception">The parsing error.</param>
        public static void ShowErrorMessageBox(IWin32Window owner, XmlException exception)
        {
            string text = exception.Message;
            if (!string.IsNullOrEmpty(exception.SourceUri))
            {
                text += "\n\n" + exception.SourceUri;
            }
            if (exception.LineNumber > 0)
            {
                text += "\nLine " + exception.LineNumber + ", position " + exception.LinePosition;
            }
            MessageBox.Show(owner, text, "XML Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
