using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Localized strings, images and objects read from an OEM resource assembly.
    /// </summary>
    public interface ILocalizeService
    {
        /// <summary>
        /// Must run before any lookup, because it names the assembly the resources are loaded from.
        /// </summary>
        void InitializeData(string oemResourceAssemblyName);

        /// <summary>
        /// Gets the cultures which are supported by the oem xx.resx.
        /// </summary>
        Dictionary<CultureInfo, string> AvailableLanguages { get; }

        /// <summary>
        /// Gets or sets the current culture.
        /// </summary>
        CultureInfo CurrentLanguage { get; set; }

        /// <summary>
        /// Sets the current culture.
        /// </summary>
        /// <param name="cultureCode">The code of culture ("zh-CN", "fr-FR", "de-DE")</param>
        void SetCurrentLanguage(string cultureCode);

        /// <summary>
        /// Gets the localized string by the specified key.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <returns>The localized string</returns>
        string GetLocalizedStringByFullKey(string resourceKey);

        /// <summary>
        /// Gets the localized string by resource category and shorten resource key.
        /// </summary>
        /// <param name="resourceCategory">The resource category (which have been defined in ResourceCategory.cs)</param>
        /// <param name="shortenResourceKey">The resource key without category part</param>
        /// <returns>The localized string</returns>
        string GetLocalizedStringByKey(ResourceCategory resourceCategory, string shortenResourceKey);

        /// <summary>
        /// Gets the localized bitmap (e.g. icon) by resource category and shorten resource key.
        /// </summary>
        /// <param name="resourceCategory">The resource category (which have been defined in ResourceCategory.cs)</param>
        /// <param name="shortenResourceKey">The resource key without category part</param>
        /// <returns>The localized bitmap object</returns>
        Bitmap GetLocalizedImageByKey(ResourceCategory resourceCategory, string shortenResourceKey);

        /// <summary>
        /// Gets the localized bitmap (e.g. icon) by the specified key.
        /// </summary>
        /// <param name="resourceKey">The resource key</param>
        /// <returns>The localized bitmap object</returns>
        Bitmap GetLocalizedImageByFullKey(string resourceKey);

        /// <summary>
        /// Gets the localized object (which is retreived from App.xaml in OEM project) by resource category and shorten resource key.
        /// </summary>
        /// <param name="resourceCategory">The resource category (which have been defined in ResourceCategory.cs)</param>
        /// <param name="shortenResourceKey">The resource key without category part</param>
        /// <returns>The localized object</returns>
        object GetLocalizedObjectByKey(ResourceCategory resourceCategory, string shortenResourceKey);

        /// <summary>
        /// The event is raised when the culture is changed
        /// </summary>
        event EventHandler CultureChanged;
    }
}
