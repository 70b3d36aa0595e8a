/*
 * Supplies vendor-specific branding and settings, such as names, contact data, flags, images,
 * brushes and fonts, to a WPF application by reading keys from merged XAML resource dictionaries.
 * Initialize(string) loads the default resources assembly and merges its OEMResources.xaml. When
 * an assembly name is given and that file loads, it then merges the vendor assembly's dictionary
 * after the default one, so the vendor's keys take precedence. Each Get method goes through
 * GetObject, which reads Application.Current.Resources when an application exists and the private
 * container otherwise. ApplyLocalizedResources then copies culture-specific strings and font
 * families from the vendor assembly's .resx into the application resources, so it needs Initialize
 * and a running Application first. One shared instance is handed out through four static MEF
 * exports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Service
{
    using Application = System.Windows.Application;

    /// <summary>
    /// 需根据具体客户业务需求重写并导出
    /// </summary>
    public class OEMResourcesManager : NotifyPropertyChangedBase, IOemResourcesManager
    {
        #region Field and Initialization

        /// <summary>
        /// File name, without extension, of the XAML dictionary each resources assembly carries at
        /// its root; ResolveResourceDictionary appends ".xaml".
        /// </summary>
        private const string ResourceDictionaryName = "OEMResources";
        /// <summary>
        /// WPF pack URI authority for application resources; GetImage prepends it to relative image
        /// paths and ResolveResourceDictionary builds component URIs from it.
        /// </summary>
        private const string ResourcePackagePrefix = "pack://application:,,,";
        /// <summary>
        /// Upper bound and fallback for FieldCountOfApplicationVersion, matching the at most four
        /// parts of a version number.
        /// </summary>
        private const int DefaultFieldCount = 4;
        /// <summary>
        /// Shared instance returned by all four static export properties; it is set either by the
        /// static Initialize or lazily on first access.
        /// </summary>
        private static IOemResourcesManager _current;
        /// <summary>
        /// Container that receives the merged dictionaries of the default and vendor assemblies; it
        /// is itself merged into the application resources only when an Application exists at
        /// construction.
        /// </summary>
        private readonly ResourceDictionary _resourceDictionary;
        private string _oemResourcesAssemblyName;
        /// <summary>
        /// Starts as the default assembly and is replaced by the vendor assembly only when that one
        /// loads, so localized lookups fall back to the default assembly.
        /// </summary>
        private Assembly _oemResourcesAssembly;
        private Assembly _defaultOemResourcesAssembly;
        /// <summary>
        /// Cache for DefaultProjectTemplateIconUri, built from the resource value on first read.
        /// </summary>
        private Uri _defaultProjectTemplateIconUri;

        public OEMResourcesManager()
        {
            _resourceDictionary = new ResourceDictionary();
            // Merging the still-empty container now means the dictionaries Initialize adds to it
            // later become visible through Application.Current.Resources without merging again.
            BandToAppResource();
        }

        /// <summary>
        /// Replaces the shared instance. It must run before the first read of Manager, Current,
        /// Setting or ProjectTemplateSetting, because any such read first creates and stores a
        /// plain OEMResourcesManager.
        /// </summary>
        public static void Initialize(IOemResourcesManager oemResourcesManager)
        {
            _current = oemResourcesManager;
        }
     
        #endregion Field and Initialization

        #region Proporty

        /// <summary>
        /// The shared instance as the MEF export of IOemResourcesManager.
        /// </summary>
        [Export(typeof(IOemResourcesManager))]
        public static IOemResourcesManager Manager
        {
            // Lazily creates the shared instance; the same object backs all four exported
            // interfaces, so a replacement passed to Initialize serves all of them.
            get { return _current ?? (_current = new OEMResourcesManager()); }
        }

        [Export(typeof(IOEMResources))]
        public static IOEMResources Current
        {
            get { return _current ?? (_current = new OEMResourcesManager()); }
        }

        [Export(typeof(IOEMSettings))]
        public static IOEMSettings Setting
        {
            get { return _current ?? (_current = new OEMResourcesManager()); }
        }

        [Export(typeof(IProjectTemplateSetting))]
        public static IProjectTemplateSetting ProjectTemplateSetting
        {
            get { return _current ?? (_current = new OEMResourcesManager()); }
        }

        public string ApplicationName
        {
            get { return GetString("ApplicationName"); }
        }

        public string ApplicationName_InAboutPageTabHeader
        {
            get
            {
                var value = GetString("ApplicationName_InAboutPageTabHeader");
                // A missing key yields an empty string from GetString, so the tab header falls
                // back to the general application name.
                if (string.IsNullOrEmpty(value))
                {
                    value = ApplicationName;
                }
                return value;
            }
        }

        public string ApplicationName_InAboutPageContent
        {
            get
            {
                var value = GetString("ApplicationName_InAboutPageContent");
                // Same fallback as the tab header: an empty or missing value means
                // ApplicationName.
                if (string.IsNullOrEmpty(value))
                {
                    value = ApplicationName;
                }
                return value;
            }
        }

        public string ProductName
        {
            get { return GetString("ProductName"); }
        }

        public string ApplicationFolderUnderUserPublic
        {
            get { return GetString("ApplicationFolderUnderUserPublic"); }
        }

        public string UserAccountRegisterKeyPath
        {
            get { return GetString("UserAccountRegisterKeyPath"); }
        }

        public string EmailSubject
        {
            get { return GetString("EmailSubject"); }
        }

        public string CompanyEmail
        {
            get { return GetString("CompanyEmail"); }
        }

        public string RegistrationEmail
        {
            get { return GetString("RegistrationEmail"); }
        }

        public string ProductRegistrationFaxNumber
        {
            get { return GetString("ProductRegistrationFaxNumber"); }
        }

        public bool IsContactSupportPageVisible
        {
            // Missing or unparsable values read as false, so the page stays hidden unless the
            // dictionary holds a true value.
            get { return GetBoolean("IsContactSupportPageVisible"); }
        }

        public bool IsProductWebSiteVisible
        {
            // The resource key spells Website with a lower-case s, unlike the property name.
            get { return GetBoolean("IsProductWebsiteVisible"); }
        }

        public bool IsSplashScreenLoadingTextVisible
        {
            get { return GetBoolean("IsSplashScreenLoadingTextVisible"); }
        }

        public bool IsSplashScreenLoadingAnimationVisible
        {
            get { return GetBoolean("IsSplashScreenLoadingAnimationVisible"); }
        }

        public string ProductWebSite
        {
            get { return GetString("ProductWebsite"); }
        }

        public string ProjectFileExtension
        {
            get { return GetString("ProjectFileExtension"); }
        }

        public bool SupportPrintOrFax
        {
            get { return GetBoolean("SupportPrintOrFax"); }
        }

        public string SupportEmail
        {
            get { return GetString("SupportEmail"); }
        }

        public string CompanyName
        {
            get { return GetString("CompanyName"); }
        }

        public string PDFReportFontFamily
        {
            get { return GetString("PDFReportFontFamily"); }
        }

        public string PDFReportProjectTitle
        {
            get { return GetString("PDFReportProjectTitle"); }
        }

        public BitmapImage PDFReportCompanyLogo
        {
            get { return GetImage("PDFReportCompanyLogo"); }
        }

        public BitmapImage PDFReportApplicationLogo
        {
            get { return GetImage("PDFReportApplicationLogo"); }
        }

        /// <summary>
        /// Set by the launcher when it has loaded the vendor's custom logic assembly.
        /// </summary>
        public Assembly OemCustomLogicAssembly { get; set; }

        public Assembly OemResourcesAssembly
        {
            // Returns the default resources assembly when no vendor assembly was loaded, and null
            // before Initialize.
            get { return _oemResourcesAssembly; }
        }

        public int FieldCountOfApplicationVersion
        {
            get
            {
                int count;
                // Values that are not an integer or lie outside 1..4 give 4; for example "3" gives
                // 3, while "0", "7" or an empty string give 4.
                if (!int.TryParse(GetString("FieldCountOfApplicationVersion"), out count) || count > DefaultFieldCount || count < 1)
                {
                    return DefaultFieldCount;
                }

                return count;
            }
        }

        public bool SupportProjectTemplate
        {
            get
            {
                bool support;
                // bool.TryParse accepts True/False in any letter case; a missing key gives an
                // empty string, which fails to parse and yields false.
                if (bool.TryParse(GetString("SupportProjectTemplate"), out support))
                {
                    return support;
                }

                return false;
            }
        }

        public string ProjectTemplateFileExtension
        {
            get { return GetString("ProjectTemplateFileExtension"); }
        }

        public string ProjectTemplateFilterIndex
        {
            get { return GetString("ProjectTemplateFilterIndex"); }
        }

        public string ProjectTemplateImageFilterIndex
        {
            get { return GetString("ProjectTemplateImageFilterIndex"); }
        }

        public Uri DefaultProjectTemplateIconUri
        {
            get
            {
                // Read once and cached, so a later change to the resource is not picked up; the
                // value must be an absolute URI string for the Uri constructor.
                if (_defaultProjectTemplateIconUri == null)
                {
                    var iconPath = GetString("DefaultProjectTemplateIconUri");
                    _defaultProjectTemplateIconUri = new Uri(iconPath);
                }
                return _defaultProjectTemplateIconUri;
            }
        }

        public string ProjectTemplatesLocation
        {
            get { return GetString("ProjectTemplatesLocation"); }
        }

        public bool IncludeOpenedDtmUIsIntoProjectTemplate
        {
            get
            {
                bool include;
                // Same parsing rule as SupportProjectTemplate: anything other than a true/false
                // text means false.
                if (bool.TryParse(GetString("IncludeOpenedDtmUIsIntoProjectTemplate"), out include))
                {
                    return include;
                }

                return false;
            }
        }
        #endregion Proporty

        #region Interface Method

        /// <summary>
        /// Converts the resource through its string form, so both a boxed bool and the text "True"
        /// count; missing or unparsable values give false.
        /// </summary>
        public bool GetBoolean(string resourceId)
        {
            var value = GetObject(resourceId);
            bool result;
            if (value != null && bool.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return false;
        }

        /// <summary>
        /// Returns NaN, not zero, for a missing or unparsable value, so callers can tell absence
        /// from a real 0; parsing uses the current culture.
        /// </summary>
        public double GetDouble(string resourceId)
        {
            var value = GetObject(resourceId);
            double result;
            if (null != value && double.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return double.NaN;
        }

        public object GetObject(string resourceId)
        {
            // Without a WPF application the lookup goes to the private container through the
            // FindObject extension, since the container was never merged into application
            // resources.
            if (Application.Current == null)
            {
                return _resourceDictionary.FindObject(resourceId);
            }
            // The application indexer also searches merged dictionaries, including the container
            // merged at construction, and returns null for an unknown key.
            return Application.Current.Resources[resourceId];
        }

        public string GetSettingValue(string resourceId)
        {
            var value = GetObject(resourceId);
            // Unlike GetString, a missing key gives null here, so callers can distinguish an unset
            // key from an empty value.
            return value == null ? null : value.ToString();
        }

        public string GetString(string resourceId)
        {
            var value = GetObject(resourceId);
            // Missing keys become an empty string, which the property getters above rely on for
            // their fallbacks and parse failures.
            return value == null ? string.Empty : value.ToString();
        }

        public BitmapImage GetImage(string resourceId)
        {
            var resource = GetObject(resourceId);
            // A missing resource or the literal text null, in any letter case, yields an empty
            // BitmapImage instead of an exception.
            if (resource == null || resource.ToString().Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return new BitmapImage();
            }

            var image = resource.ToString();
            if (!image.Trim().StartsWith(ResourcePackagePrefix, StringComparison.OrdinalIgnoreCase))
            {
                image = ResourcePackagePrefix + image;
            }

            return new BitmapImage(new Uri(image));
        }

        public SolidColorBrush GetBrush(string resourceId)
        {
            var resource = GetObject(resourceId);
            SolidColorBrush brush = new SolidColorBrush(Colors.White);
            if (resource != null)
            {
                brush = resource as SolidColorBrush;
            }

            // A resource of any other type casts to null, which is replaced by white here, so
            // callers never receive null.
            return brush ?? new SolidColorBrush(Colors.White);
        }

        public Color GetColor(string resourceId)
        {
            var resource = GetObject(resourceId);
            if (resource == null)
            {
                return Colors.Transparent;
            }

            // Only a boxed Color matches; a brush or a colour string stored under the key also
            // gives Transparent.
            if (resource is Color)
            {
                return (Color) resource;
            }

            return Colors.Transparent;
        }

        public FrameworkElement GetXamlElement(string resourceId)
        {
            var resource = GetObject(resourceId);
            if (resource != null)
            {
                // The as cast returns null when the resource is not a FrameworkElement, so missing
                // and mistyped resources both give null.
                return resource as FrameworkElement;
            }

            return null;
        }

        public void Initialize(string oemResourcesAssemblyName)
        {
            // Keeps the requested name even if the assembly later fails to load.
            _oemResourcesAssemblyName = oemResourcesAssemblyName;
            // A snapshot of the loaded assemblies lets LoadOrResolveAssembly reuse one already in
            // the AppDomain instead of loading a second copy.
            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            // Default resources are merged first, so the vendor dictionary merged afterwards wins
            // for any key defined in both.
            LoadDefaultResource(loadedAssemblies);
            // With no vendor name, the default assembly stays as OemResourcesAssembly.
            if (string.IsNullOrEmpty(_oemResourcesAssemblyName)) return;

            var OEMResoucesDllPath = PathHelper.Instance.GetOemResourcesAssemblyPath(_oemResourcesAssemblyName);
            var oemResourcesAssembly = LoadOrResolveAssembly(OEMResoucesDllPath, loadedAssemblies);
            // A missing or unloadable vendor file returns null here, leaving the default assembly
            // and dictionary in place.
            if (oemResourcesAssembly != null)
            {
                _oemResourcesAssembly = oemResourcesAssembly;
                ResolveResourceDictionary(oemResourcesAssembly);
            }
        }
 
        public void ApplyLocalizedResources()
        {
            // The lookups below use the calling thread's UI culture; ResourceManager falls back to
            // neutral resources when a culture-specific value is missing.
            var currentUiLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The .resx base name is the assembly's simple name with hyphens and spaces removed,
            // plus ".Resources.LocalizationResources"; for example "My-Oem Res" gives
            // "MyOemRes.Resources.LocalizationResources".
            ResourceManager resourceManager = new ResourceManager(
                OemResourcesAssembly.GetName().Name.Replace("-", string.Empty).Replace(" ", string.Empty) +
                ".Resources.LocalizationResources",
                OemResourcesAssembly);
            // ResourceDictionary.Add throws for a key already present at the top level of
            // Application.Current.Resources, so this method can run only once per application.
            Application.Current.Resources.Add(
           "ApplicationTitleFontFamily", new FontFamily(resourceManager.GetString("ApplicationTitleFontFamily",
                                                                                  currentUiLanguage)));
            Application.Current.Resources.Add("ApplicationFontFamily", new FontFamily(resourceManager.GetString("ApplicationFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("GridControlFontFamily", new FontFamily(resourceManager.GetString("GridControlFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("GridControlColumnHeaderFontFamily",
                new FontFamily(resourceManager.GetString("GridControlColumnHeaderFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("GridControlGroupRowContentFontFamily",
                new FontFamily(resourceManager.GetString("GridControlGroupRowContentFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("SplashScreenLoadingTextFontFamily",
                new FontFamily(resourceManager.GetString("SplashScreenLoadingTextFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageNavigatorItemFontFamily",
                new FontFamily(resourceManager.GetString("BackstageNavigatorItemFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentHeading1FontFamily",
                new FontFamily(resourceManager.GetString("BackstageContentHeading1FontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentHeading2FontFamily",
                new FontFamily(resourceManager.GetString("BackstageContentHeading2FontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentViceHeadingFontFamily",
                new FontFamily(resourceManager.GetString("BackstageContentViceHeadingFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentNavigatorItemFontFamily",
                new FontFamily(resourceManager.GetString("BackstageContentNavigatorItemFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentDetailsHeading1FontFamily",
                new FontFamily(
                    resourceManager.GetString("BackstageContentDetailsHeading1FontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentDetailsHeading2FontFamily",
                new FontFamily(
                    resourceManager.GetString("BackstageContentDetailsHeading2FontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("BackstageContentDetailsButtonFontFamily",
                new FontFamily(
                    resourceManager.GetString("BackstageContentDetailsButtonFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("StartPageRecentProjectsHeadingFontFamily",
                new FontFamily(
                    resourceManager.GetString("StartPageRecentProjectsHeadingFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("StartPageRecentProjectFileFontFamily",
                new FontFamily(resourceManager.GetString("StartPageRecentProjectFileFontFamily", currentUiLanguage)));
            Application.Current.Resources.Add("StartPageRecentProjectFileDirectoryFontFamily",
                new FontFamily(
                    resourceManager.GetString("StartPageRecentProjectFileDirectoryFontFamily", currentUiLanguage)));
           
            //Mail
            Application.Current.Resources.Add("CompanyName", resourceManager.GetString("CompanyName", currentUiLanguage));
            // These top-level entries are searched before the merged OEMResources dictionaries, so
            // afterwards GetString for the same keys returns the localized text.
            Application.Current.Resources.Add("ProductName", resourceManager.GetString("ProductName", currentUiLanguage));
            Application.Current.Resources.Add("Copyright", resourceManager.GetString("Copyright", currentUiLanguage));
            Application.Current.Resources.Add("SupportEmail", resourceManager.GetString("SupportEmail", currentUiLanguage));
            Application.Current.Resources.Add("CompanyEmail", resourceManager.GetString("CompanyEmail", currentUiLanguage));
            Application.Current.Resources.Add("ProductWebsite", resourceManager.GetString("ProductWebsite", currentUiLanguage));
            Application.Current.Resources.Add("CopyrightText", GetOemCopyrightText(currentUiLanguage));

            //open project file dialog
            Application.Current.Resources.Add("OpenProject_FileFilter", GetOpenProjectFileFilter(resourceManager, currentUiLanguage));
            // Both filter strings come through helpers that turn any lookup failure into a null
            // entry rather than an exception.
            Application.Current.Resources.Add("OpenProject_AllFileFilter", GetOpenProjectFileFilterAll(resourceManager, currentUiLanguage));
        }
      
        #endregion Interface Method

        #region Private Method

        private void BandToAppResource()
        {
            Application app = Application.Current;
            if (app != null)
            {
                // Skipped when no application exists; GetObject then reads the container directly.
                app.Resources.MergedDictionaries.Add(_resourceDictionary);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom", Justification = "it's needed in this case!")]
        private void LoadDefaultResource(IEnumerable<Assembly> loadedAssemblies)
        {
            // The default resources assembly is located by a fixed file name through PathHelper,
            // the same way as vendor assemblies.
            var defaultResourceDllPath = PathHelper.Instance.GetOemResourcesAssemblyPath("MelmeNix.Resources.dll");
            var defaultAssembly = LoadOrResolveAssembly(defaultResourceDllPath, loadedAssemblies);
            // Both fields start as the default assembly; Initialize may later replace only
            // _oemResourcesAssembly.
            _oemResourcesAssembly = defaultAssembly;
            _defaultOemResourcesAssembly = defaultAssembly;
            ResolveResourceDictionary(defaultAssembly);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom", Justification = "That's needed!")]
        private Assembly LoadOrResolveAssembly(string assemblyPath, IEnumerable<Assembly> loadedAssemblies)
        {
            // An assembly already loaded from the same path is reused; the comparison is an exact
            // string match on Location.
            foreach (var assemblyInAppDomain in loadedAssemblies)
            {
                // Dynamic assemblies are skipped because reading Location on them throws
                // NotSupportedException.
                if (!assemblyInAppDomain.IsDynamic)
                {
                    if (assemblyInAppDomain.Location == assemblyPath)
                    {
                        return assemblyInAppDomain;
                    }
                }
            }

            // A missing file returns null rather than letting LoadFrom throw
            // FileNotFoundException.
            if (!File.Exists(assemblyPath))
            {
                return null;
            }
            
            // LoadFrom loads into the load-from context; files that are not valid assemblies or
            // cannot be loaded give null.
            try
            {
                return Assembly.LoadFrom(assemblyPath);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
            catch (FileLoadException)
            {
                return null;
            }
        }

        private void ResolveResourceDictionary(Assembly assembly)
        {
            var resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source =
                new Uri(
                    ResourcePackagePrefix + "/" + assembly.FullName + ";component/" + ResourceDictionaryName + ".xaml",
                    UriKind.RelativeOrAbsolute);
            // In WPF lookup, a later merged dictionary takes precedence over an earlier one, which
            // lets the vendor dictionary override the default.
            _resourceDictionary.MergedDictionaries.Add(resourceDictionary);
        }

        private string GetOpenProjectFileFilter(ResourceManager resourceManager, CultureInfo cultureInfo)
        {
            // Any exception, such as a missing resource manifest, becomes null, so the resource
            // entry is stored as null instead of aborting ApplyLocalizedResources.
            try
            {
                return resourceManager.GetString("OpenProject_FileFilter", cultureInfo);
            }
            catch
            {
                return null;
            }
        }

        private string GetOpenProjectFileFilterAll(ResourceManager resourceManager, CultureInfo cultureInfo)
        {
            // Same contract as GetOpenProjectFileFilter, for the all-files filter.
            try
            {
                return resourceManager.GetString("OpenProject_AllFileFilter", cultureInfo);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取OEM版权信息
        /// Mark:带OEM版权信息XML的值取之（外部/本地）资源，若该值为空，则取（外部/本地）资源
        /// </summary>
        /// <param name="currentLanguage"></param>
        /// <returns></returns>
        private string GetOemCopyrightText(CultureInfo currentLanguage)
        {
            // Built the same way as in ApplyLocalizedResources, reading from the vendor assembly
            // if one was loaded.
            var resourceManager = new ResourceManager(
                OemResourcesAssembly.GetName().Name.Replace("-", string.Empty).Replace(" ", string.Empty) +
                ".Resources.LocalizationResources",
                OemResourcesAssembly);

            var oemCopyrightText = resourceManager.GetString("CopyrightText", currentLanguage);

            // Null or empty vendor text falls back to the default assembly, whose simple name is
            // used as the base name as it stands, without removing hyphens or spaces.
            if (string.IsNullOrEmpty(oemCopyrightText))
            {
                var defaultResourceManager = new ResourceManager(_defaultOemResourcesAssembly.GetName().Name + ".Resources.LocalizationResources", _defaultOemResourcesAssembly);
                oemCopyrightText = defaultResourceManager.GetString("CopyrightText", currentLanguage);
            }
            return oemCopyrightText;
        }

        #endregion Private Method
    }
}
