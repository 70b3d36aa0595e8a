// Stand-in for the Actipro WPF shared library: the string table behind each product's SR class.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Products
{
    /// <summary>
    /// Strings of one product by id: a custom string set by the application wins, otherwise the id
    /// itself is the text.
    /// </summary>
    public sealed class StringResourceTable
    {
        private readonly Dictionary<string, string> _customStrings = new Dictionary<string, string>(StringComparer.Ordinal);

        private readonly object _syncRoot = new object();

        public string GetString(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            lock (_syncRoot)
            {
                string value;
                return _customStrings.TryGetValue(name, out value) ? value : name;
            }
        }

        /// <summary>
        /// Sets the text of an id; a null value removes the custom string again.
        /// </summary>
        public void SetCustomString(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            lock (_syncRoot)
            {
                if (value == null)
                {
                    _customStrings.Remove(name);
                }
                else
                {
                    _customStrings[name] = value;
                }
            }
        }
    }
}
