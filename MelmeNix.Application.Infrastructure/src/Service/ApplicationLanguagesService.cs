using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using MelmeNix.Application.FoundationObjects.WinApi;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// The ApplicationLanguagesService implement class.
    /// </summary>
    [Export(typeof (IApplicationLanguagesService))]
    public class ApplicationLanguagesService : IApplicationLanguagesService
    {
        /// <summary>
        /// The locale information type for the English name of the language.
        /// </summary>
        private const int LocaleEnglishLanguageName = 0x1001;

        /// <summary>
        /// The flag that enumerates only the installed language groups.
        /// </summary>
        private const int InstalledLanguageGroups = 1;

        /// <summary>
        /// This is an instance of the ApplicationLanguagesService class.
        /// </summary>
        private static ApplicationLanguagesService _applicationLanguagesService;

        /// <summary>
        /// All the data of languages which has been installed.
        /// </summary>
        private List<string> _allInstalledLanguage;


        /// <summary>
        /// Gets an instance of the ApplicationLanguagesService class.
        /// </summary>
        public static ApplicationLanguagesService Instance
        {
            get
            {
                // This instance is separate from any that MEF creates through the export, and each
                // instance keeps its own language cache.
                return _applicationLanguagesService ?? (_applicationLanguagesService = new ApplicationLanguagesService());
            }
        }

        /// <summary>
        /// Gets the default language information this application.
        /// </summary>
        /// <value>
        /// the default language information this application
        /// </value>
        public CultureInfo DefaultCulture
        {
            get
            {
                // A new CultureInfo is created on every read.
                return CultureInfo.CreateSpecificCulture("en-US");
            }
        }


        /// <summary>
        /// Check Culture that can install on OS.
        /// </summary>
        /// <param name="cultureInfo"> CultureInfo class data. </param>
        /// <returns> it is installed or not that language package. </returns>
        public bool CheckIsLanguageInstalled(CultureInfo cultureInfo)
        {
            // if it unable check with current version, return true directly
            if (Environment.OSVersion.Version.Major > 5)
            {
                // The installed-language enumeration runs only when the OS major version is 5 or
                // lower. Any higher version reports every culture as installed.
                return true;
            }
            // The list must exist before composing, because the enumeration callbacks add to it.
            // It is filled once per instance and reused on later calls.
            if (_allInstalledLanguage == null)
            {
                _allInstalledLanguage = new List<string>();

                ComposeInstalledLanguages();
            }

            // The English name is cut at the first '(' and compared as a case-insensitive prefix.
            // "English (United States)" becomes "English", which matches any installed English
            // locale whatever its region. A null cultureInfo throws NullReferenceException here.
            string cultureShortName = cultureInfo.EnglishName.Split(new []{'('})[0].Trim();
            return
                _allInstalledLanguage.Any(
                    language => language.StartsWith(cultureShortName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The call back method that use to enumerate information that is language list by own.
        /// </summary>
        /// <param name="languageGroup"> The language group for which to enumerate the locales. </param>
        /// <param name="locale"> The enumerated locale. </param>
        /// <param name="lpLocaleString"> A string containing the hexadecimal value of one enumerated locale. </param>
        /// <param name="lParam"> c# not use this parameter. </param>
        /// <returns> if it return false, then stop enumerate. </returns>
        private bool EnumLanguageGroupLocalesProcHandler(int languageGroup, int locale, string lpLocaleString, IntPtr 
            lParam)
        {
            var lcidInfo = new System.Text.StringBuilder(128);
            // The buffer capacity and the length passed both equal 128. A zero return means
            // failure, and that locale is skipped.
            if (NativeMethods.GetLocaleInfo(locale, LocaleEnglishLanguageName, 
                                                    lcidInfo, 128) > 0)
            {    
                _allInstalledLanguage.Add(lcidInfo.ToString());
            }
            // Returning true keeps the enumeration going over all locales.
            return true;
        }

        /// <summary>
        /// The call back method that use to enumerate language groups which installed by own.
        /// </summary>
        /// <param name="languageGroup"> Language group identifier. </param>
        /// <param name="lpLanguageGroupString"> A pointer to a null-terminated string that contains 
        /// the hexadecimal value of the language group identifier. </param>
        /// <param name="lpLanguageGroupNameString"> A pointer to a null-terminated string that 
        /// specifies the language group name. </param>
        /// <param name="dwFlags"> if it has MUI flag ， can use these information to enumerate MUI language. </param>
        /// <param name="lParam"> c# not use this parameter. </param>
        /// <returns> if it return false, then stop enumerate. </returns>
        private bool EnumLanguageGroupsProcHandler(int languageGroup,
                                                      [MarshalAs(UnmanagedType.LPWStr)]string 
                                                      lpLanguageGroupString, 
                                                      [MarshalAs(UnmanagedType.LPWStr)]string 
                                                      lpLanguageGroupNameString, 
                                                      int dwFlags, IntPtr lParam)
        {
            // For each installed language group, its locales are enumerated and their English
            // names are added. The same name can be added more than once, which does no harm
            // because the list is only read with Any().
            NativeMethods.EnumLanguageGroupLocales(
                    new NativeMethods.EnumLanguageGroupLocalesProc(EnumLanguageGroupLocalesProcHandler),
                    languageGroup, 0, IntPtr.Zero);
            return true;
        }

        /// <summary>
        ///  Compose installed language data.
        /// </summary>
        private void ComposeInstalledLanguages()
        {
            // The callbacks run before this call returns, so the list is complete once composing
            // ends.
            NativeMethods.EnumSystemLanguageGroups(
                new NativeMethods.EnumLanguageGroupsProc(EnumLanguageGroupsProcHandler),
                InstalledLanguageGroups,
                IntPtr.Zero);
        }
    }
}
