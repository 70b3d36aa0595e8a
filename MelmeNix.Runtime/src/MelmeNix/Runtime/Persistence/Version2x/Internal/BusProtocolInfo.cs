/*
 * Describes a bus protocol identified by an FDT UUID string, with an optional name and a list of
 * physical layers, and the nested physical-layer type. Instances come from explicit values, from
 * an FDT BusCategory, or from binary serialization through the ISerializable constructor and
 * GetObjectData, whose keys must stay paired. Equality is loose: protocol UUIDs compare ignoring
 * case, an empty layer list on either side matches any list, and otherwise one shared layer is
 * enough. A physical layer with an empty UUID equals any other layer. Transform turns a protocol
 * back into a BusCategory.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Fdt;
using MelmeNix.Runtime.Tools;

namespace MelmeNix.Runtime.Persistence.Version2x.Internal
{
    /// <summary>
    /// Represents a bus protocol
    /// </summary>
    [ Serializable ]
    public class BusProtocolInfo : IEquatable<BusProtocolInfo>, ISerializable
    {
        private String m_name;
        private String m_fdtUuid;
        /// <summary>
        /// The public constructors never leave this null, because they substitute an empty array.
        /// The serialization constructor stores whatever was written.
        /// </summary>
        private PhysicalLayerInfo [ ] m_physicalLayerInfos;

        /// <summary>
        /// Als Physikalische Schicht wird das FDT BusCategory Objekt für den Knoten uebergeben.
        /// </summary>
        /// <param name="fdtUuid">FDT Uuid of bus category</param>
        /// <param name="name">Name of protocol</param>
        /// <param name="physicalLayers"></param>
        public BusProtocolInfo (string fdtUuid, string name, PhysicalLayerInfo [ ] physicalLayers)
        {
            // Null and empty are told apart only to pick the exception type.
            if (string.IsNullOrEmpty (fdtUuid))
            {
                if (fdtUuid == null)
                {
                    throw new ArgumentNullException ("fdtUuid", "fdtUuid is null");
                }

                throw new ArgumentException ("fdtUuid is empty", "fdtUuid");
            }

            this.FdtUuid = fdtUuid;
            // The name may be null or empty; HumanReadableName then looks up a well-known name by
            // UUID.
            this.m_name = name;
            this.m_physicalLayerInfos = (physicalLayers ?? new PhysicalLayerInfo [ 0 ]);
        }

        /// <summary>
        /// Als Physikalische Schicht wird das FDT BusCategory Objekt für den Knoten uebergeben.
        /// </summary>
        /// <param name="busCategory">FDT BusCategory object as physical layer for the node.</param>
        public BusProtocolInfo (BusCategory busCategory)
        {
            if (busCategory == null)
            {
                throw new ArgumentNullException ("busCategory");
            }

            // The Guid is stored as a string through GuidConverter, and Transform converts it back
            // with StringToGuid.
            this.FdtUuid = GuidConverter.GuidToString (busCategory.ProtocolId);
            this.m_name = busCategory.ProtocolName;
            // A protocol built from a BusCategory has no layers, so under operator == it matches
            // any protocol with the same UUID.
            this.m_physicalLayerInfos = new PhysicalLayerInfo [ 0 ];
        }

        /// <summary>
        /// BusProtocolInfo (ISerializable implementation)
        /// </summary>
        /// <param name="info">ISerialization Info</param>
        /// <param name="context">ISerialization Context</param>
        protected BusProtocolInfo (SerializationInfo info, StreamingContext context)
        {
            // Values are read back under the keys GetObjectData writes and are not checked the way
            // the public constructors check them.
            this.FdtUuid = (string)info.GetValue ("FdtUuid", typeof (string));
            this.m_name = (string)info.GetValue ("Name", typeof (string));
            this.m_physicalLayerInfos = (PhysicalLayerInfo [])info.GetValue ("PhysicalLayerInfos", typeof (PhysicalLayerInfo [ ]));
        }

        /// <summary>
        /// Die Id dient als eindeutige Kennung. eine konstante wird unter BusCategory.ProfibusDp angeboten.
        /// </summary>
        /// <remarks>
        /// Use guidcahr format.
        /// </remarks>
        public virtual string FdtUuid
        {
            get { return this.m_fdtUuid; }
            private set { this.m_fdtUuid = value; }
        }

        /// <summary>
        /// Returns the name or Id of the protocol.
        /// </summary>
        public string HumanReadableName
        {
            get
            {
                if (!string.IsNullOrEmpty (this.m_name))
                {
                    return this.m_name;
                }

                // With no stored name, the UUID is resolved through HumanReadableNameResolver.
                string wellKnownBusCategoryName =
                    HumanReadableNameResolver.GetWellKnownNameForBusCategory (this.FdtUuid);

                // When the resolver hands back the UUID itself, the stored null or empty name is
                // returned instead of the UUID.
                if (this.FdtUuid == wellKnownBusCategoryName)
                {
                    return this.m_name;
                }

                return wellKnownBusCategoryName;
            }
        }

        public PhysicalLayerInfo [ ] PhysicalLayerInfos
        {
            get
            {
                return this.m_physicalLayerInfos;
            }
        }

        /// <summary>
        /// Two nulls are equal and a single null is not. After that only the UUID and the physical
        /// layers count, never the name.
        /// </summary>
        public static bool operator == (BusProtocolInfo left, BusProtocolInfo right)
        {
            if (object.ReferenceEquals (left, null) != object.ReferenceEquals (right, null))
            {
                return false;
            }

            if (object.ReferenceEquals (left, null))
            {
                return true;
            }

            // UUIDs compare ordinally ignoring case, so the same UUID in upper and in lower case
            // names one protocol.
            if (string.Compare (left.FdtUuid, right.FdtUuid, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            PhysicalLayerInfo [ ] pl_this = left.PhysicalLayerInfos;
            PhysicalLayerInfo [ ] pl_other = right.PhysicalLayerInfos;

            //Es sollen nur Protokolle verglichen werden, die nicht als Physikalische Ebene dienen (leeres Array als physicalLayerInfos)!
            if (pl_this.Length == 0 || pl_other.Length == 0)
            {
                return true;
            }

            // The longer list drives the outer loop; with equal lengths the right-hand list does.
            PhysicalLayerInfo [ ] opl1, opl2;
            if (pl_this.Length > pl_other.Length)
            {
                opl1 = pl_this;
                opl2 = pl_other;
            }
            else
            {
                opl1 = pl_other;
                opl2 = pl_this;
            }

            // Counts matching layer pairs, but only whether any pair matched is used. {A, B}
            // against {B, C} finds B and is equal; {A} against {C} finds nothing and is not.
            int apc = 0;

            foreach (PhysicalLayerInfo pl1 in opl1)
            {
                foreach (PhysicalLayerInfo pl2 in opl2)
                {
                    if (pl1 == pl2)
                    {
                        apc++;
                    }
                }
            }

            if (apc == 0)
            {
                return false;
            }

            return true;
        }

        public static bool operator != (BusProtocolInfo left, BusProtocolInfo right)
        {
            // Defined through == so that the two operators always give opposite results.
            if (left == right)
            {
                return false;
            }

            return true;
        }

        public virtual bool Equals (BusProtocolInfo other)
        {
            // Equality through the interface and through Equals(object) both fall back to operator
            // ==, so all three agree.
            return this == other;
        }

        public override bool Equals (object obj)
        {
            // Any object that is not a BusProtocolInfo becomes null and compares unequal to this
            // non-null instance.
            return this.Equals (obj as BusProtocolInfo);
        }

        public override int GetHashCode ()
        {
            // Built from the UUID alone; the name and the physical layers do not affect it.
            return this.FdtUuid.GetHashCode ();
        }

        [ SecurityPermission (SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter) ]
        void ISerializable.GetObjectData (SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones the serialization constructor reads.
            info.AddValue ("FdtUuid", this.FdtUuid);
            info.AddValue ("Name", this.m_name);
            info.AddValue ("PhysicalLayerInfos", this.PhysicalLayerInfos);
        }

        /// <summary>
        /// Transforms this BusCategory.
        /// </summary>
        /// <param name="communicationType">Type of the category (<see cref="BusCategory.CommunicationType"/>).</param>
        /// <returns>The transformed BusCategory.</returns>
        public BusCategory Transform (BusCategory.CategoryType communicationType)
        {
            // HumanReadableName may be a resolved well-known name, so the BusCategory can carry a
            // name this instance was never given.
            return new BusCategory (GuidConverter.StringToGuid (this.FdtUuid), this.HumanReadableName, communicationType);
        }

        /// <summary>
        /// Stellt eine Physikalische Schicht auf welcher ein Bus auf aufbauen kann da.
        /// </summary>
        [ Serializable ]
        public class PhysicalLayerInfo : IEquatable<PhysicalLayerInfo>, ISerializable
        {
            private String m_name;
            private String m_fdtUuid;

            /// <summary>
            /// Gibt eine Physikalische Schicht an. Als Id wird der Name des Protokolls benutzt des
            /// Phsikalische Schicht für dieses Bus dient.
            /// </summary>
            /// <param name="fdtUuid"></param>
            /// <param name="name">Name des Protokolls als Id für diese Physikalische Schicht.</param>
            protected internal PhysicalLayerInfo (string fdtUuid, string name)
            {
                // A layer needs a non-empty UUID at construction, and null and empty get different
                // exception types.
                if (string.IsNullOrEmpty (fdtUuid))
                {
                    if (fdtUuid == null)
                    {
                        throw new ArgumentNullException ("fdtUuid", "fdtUuid is null");
                    }

                    throw new ArgumentException ("fdtUuid is empty", "fdtUuid");
                }

                // Unlike the outer protocol, a layer's name is required, though it may be empty.
                if (name == null)
                {
                    throw new ArgumentNullException ("name", "name is null");
                }

                this.FdtUuid = fdtUuid;
                this.Name = name;
            }

            /// <summary>
            /// PhysicalLayerInfo (ISerializable implementation)
            /// </summary>
            /// <param name="info">ISerialization Info</param>
            /// <param name="context">ISerialization Context</param>
            protected PhysicalLayerInfo (SerializationInfo info, StreamingContext context)
            {
                // Reads the value stored under "FdtUuid" into Name and the one under "Name" into
                // FdtUuid. GetObjectData writes them crosswise in the same way, so a round trip
                // restores both values. Changing either side alone would swap them.
                this.Name = (string)info.GetValue ("FdtUuid", typeof (string));
                this.FdtUuid = (string)info.GetValue ("Name", typeof (string));
            }

            /// <summary>
            /// Name der Physikalischen Schicht.
            /// </summary>
            public string Name
            {
                get
                {
                    return this.m_name;
                }
                private set
                {
                    this.m_name = value;
                }
            }
            /// <summary>
            /// Die Id des Protokolls auf welcher diese Physikalische Schicht aufgebaut ist.
            /// </summary>
            public string FdtUuid
            {
                get
                {
                    return this.m_fdtUuid;
                }
                private set
                {
                    this.m_fdtUuid = value;
                }
            }

            public static bool operator == (PhysicalLayerInfo left, PhysicalLayerInfo right)
            {
                if (object.ReferenceEquals (left, null) != object.ReferenceEquals (right, null))
                {
                    return false;
                }

                if (object.ReferenceEquals (left, null))
                {
                    return true;
                }

                // A null or empty UUID on either side acts as a wildcard, so such a layer equals
                // every other layer.
                string leftOid = left.FdtUuid;
                if (string.IsNullOrEmpty (leftOid))
                {
                    return true;
                }

                string rightOid = right.FdtUuid;
                if (string.IsNullOrEmpty (rightOid))
                {
                    return true;
                }

                // Two layers that both have UUIDs are equal when the UUIDs match ignoring case;
                // names are not compared.
                return string.Compare (leftOid, rightOid, StringComparison.OrdinalIgnoreCase) == 0;
            }

            public static bool operator != (PhysicalLayerInfo left, PhysicalLayerInfo right)
            {
                // Defined through == so that the two operators always give opposite results.
                if (left == right)
                {
                    return false;
                }

                return true;
            }

            public bool Equals (PhysicalLayerInfo other)
            {
                return this == other;
            }

            public override bool Equals (object obj)
            {
                // Objects of other types become null and compare unequal to this instance.
                return this.Equals (obj as PhysicalLayerInfo);
            }

            public override int GetHashCode ()
            {
                string Id = this.FdtUuid;
                // All layers without a UUID share the hash value 1.
                if (string.IsNullOrEmpty (Id))
                {
                    return 1;
                }

                return Id.GetHashCode ();
            }

            [ SecurityPermission (SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter) ]
            void ISerializable.GetObjectData (SerializationInfo info, StreamingContext context)
            {
                // Keys are written crosswise, paired with the serialization constructor.
                info.AddValue ("FdtUuid", this.Name);
                info.AddValue ("Name", this.FdtUuid);
            }
        }
    }
}
