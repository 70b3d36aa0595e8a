using System.Reflection;
using System.Windows;
using System.Windows.Media;
namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Typed access to resources in the OEM resources assembly.
    /// </summary>
    public interface IOEMResources
    {
        /// <summary>
        /// Gets the oem resources assembly.
        /// </summary>
        Assembly OemResourcesAssembly { get; }

        /// <summary>
        /// The vendor's custom logic assembly once the launcher has loaded it, else null.
        /// </summary>
        Assembly OemCustomLogicAssembly { get; }

        /// <summary>
        /// Must run before the getters, because it loads the named assembly.
        /// </summary>
        void Initialize(string oemResourcesAssemblyName);

        string GetString(string resourceId);
        
        string GetSettingValue(string resourceId);

        /// <summary>
        /// Typed getters. What a missing or unconvertible id yields is left to the implementation.
        /// </summary>
        bool GetBoolean(string resourceId);

        double GetDouble(string resourceId);

        FrameworkElement GetXamlElement(string resourceId);

        object GetObject(string resourceId);
        
        Color GetColor(string resourceId);

        SolidColorBrush GetBrush(string resourceId);

        /// <summary>
        /// Apply the resource localization.
        /// When this method is called, Oem.dll (UI customization part) will be localized.
        /// All the UI is bind to properties (of UI component) that is started with RALVAZA_,
        /// These are oem customized properties, if you modify the others UI component's properties,
        /// you will break user interface and result active new FDT Container's defects!
        /// </summary>
        void ApplyLocalizedResources();
    }
}
