namespace MelmeNix.Application.Services
{
    using System.Xml;
    using System.Globalization;

    /// <summary>
    /// Implementation of a utility to read and modify the trace level settings inside a frame configuration XML document.
    /// </summary>
    public class FDT3TraceLevelResolver
    {
        /// <summary>
        /// xPath to the Trace Level Node
        /// </summary>
        private const string TraceLevelElementXPath = "configuration/appSettings/settings/add[@key = \"Fdt3TraceLevel\"]";

        /// <summary>
        /// xPath to the Settings Node
        /// </summary>
        private const string SettingsElementXPath = "configuration/appSettings/settings";

        /// <summary>
        /// Name of the value attribute in the Add element
        /// </summary>
        private const string AddElementValueAttributeName = "value";

        /// <summary>
        /// The name of the Trace Level setting in the frame configuration XML document.
        /// </summary>
        private const string TraceLevelName = "Fdt3TraceLevel";

        /// <summary>
        /// Gets the Trace Level setting of the FDT 3.0 communication library (WCF) of the FDT 1.2 container
        /// extracted from the passed <see cref="XmlDocument"/> instance.
        /// </summary>
        /// <param name="xmlDocument">XML document instance containing the configuration for the FDT container.</param>
        /// <returns>The Trace Level value or <c>null</c> if not present in the configuration.</returns>
        public static int? GetTraceLevelSettingFromXmlDocument(XmlDocument xmlDocument)
        {
            int? traceLevel = null;

            // The XPath is relative to the document node, so it matches only when the root element
            // is named configuration.
            XmlNode traceLevelNode = xmlDocument.SelectSingleNode(FDT3TraceLevelResolver.TraceLevelElementXPath);
            if (traceLevelNode != null && traceLevelNode.Attributes != null)
            {
                XmlAttribute valueAttribute = traceLevelNode.Attributes[FDT3TraceLevelResolver.AddElementValueAttributeName];

                int value;
                // A missing attribute or a non-integer value yields null, the same as an absent
                // setting, so callers cannot tell the cases apart.
                if (valueAttribute != null && int.TryParse(valueAttribute.Value, out value))
                {
                    traceLevel = value;
                }
            }

            return traceLevel;
        }

        /// <summary>
        /// Sets the Trace Level setting of the FDT 3.0 communication library (WCF) of the FDT 1.2 container 
        /// into the passed <see cref="XmlDocument"/> instance.
        /// </summary>
        /// <param name="xmlDocument">XML document instance containing the configuration for the FDT container.</param>
        /// <param name="traceLevel">The trace level.</param>
        public static void SetTraceLevelSettingToXmlDocument(XmlDocument xmlDocument, int traceLevel)
        {
            // Without an existing settings element nothing is written; the method never creates
            // the parent elements.
            XmlNode settingsNode = xmlDocument.SelectSingleNode(FDT3TraceLevelResolver.SettingsElementXPath);
            if (settingsNode == null)
            {
                return;
            }

            XmlNode traceLevelNode = xmlDocument.SelectSingleNode(FDT3TraceLevelResolver.TraceLevelElementXPath);

            if (traceLevelNode != null)
            {
                // Assumes an existing add element carries a value attribute; if it lacks one the
                // indexer returns null and this line throws.
                traceLevelNode.Attributes[FDT3TraceLevelResolver.AddElementValueAttributeName].Value = traceLevel.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // A new add element is appended last under settings, giving e.g. add
                // key="Fdt3TraceLevel" value="3" for trace level 3.
                XmlElement newTraceLevelElement = xmlDocument.CreateElement("add");
                newTraceLevelElement.SetAttribute("key", TraceLevelName);
                newTraceLevelElement.SetAttribute(AddElementValueAttributeName, traceLevel.ToString(CultureInfo.InvariantCulture));

                settingsNode.AppendChild(newTraceLevelElement);
            }
        }
    }
}
