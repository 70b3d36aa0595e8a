// Stand-in for WPFLocalizeExtension's LocExtension (WPFLocalizeExtension.Extensions): a localized resource by "Assembly:Dictionary:Key".
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>
    /// Reads the resource Key of the resource file Dictionary (e.g. "Ui.ApplicationResource" or
    /// "Properties.Resources", a .resx embedded in Assembly) in the culture of LocalizeDictionary.
    /// </summary>
    public class LocExtension : System.Windows.Markup.MarkupExtension, IDisposable
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// "Assembly:Dictionary:Key".
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gives the value as T; default(T) when the key is not found or the value is no T.
        /// </summary>
        public bool ResolveLocalizedValue<T>(out T resolvedValue)
        {
            var value = GetLocalizedObject();
            if (value is T)
            {
                resolvedValue = (T)value;
                return true;
            }

            resolvedValue = default(T);
            return false;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetLocalizedObject();
        }

        public void Dispose()
        {
        }

        private object GetLocalizedObject()
        {
            if (string.IsNullOrEmpty(Key))
            {
                return null;
            }

            var parts = Key.Split(new[] { ':' }, 3);
            if (parts.Length != 3)
            {
                return null;
            }

            var assembly = FindAssembly(parts[0]);
            if (assembly == null)
            {
                return null;
            }

            // The embedded .resources name is the assembly's root namespace, the dictionary
            // path and ".resources"; it is found by its ending.
            var suffix = "." + parts[1] + ".resources";
            var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith(suffix, StringComparison.Ordinal) || name == parts[1] + ".resources");
            if (resourceName == null)
            {
                return null;
            }

            var resourceManager = new ResourceManager(resourceName.Substring(0, resourceName.Length - ".resources".Length), assembly);
            try
            {
                return resourceManager.GetObject(parts[2], LocalizeDictionary.Instance.Culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        private static Assembly FindAssembly(string assemblyName)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == assemblyName);
            if (loaded != null)
            {
                return loaded;
            }

            try
            {
                return Assembly.Load(new AssemblyName(assemblyName));
            }
            catch (System.IO.IOException)
            {
                return null;
            }
        }
    }
}
