using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;

using CommonServiceLocator;
using Microsoft.Win32;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// The constructor resolves the registry helper through ServiceLocator, so the locator must be
    /// set up before MEF creates this part.
    /// </summary>
    [Export(typeof(IDotnetVersionsHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DotnetVersionsHelper : IDotnetVersionsHelper
    {
        private const string MicrosoftNetFrameworkSetupNdp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
        private const char VersionStartCharacter = 'v';
        private IRegistryKeyHelper _registryKeyHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="DotnetVersionsHelper"/> class.
        /// </summary>
        public DotnetVersionsHelper()
        {
            _registryKeyHelper = ServiceLocator.Current.GetInstance<IRegistryKeyHelper>();
        }

        /// <summary>
        /// Gets the installed dotnet versions.
        /// </summary>
        /// <returns>List of installed dotnet versions.</returns>
        public List<Version> GetInstalledDotnetVersions()
        {
            List<Version> installedVersions = new List<Version>();

            // Registry.LocalMachine
            using (RegistryKey baseKey = _registryKeyHelper.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // This registry key is where the .NET framework settings installed
                using (RegistryKey ndpKey = _registryKeyHelper.OpenSubKey(baseKey, MicrosoftNetFrameworkSetupNdp))
                {
                    // Can't find registry SOFTWARE\Microsoft\NET Framework Setup\NDP\.
                    if (ndpKey == null)
                    {
                        return installedVersions;
                    }

                    // This possible versions
                    foreach (string versionKeyName in _registryKeyHelper.GetSubKeyNames(ndpKey))
                    {
                        // Only subkeys starting with 'v' are treated as versions. Other subkeys
                        // under NDP are skipped.
                        if (!versionKeyName.StartsWith(VersionStartCharacter.ToString(CultureInfo.CurrentCulture), StringComparison.CurrentCulture))
                        {
                            continue;
                        }

                        // The opened version key is never disposed. It is used only as an
                        // existence check.
                        RegistryKey versionKey = _registryKeyHelper.OpenSubKey(ndpKey, versionKeyName);

                        // Skip if definitely not a version registry key
                        if (versionKey == null)
                        {
                            continue;
                        }

                        // The versionKeyName should be start with 'v'. We convert it to version.
                        Version currentVersion;
                        // TrimStart removes every leading 'v'. A name that does not parse, such as
                        // one with a non-numeric suffix, is skipped silently, so the list can be
                        // empty.
                        if (Version.TryParse(versionKeyName.TrimStart(VersionStartCharacter), out currentVersion))
                        {
                            installedVersions.Add(currentVersion);
                        }
                    }
                }
            }

            return installedVersions;
        }
    }
}
