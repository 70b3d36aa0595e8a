/*
 * Thin MEF-shared wrapper over Microsoft.Win32 registry calls behind IRegistryKeyHelper. The
 * caller owns and must dispose every returned key.
 */
using System.ComponentModel.Composition;
using Microsoft.Win32;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IRegistryKeyHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegistryKeyHelper : IRegistryKeyHelper
    {
        public RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            return RegistryKey.OpenBaseKey(hKey, view);
        }

        public RegistryKey OpenSubKey(RegistryKey key, string name)
        {
            // Opens the subkey read-only and returns null when it does not exist.
            return key.OpenSubKey(name);
        }

        public string[] GetSubKeyNames(RegistryKey key)
        {
            return key.GetSubKeyNames();
        }
    }
}
