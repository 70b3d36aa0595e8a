/*
 * Keeps two string-keyed stores: CustomAttributes holds named attributes in ordinal order, and
 * Dataset holds a DTM instance's values behind a lock and raises Changed on every write. FrameHost
 * implements the frame interface with no members of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.Dtm.AccessControl;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// Named attributes of a project or a DTM.
    /// </summary>
    internal sealed class CustomAttributes : ICustomAttributes
    {
        /// <summary>
        /// Ordinal comparer: names are case-sensitive and Names lists them in ordinal order, so "B"
        /// comes before "a".
        /// </summary>
        private readonly SortedDictionary<string, string> m_attributes = new SortedDictionary<string, string> (StringComparer.Ordinal);

        public string this [ string name ]
        {
            get
            {
                string value;
                // A missing name yields null instead of throwing.
                return this.m_attributes.TryGetValue (name, out value) ? value : null;
            }

            set
            {
                // Adds or replaces without the existence check that Add makes.
                this.m_attributes [ name ] = value;
            }
        }

        public IEnumerable<string> Names
        {
            // ToList gives a snapshot, so callers may add or remove attributes while iterating the
            // result.
            get { return this.m_attributes.Keys.ToList (); }
        }

        public bool Exists (string name)
        {
            return this.m_attributes.ContainsKey (name);
        }

        /// <summary>
        /// Adds the attribute; an existing one is replaced only when <paramref name="overwrite"/> is set.
        /// </summary>
        public void Add (string name, string value, bool overwrite)
        {
            // Without overwrite, an existing name throws ArgumentException and its stored value
            // stays unchanged.
            if (this.m_attributes.ContainsKey (name) && !overwrite)
            {
                throw new ArgumentException ("The attribute '" + name + "' exists.", "name");
            }

            this.m_attributes [ name ] = value;
        }

        public void Remove (string name)
        {
            // Removing a name that is absent does nothing.
            this.m_attributes.Remove (name);
        }
    }

    /// <summary>
    /// The data set the frame keeps for a DTM instance: named values, stored with the project.
    /// </summary>
    internal sealed class Dataset : IDataset
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string> (StringComparer.Ordinal);

        public event EventHandler Changed;

        public string this [ string key ]
        {
            get
            {
                // Every access locks the dictionary itself, so reads and writes from several
                // threads never interleave.
                lock (this.m_values)
                {
                    string value;
                    return this.m_values.TryGetValue (key, out value) ? value : null;
                }
            }

            set
            {
                lock (this.m_values)
                {
                    // Setting null removes the key, so a later read returns null just as for a key
                    // never set.
                    if (value == null)
                    {
                        this.m_values.Remove (key);
                    }
                    else
                    {
                        this.m_values [ key ] = value;
                    }
                }

                // Changed fires after the lock is released, on every set, even when the value is
                // unchanged or the removed key was absent.
                EventHandler handler = this.Changed;
                if (handler != null)
                {
                    handler (this, EventArgs.Empty);
                }
            }
        }

        public IDictionary<string, string> Values
        {
            get
            {
                lock (this.m_values)
                {
                    // A copy made under the lock; changes to it never reach the dataset.
                    return new Dictionary<string, string> (this.m_values);
                }
            }
        }
    }

    /// <summary>
    /// The frame as a DTM sees it.
    /// </summary>
    internal sealed class FrameHost : Fdt.Frame.IFrame
    {
    }
}
