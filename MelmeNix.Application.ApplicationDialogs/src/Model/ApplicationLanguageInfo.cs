using System.Globalization;
using MelmeNix.Application.Infrastructure.Service;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    /// <summary>
    /// Application Language Info
    /// </summary>
    public class ApplicationLanguageInfo
    {
        /// <summary>
        /// Initializes a new instance of ApplicationLanguageInfo.
        /// </summary>
        public ApplicationLanguageInfo(string key, string value, bool languageAvailable)
        {
            // This overload takes the display name as given and does no installation check.
            LanguageKey = key;
            LanguageName = value;
            LanguageAvailable = languageAvailable;
        }

        /// <summary>
        /// Initializes a new instance of ApplicationLanguageInfo.
        /// </summary>
        public ApplicationLanguageInfo(CultureInfo cultureInfo)
        {
            this.LanguageKey = cultureInfo.Name;
            // Availability is looked up once at construction and not refreshed when installed
            // languages change.
            this.LanguageAvailable = ApplicationLanguagesService.Instance.CheckIsLanguageInstalled(cultureInfo);
            // Keeps only the text before the first parenthesis, e.g. "German (Germany)" becomes
            // "German"; a name without one is kept whole.
            this.LanguageName = cultureInfo.EnglishName.Split('(')[0].Trim();
        }

        /// <summary>
        /// Gets or sets the name of the language.
        /// </summary>
        public string LanguageName { get; set; }

        /// <summary>
        /// Gets or sets the key of the language.
        /// </summary>
        public string LanguageKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the language is available.
        /// </summary>
        public bool LanguageAvailable { get; set; }
    }
}
