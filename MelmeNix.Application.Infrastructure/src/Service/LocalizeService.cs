/*
 * Keeps the list of selectable languages and the current language, applies a chosen culture to the
 * WPF localization dictionary and the thread's UI culture, and resolves localized strings and
 * images by resource key. InitializeData must run first. It fills the language list from a culture
 * provider type found in an optional extra assembly, or, without one, from the static string
 * properties of a languages resource class. One shared instance is exposed through Current, which
 * is also exported for composition. Setting CurrentLanguage validates the culture, switches the
 * locale and raises CultureChanged.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.OEMInterfaces;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;
    using LanguageResources = MelmeNix.Resources.Resources.Languages;

    public class LocalizeService : ILocalizeService
    {
        private const string AppCultureProviderInterfaceName = "IApplicationCultureProvider";
        /// <summary>
        /// Created when the type is initialized; Current hands out this instance, so every consumer
        /// shares one language state.
        /// </summary>
        private static readonly ILocalizeService _theOne = new LocalizeService();

        /// <summary>
        /// Maps each culture to its display name. It is null until InitializeData runs, so before
        /// that AvailableLanguages returns null and SetCurrentLanguage throws
        /// NullReferenceException.
        /// </summary>
        private Dictionary<CultureInfo, string> _availableLanguages;
        private CultureInfo _currentLanguage;

        /// <summary>
        /// Starts with an empty handler, so the setter can raise the event without a null check.
        /// </summary>
        public event EventHandler CultureChanged = (a, b) => { };

        public void InitializeData(string oemResourceAssemblyName)
        {
            var appCultureProvider = GetApplicationCultureProvider(oemResourceAssemblyName);
            if (appCultureProvider == null)
            {
                RetriveAllDefinedLanguagesInResourceFile();
                return;
            }

            GetAvailableLanguagesFromCustomLogic(appCultureProvider);
        }

        public void GetAvailableLanguagesFromCustomLogic(IApplicationCultureProvider applicationCultureProvider)
        {
            // The provider's dictionary replaces any earlier language list.
            _availableLanguages = applicationCultureProvider.ApplicationSupportedCultures;
        }

        private void RetriveAllDefinedLanguagesInResourceFile()
        {
            _availableLanguages = new Dictionary<CultureInfo, string>();
            PropertyInfo[] fields = typeof(LanguageResources).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (PropertyInfo field in fields)
            {
                if (field.PropertyType == typeof(string))
                {
                    // Property names use underscores in place of hyphens, so a property named
                    // de_DE yields culture de-DE, with the property's string value as its display
                    // name. Non-string properties are skipped. An unknown culture name throws
                    // CultureNotFoundException, and two properties that map to the same culture
                    // make Add throw ArgumentException.
                    string cultureTwoLetterIsoLangName = field.Name.Replace('_', '-');
                    object cultureName = field.GetValue(null, null);
                    _availableLanguages.Add(CultureInfo.GetCultureInfo(cultureTwoLetterIsoLangName), cultureName.ToString());
                }
            }
        }

        /// <summary>
        /// Cross-domain(AppDomain) calling,  http://msdn.microsoft.com/en-us/magazine/cc163473.aspx
        /// 
        /// App cultures provided here are not all located in one resource file. If a custom logic assembly is present, load it and retrieve all the 
        /// available cultures for the application.
        /// </summary>
        private IApplicationCultureProvider GetApplicationCultureProvider(string oemResourceAssemblyName)
        {
            if (string.IsNullOrWhiteSpace(oemResourceAssemblyName))
            {
                return null;
            }

            // The extra assembly is looked up by file name in the same directory as this
            // assembly's file.
            var appDir = Path.GetDirectoryName(GetType().Assembly.Location);
            var optionalAssembly = new AssemblyName();
            optionalAssembly.CodeBase = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", appDir, oemResourceAssemblyName);
            // Assembly.Load throws when the file is missing or cannot be loaded, so a configured
            // name must point to an existing assembly.
            var resourceAssembly = Assembly.Load(optionalAssembly);

            foreach (Type calledType in resourceAssembly.GetTypes())
            {
                //find interface IApplicationCultureProvider in the exported types
                if (calledType.GetInterfaces().Any(exportedInterface => exportedInterface.Name == AppCultureProviderInterfaceName))
                {
                    // The interface is matched by name only, and the first matching type in
                    // GetTypes order wins. That type needs a public parameterless constructor, and
                    // the as cast yields null if it implements a different interface with the same
                    // name.
                    return Activator.CreateInstance(calledType) as IApplicationCultureProvider;
                }
            }

            return null;
        }

        /// <summary>
        /// Exporting the static property makes composition hand out this same shared instance
        /// instead of creating a new one.
        /// </summary>
        [Export(typeof(ILocalizeService))]
        public static ILocalizeService Current
        {
            get { return _theOne; }
        }

        public Dictionary<CultureInfo, string> AvailableLanguages
        {
            get { return _availableLanguages; }
        }

        public CultureInfo CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                // A culture that ApplicationLanguagesService reports as not installed is replaced
                // by its default culture.
                if (ApplicationLanguagesService.Instance.CheckIsLanguageInstalled(value))
                {
                    _currentLanguage = value;
                }
                else
                {
                    _currentLanguage = ApplicationLanguagesService.Instance.DefaultCulture;
                }

                if (_currentLanguage != null)
                {
                    // The locale is switched only for a non-null culture, but CultureChanged is
                    // raised on every set, even when the value did not change.
                    SetLocale(_currentLanguage.Name);
                }

                CultureChanged(this, new EventArgs());
            }
        }

        public string GetFullResourceKey(ResourceCategory resourceCategory, string shortenResourceKey)
        {
            var resourceString = string.Empty;
            // Builds "assembly:dictionary:key"; for example, Buttons with "Ok" gives
            // "MelmeNix.Application.Resources:Ui.Buttons:Ok". A category with no case here leaves
            // the prefix empty, which gives ":Ok".
            switch (resourceCategory)
            {
                case ResourceCategory.Ui:
                    resourceString = "MelmeNix.Application.Resources:Ui.ApplicationResource";
                    break;
                case ResourceCategory.Buttons:
                    resourceString = "MelmeNix.Application.Resources:Ui.Buttons";
                    break;
                case ResourceCategory.ButtonlessUi:
                    resourceString = "MelmeNix.Application.Resources:Ui.ButtonlessUi";
                    break;
                case ResourceCategory.Exception:
                    resourceString = "MelmeNix.Application.Resources:Ui.Exceptions";
                    break;
                case ResourceCategory.StringFormat:
                    resourceString = "MelmeNix.Application.Resources:Ui.Format";
                    break;
                case ResourceCategory.DDPResources:
                    resourceString = "MelmeNix.Application.Resources:Ui.DDPResources";
                    break;
                case ResourceCategory.Properties:
                    resourceString = "MelmeNix.Application.Resources:Properties.Resources";
                    break;
            }

            return resourceString + ":" + shortenResourceKey;
        }

        public Bitmap GetLocalizedImageByFullKey(string resourceKey)
        {
            var resourceValue = GetLocalizedValueByKey(resourceKey);
            // Returns null when the key resolves to anything other than a Bitmap, including no
            // value at all.
            var resourceBitmap = resourceValue as Bitmap;
            return resourceBitmap;
        }

        public object GetLocalizedObjectByKey(ResourceCategory resourceCategory, string shortenResourceKey)
        {
            var fullKey = GetFullResourceKey(resourceCategory, shortenResourceKey);
            return GetLocalizedValueByKey(fullKey);
        }

        public Bitmap GetLocalizedImageByKey(ResourceCategory resourceCategory, string shortenResourceKey)
        {
            var fullKey = GetFullResourceKey(resourceCategory, shortenResourceKey);
            return GetLocalizedImageByFullKey(fullKey);
        }

        public string GetLocalizedStringByFullKey(string resourceKey)
        {
            Throws.IfNullOrEmpty(resourceKey, "resourceKey");
            // The key is resolved twice: once to check the value through Throws.IfNull, and once
            // to produce the string that is returned.
            Throws.IfNull(GetLocalizedValueByKey(resourceKey), "resourceValue");

            return GetLocalizedValueByKey(resourceKey).ToString();
        }

        public string GetLocalizedStringByKey(ResourceCategory resourceCategory, string shortenResourceKey)
        {
            var fullKey = GetFullResourceKey(resourceCategory, shortenResourceKey);
            return GetLocalizedStringByFullKey(fullKey);
        }

        public void SetCurrentLanguage(string cultureCode)
        {
            CultureInfo defaultResourceCulture = null;

            // Compares cultureCode with both Name and the three-letter Windows name. A Name match
            // such as "de-DE" returns at once. A three-letter match such as "DEU" is only
            // remembered, with the last one seen winning, and is used after the loop when no Name
            // matched.
            foreach (var cultureInfo in AvailableLanguages.Keys)
            {
                if (cultureInfo.ThreeLetterWindowsLanguageName == cultureCode)
                {
                    defaultResourceCulture = cultureInfo;
                    continue;
                }

                if (cultureInfo.Name == cultureCode)
                {
                    CurrentLanguage = cultureInfo;
                    return;
                }
            }

            if (defaultResourceCulture != null)
            {
                CurrentLanguage = defaultResourceCulture;
            }
            else
            {
                // With no match at all, picks the first available culture whose Name begins with
                // the default culture's name, ignoring case; if none does, null is passed to the
                // setter.
                CurrentLanguage = AvailableLanguages.Keys.FirstOrDefault(key => key.Name.StartsWith(ApplicationLanguagesService.Instance.DefaultCulture.Name, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static void SetLocale(string locale)
        {
            if (!string.IsNullOrEmpty(locale))
            {
                // The formatting culture is captured before the dictionary change and restored
                // after it, so only this thread's UI culture ends up switched and numbers and
                // dates keep their previous formatting.
                var uiculture = Thread.CurrentThread.CurrentCulture;
                LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo(locale);
                Thread.CurrentThread.CurrentCulture = uiculture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(locale);
            }
        }

        private object GetLocalizedValueByKey(string resourceKey)
        {
            Throws.IfNullOrEmpty(resourceKey, "resourceKey");

            object resourceValue;
            // A new LocExtension is built for each lookup and disposed once the value is resolved.
            using (var locExtension = new LocExtension(resourceKey))
            {
                locExtension.ResolveLocalizedValue(out resourceValue);
            }

            return resourceValue;
        }
    }
}
