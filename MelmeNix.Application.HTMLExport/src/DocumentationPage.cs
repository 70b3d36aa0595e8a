namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// DocumentationPage class
    /// </summary>
    public class DocumentationPage
    {
        /// <summary>
        /// filename
        /// </summary>
        protected string m_fileName;

        /// <summary>
        /// XML xmlContents
        /// </summary>
        protected string m_xmlContents;

        /// <summary>
        /// constructor
        /// </summary>
        public DocumentationPage()
        {
            // Both fields start empty rather than null so callers can combine or compare them
            // without null checks.
            m_fileName = string.Empty;
            m_xmlContents = string.Empty;
        }

        /// <summary>
        /// Filename
        /// </summary>
        public string Filename
        {
            get => m_fileName;
            set => m_fileName = value;
        }

        /// <summary>
        /// XmlContents
        /// </summary>
        public string XmlContents
        {
            get => m_xmlContents;
            set => m_xmlContents = value;
        }
    }
}
