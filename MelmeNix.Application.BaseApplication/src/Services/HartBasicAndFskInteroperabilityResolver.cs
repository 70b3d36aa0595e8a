namespace MelmeNix.Application.Services
{
    using System.Xml;


    /// <summary>
    /// Implementation of a utility to read and modify the HART Basic and FSK Mode interoperability settings inside a frame configuration XML document.
    /// </summary>
    public class HartBasicAndFskInteroperabilityResolver
    {
        private const string HartBasicAndFskInteroperabilityEnabledElementXPath = "configuration/appSettings/settings/add[@key = \"HartBasicAndFskInteroperabilityEnabled\"]";

        /// <summary>
        /// Name of the value attribute in the Add element
        /// </summary>
        private const string AddElementValueAttributeName = "value";

        /// <summary>
        /// Gets the HART Basic and FSK Mode interoperability setting
        /// extracted from the passed <see cref="XmlDocument"/> instance.
        /// </summary>
        /// <param name="xmlDocument">XML document instance containing the configuration for the FDT container.</param>
        /// <returns>The interoperability enabled value or <c>null</c> if not present in the configuration.</returns>
        public static bool? GetInteroperabilityEnabledSettingFromXmlDocument(XmlDocument xmlDocument)
        {
            bool? interoperabilityEnabled = null;

            // The XPath is relative to the document node, so it matches only when the root element
            // is named configuration.
            XmlNode traceLevelNode = xmlDocument.SelectSingleNode(HartBasicAndFskInteroperabilityResolver.HartBasicAndFskInteroperabilityEnabledElementXPath);
            if (traceLevelNode != null && traceLevelNode.Attributes != null)
            {
                XmlAttribute valueAttribute = traceLevelNode.Attributes[HartBasicAndFskInteroperabilityResolver.AddElementValueAttributeName];

                bool value;
                // bool.TryParse accepts only "True" or "False" in any letter case; values such as
                // "1" or "yes" yield null, as does a missing attribute.
                if (valueAttribute != null && bool.TryParse(valueAttribute.Value, out value))
                {
                    interoperabilityEnabled = value;
                }
            }

            return interoperabilityEnabled;
        }
    }
}
