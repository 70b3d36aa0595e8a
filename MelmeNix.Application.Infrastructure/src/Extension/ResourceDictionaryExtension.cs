using System;
using System.Linq;
using System.Windows;

namespace MelmeNix.Application.Infrastructure.Extension
{
    using System.Windows.Markup;

    using MelmeNix.Application.FoundationObjects.Service;

    public static class ResourceDictionaryExtension
    {
        /// <summary>
        /// Finds the key in merged resource dictionary.
        /// </summary>
        /// <param name="resourceDictionary">The resource dictionary.</param>
        /// <param name="key">The key.</param>
        public static object FindObject(this ResourceDictionary resourceDictionary, string key)
        {
            // Returns null both when the key is missing and when the stored value is null.
            object result = null;

            if (TryFindValue(resourceDictionary, key, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Attempts to find object(s) inside the resource dictionary that corresponds to given key.
        /// </summary>
        /// <param name="resourceDictionary">The resource dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="result">The result.</param>
        /// <returns>True if found; otherwise false.</returns>
        private static bool TryFindValue(ResourceDictionary resourceDictionary, string key,
            out object result)
        {
            result = null;

            // Merged dictionaries are searched before this dictionary's own entries, last to first
            // and recursively. A key in a later merged dictionary therefore wins over the same key
            // elsewhere.
            for (int i = resourceDictionary.MergedDictionaries.Count - 1; i >= 0; i--)
            {
                if (TryFindValue(resourceDictionary.MergedDictionaries[i], key, out result))
                {
                    return true;
                }
            }

            if (resourceDictionary.Contains(key))
            {
                try
                {
                    result = resourceDictionary[key];
                    return true;
                }
                catch (XamlParseException ex)
                {
                    result = null;

                    Log4NetService.Instance.LogWarning(key, "Parse xaml file failed. " + ex);
                }
            }

            return false;
        }
    }
}
