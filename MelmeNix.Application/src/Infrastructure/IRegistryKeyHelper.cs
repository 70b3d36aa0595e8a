/*
 * Wraps registry access: opening a base key for a hive and view, opening subkeys, and listing
 * subkey names.
 */
namespace MelmeNix.Application.Infrastructure
{
    using Microsoft.Win32;

    public interface IRegistryKeyHelper
    {
        RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);

        RegistryKey OpenSubKey(RegistryKey key, string name);

        string[] GetSubKeyNames(RegistryKey key);
    }
}
