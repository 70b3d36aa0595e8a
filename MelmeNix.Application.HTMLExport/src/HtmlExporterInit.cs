using System;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// HTML Exporter Initializer
    /// </summary>
    public class HtmlExporterInit
    {
        /// <summary>
        /// stylesheet
        /// </summary>
        protected string m_styleSheet;

        /// <summary>
        /// schema location
        /// </summary>
        protected Uri m_schemaLocation;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="styleSheet">XSLT stylesheet</param>
        /// <param name="schemaFiles">the schemas used for the export</param>
        public HtmlExporterInit(string styleSheet, Uri schemaFiles)
        {
            // Both values are stored as given; null is accepted and passed on to the exporter.
            m_styleSheet = styleSheet;
            m_schemaLocation = schemaFiles;
        }

        /// <summary>
        /// style sheet
        /// </summary>
        public string StyleSheet => m_styleSheet;

        /// <summary>
        /// schema files
        /// </summary>
        public Uri SchemaFiles => m_schemaLocation;
    }
}
