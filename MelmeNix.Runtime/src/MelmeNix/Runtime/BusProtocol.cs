/*
 * Identifies a bus protocol by its Guid. Equality and hash code use only ProtocolId, so two
 * instances with different names but the same id are equal. Every construction with a non-empty
 * name records that name in a process-wide map, which TryGetKnownName reads to name a protocol
 * that later appears by id alone.
 */
using System;
using System.Collections.Generic;
using Fdt;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A bus protocol a DTM supports or requires.
    /// </summary>
    [Serializable]
    public sealed class BusProtocol : IEquatable<BusProtocol>
    {
        /// <summary>
        /// Shared by all instances and locked on itself. Entries are never removed, and the name
        /// recorded last for an id replaces earlier ones.
        /// </summary>
        private static readonly Dictionary<Guid, string> s_knownNames = new Dictionary<Guid, string> ();

        public BusProtocol (Guid protocolId, string protocolName)
        {
            this.ProtocolId = protocolId;
            this.ProtocolName = protocolName;
            // A null or empty name never overwrites a name already known for the id.
            if (!string.IsNullOrEmpty (protocolName))
            {
                lock (s_knownNames)
                {
                    s_knownNames [ protocolId ] = protocolName;
                }
            }
        }

        public BusProtocol (BusCategory busCategory)
            : this (busCategory.ProtocolId, busCategory.ProtocolName)
        {
        }

        public Guid ProtocolId { get; private set; }

        public string ProtocolName { get; private set; }

        /// <summary>
        /// Finds the name of a protocol the runtime has met (catalogue, DTMs, projects).
        /// </summary>
        internal static bool TryGetKnownName (Guid protocolId, out string name)
        {
            lock (s_knownNames)
            {
                return s_knownNames.TryGetValue (protocolId, out name);
            }
        }

        public BusCategory ToBusCategory (BusCategory.CategoryType categoryType)
        {
            return new BusCategory (this.ProtocolId, this.ProtocolName, categoryType);
        }

        public bool Equals (BusProtocol other)
        {
            // A null argument is unequal. Names are not compared.
            return other != null && other.ProtocolId == this.ProtocolId;
        }

        public override bool Equals (object obj)
        {
            return this.Equals (obj as BusProtocol);
        }

        public override int GetHashCode ()
        {
            return this.ProtocolId.GetHashCode ();
        }

        public override string ToString ()
        {
            // The Guid text appears only for a null name; an empty name is returned as it is.
            return this.ProtocolName ?? this.ProtocolId.ToString ();
        }
    }
}
