/*
 * Reads typed settings from an XML configuration string. The constructor parses the text once, and
 * GetSetting finds an add element by its key attribute and converts its value attribute to the
 * requested type. When the entry is missing or its value cannot be converted, the caller's default
 * comes back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// Reads the settings under /configuration/appSettings/settings of the runtime's XML
    /// configuration (add elements with key and value).
    /// </summary>
    public sealed class RuntimeSettings : ISettings
    {
        private const string SettingXPath = "/configuration/appSettings/settings/add[@key=\"{0}\"]";

        private readonly XmlDocument m_configuration = new XmlDocument ();

        public RuntimeSettings (string xmlConfiguration)
        {
            // With null or empty text the document stays empty, so every lookup returns its
            // default.
            if (!string.IsNullOrEmpty (xmlConfiguration))
            {
                this.m_configuration.LoadXml (xmlConfiguration);
            }
        }

        public T GetSetting<T> (string key, T defaultValue)
        {
            var node = this.m_configuration.SelectSingleNode (string.Format (CultureInfo.InvariantCulture, SettingXPath, key)) as XmlElement;
            if (node == null || !node.HasAttribute ("value"))
            {
                return defaultValue;
            }

            try
            {
                return (T) TypeDescriptor.GetConverter (typeof (T)).ConvertFromInvariantString (node.GetAttribute ("value"));
            }
            catch (Exception exception) when (exception is FormatException || exception is NotSupportedException || exception.InnerException is FormatException)
            {
                // Only conversion failures fall back here. For example, T = int with value "abc"
                // throws an exception whose inner exception is a FormatException, and the default
                // is returned. Other exceptions, such as a failing cast of the converter's result,
                // pass through.
                return defaultValue;
            }
        }
    }
}
