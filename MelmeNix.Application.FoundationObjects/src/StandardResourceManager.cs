using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.FoundationObjects
{
    /// <summary>
    /// Reads texts of one resource location of the application's resource assembly (the
    /// locations ResourceBundle names) in the current UI culture, and its embedded XML files.
    /// </summary>
    public class StandardResourceManager
    {
        private readonly ResourceManager _resourceManager;

        public StandardResourceManager(string resourceLocation)
        {
            _resourceManager = new ResourceManager(resourceLocation, ResourceAssembly);
        }

        private static Assembly ResourceAssembly
        {
            get { return typeof(ResourceBundle).Assembly; }
        }

        /// <summary>
        /// The text of the key; a key the location lacks yields the key itself.
        /// </summary>
        public string GetString(string key)
        {
            return _resourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }

        /// <summary>
        /// The texts of the keys, one a line.
        /// </summary>
        public string ConcatMessageStrings(string[] keys)
        {
            return string.Join(Environment.NewLine, keys.Select(GetString));
        }

        /// <summary>
        /// The text of the XML file embedded under the namespace, e.g. GetXML(ResourceBundle.Namespace,
        /// "Config.DTMMenuTemplate.xml").
        /// </summary>
        public string GetXML(string resourceNamespace, string fileName)
        {
            string resourceName = resourceNamespace + "." + fileName;
            using (Stream stream = ResourceAssembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The embedded resource {0} does not exist.", resourceName));
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
