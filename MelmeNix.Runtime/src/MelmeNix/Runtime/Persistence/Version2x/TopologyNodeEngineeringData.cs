/*
 * Reads the topology data of one node from an FDT1-compatible byte array with MmBinaryFormatter,
 * which accepts only the types and assemblies added to its whitelist first. The public Deserialize
 * sets up the formatter and the stream and wraps every failure in EngineeringDataReadException.
 * The private overload reads the stream in a fixed order: node type, record version, the part
 * specific to the node type, then node ID, child nodes and parent nodes. Channel nodes carry a
 * caption and supported bus protocols, while DTM nodes carry channel IDs; fields of the other kind
 * keep their previous values. Serialize always throws, so this type only reads.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using Fdt;
using SydaRio.BinarySerialization;
using SydaRio.BinarySerialization.TypeBinders;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Version2x.Internal;

namespace MelmeNix.Runtime.Persistence.Version2x
{
    /// <summary>
    /// Utility class to pack / unpack the data to/from byte array compatible to FDT1.
    /// </summary>
    public sealed class TopologyNodeEngineeringData
    {
        private string m_channelCaption;
        private BusProtocolInfo[] m_supportedProtocols;
        private StringCollection m_channelIds;
        private StringCollection m_childNodes;
        private StringCollection m_parentNodes;
        private string m_nodeId;
        private TopologyNodeType m_nodeType;

        /// <summary>
        /// The collections start empty so that the ones a node kind does not read stay usable.
        /// ChannelCaption and SupportedProtocols stay null until a channel node is read.
        /// </summary>
        public TopologyNodeEngineeringData ()
        {
            this.ChannelIDs = new StringCollection ();
            this.ChildNodes = new StringCollection ();
            this.ParentNodes = new StringCollection ();
        }

        public string ChannelCaption
        {
            get { return this.m_channelCaption; }
            set { this.m_channelCaption = value; }
        }

        public BusProtocolInfo[] SupportedProtocols
        {
            get { return this.m_supportedProtocols; }
            set { this.m_supportedProtocols = value; }
        }

        public StringCollection ChannelIDs
        {
            get { return this.m_channelIds; }
            set { this.m_channelIds = value; }
        }

        public StringCollection ChildNodes
        {
            get { return this.m_childNodes; }
            set { this.m_childNodes = value; }
        }

        public StringCollection ParentNodes
        {
            get { return this.m_parentNodes; }
            set { this.m_parentNodes = value; }
        }

        public string NodeId
        {
            get { return this.m_nodeId; }
            set { this.m_nodeId = value; }
        }

        public TopologyNodeType NodeType
        {
            get { return this.m_nodeType; }
            set { this.m_nodeType = value; }
        }

        public Byte[] Serialize ()
        {
            // No writing path exists; the message sends callers to SydaRio BinarySerialization
            // instead.
            throw new NotSupportedException ("Use SydaRio BinarySerialization.");
        }

        public void Deserialize (Byte[] fdt1Data)
        {
            // A new formatter is created for each call, so whitelist entries and the surrogate
            // selector set during one read belong to this formatter only.
            var formatter = new MmBinaryFormatter ();

            // Inhibit types which have not been explicitly white-listed
            ITypeWhiteList whiteList = formatter.TypeWhiteList;

            // Trusts the core library, the Fdt.Datatypes assembly by simple name, and the assembly
            // that contains FdtDatatype<> by full name.
            whiteList.AddTrustedAssembly ("mscorlib", true, true);
            whiteList.AddTrustedAssembly ("Fdt.Datatypes", true, true);
            whiteList.AddTrustedAssembly (typeof (FdtDatatype<>).Assembly.FullName, true, true);
            try
            {
                using (var memoryStream = new MemoryStream (fdt1Data))
                {
                    Deserialize (formatter, memoryStream);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the read arrives here as the inner exception of a new
                // EngineeringDataReadException. This includes the DBAdapterRecordReadException and
                // EngineeringDataReadException that the private overload throws itself.
                throw new EngineeringDataReadException (null, "read", ex);
            }
        }

        [SuppressMessage ("Microsoft.Maintainability", "CA1502: Method is too complex", Justification = "As removal of obsolete code is not intended this method is excluded.")]
        private void Deserialize (MmBinaryFormatter formatter, MemoryStream memoryStream)
        {
            // This is the same whitelist the public overload filled, and entries added here stay
            // in force for all later reads on this formatter.
            ITypeWhiteList whiteList = formatter.TypeWhiteList;

            // The node type is the first item and is stored as an enum, so System.Enum must map to
            // TopologyNodeType before the first read.
            whiteList.AddTrustedTypeMapping (
                "System.Enum",
                "mscorlib",
                true,
                typeof (TopologyNodeType));

            this.NodeType = (TopologyNodeType)formatter.Deserialize (memoryStream);
            // The record version decides which layout follows, and the versions allowed depend on
            // the node type.
            var recordVersion = (int)formatter.Deserialize (memoryStream);

            switch (this.NodeType)
            {
                case TopologyNodeType.CommChannelNode:
                {
                    // Channel nodes accept versions up to 2. Version 3 gives "Unable to read
                    // Topology Data V2. As such data in V3 is required."
                    if (recordVersion > 2)
                    {
                        var message = string.Format (CultureInfo.InvariantCulture, "Unable to read Topology Data V{0:D}. As such data in V{1:D} is required.", 2, recordVersion);
                        throw new DBAdapterRecordReadException (null, message);
                    }

                    this.ChannelCaption = (string)formatter.Deserialize (memoryStream);

                    if (recordVersion < 2)
                    {
                        // FDT 1.0 used to persist not DTMInstances, but CommunicationProtocol references instead
                        // Additionally a wrong (CommunicationProtocol instead of PhysicalLayerProtocol) ProtocolType Id was written
                        // So read Communication protocol Ids from topological info and uses a WellKnown built-in mapping to map to BusCategory guids
                        var communicationProtocols = formatter.Deserialize (memoryStream) as string[];
                        // The 'as' cast also turns a value of any other type into null, which
                        // gives an empty protocol list.
                        if (communicationProtocols == null)
                        {
                            // Yes, this might happen: allocated, but no protocols read (empty string array) or null string array
                            this.SupportedProtocols = new BusProtocolInfo[0];
                        }
                        else
                        {
                            int i;
                            int communicationProtocolCount = communicationProtocols.Length;

                            this.SupportedProtocols = new BusProtocolInfo [communicationProtocolCount];

                            for (i = 0; i < communicationProtocolCount; i++)
                            {
                                // Each stored protocol ID is mapped through WellKnownGuids to a
                                // field bus category and wrapped as a protocol without physical
                                // layers.
                                var busCategory = WellKnownGuids.GetBusCategory (communicationProtocols [i], Fdt.BusCategory.CategoryType.Field);
                                this.SupportedProtocols [i] = new BusProtocolInfo (busCategory.ToBusCategory ());
                            }
                        }
                    }
                    else
                    {
                        // From version 2 on, the protocols are stored as a serialized
                        // BusProtocolInfo[]. The surrogate is registered for BusProtocolInfo under
                        // the formatter's own context.
                        var formatterSurrogateSelector = new SurrogateSelector ();
                        formatterSurrogateSelector.AddSurrogate (
                            typeof (BusProtocolInfo),
                            formatter.Context,
                            new BusProtocolInfoSurrogate ());

                        formatter.SetSurrogateSelector (formatterSurrogateSelector);

                        // Both element types and their arrays are trusted directly. The mappings
                        // below then resolve type names written under the
                        // RuntimeFrame.Persistence.ProjectDataV2x assembly to these local types.
                        whiteList.AddTrustedType (typeof (BusProtocolInfo), true);
                        whiteList.AddTrustedType (typeof (BusProtocolInfo[]), true);
                        whiteList.AddTrustedType (typeof (BusProtocolInfo.PhysicalLayerInfo), true);
                        whiteList.AddTrustedType (typeof (BusProtocolInfo.PhysicalLayerInfo[]), true);

                        whiteList.AddTrustedTypeMapping (
                            "MelmeNix.Runtime.Persistence.Version2x.Internal.BusProtocolInfo",
                            "RuntimeFrame.Persistence.ProjectDataV2x",
                            true,
                            typeof (BusProtocolInfo));

                        whiteList.AddTrustedTypeMapping (
                            "MelmeNix.Runtime.Persistence.Version2x.Internal.BusProtocolInfo+PhysicalLayerInfo",
                            "RuntimeFrame.Persistence.ProjectDataV2x",
                            true,
                            typeof (BusProtocolInfo.PhysicalLayerInfo));

                        whiteList.AddTrustedTypeMapping (
                            "MelmeNix.Runtime.Persistence.Version2x.Internal.BusProtocolInfo+PhysicalLayerInfo[]",
                            "RuntimeFrame.Persistence.ProjectDataV2x",
                            true,
                            typeof (BusProtocolInfo.PhysicalLayerInfo[]));

                        whiteList.AddTrustedTypeMapping (
                            "MelmeNix.Runtime.Persistence.Version2x.Internal.BusProtocolInfo[]",
                            "RuntimeFrame.Persistence.ProjectDataV2x",
                            true,
                            typeof (BusProtocolInfo[]));

                        this.SupportedProtocols = (BusProtocolInfo[])formatter.Deserialize (memoryStream);

                        // Only the protocol array is read with the surrogate; it is removed before
                        // the node ID and the collections are read.
                        formatter.SetSurrogateSelector (null);
                    }

                    // Child and parent nodes are read as StringCollection after this switch.
                    TrustStringCollections (whiteList);
                    break;
                }

                case TopologyNodeType.DTMNode:
                {
                    // DTM nodes accept version 1 only. Version 2 gives "Unable to read Topology
                    // Data V1. As such data in V2 is required."
                    if (recordVersion != 1)
                    {
                        var message = string.Format (CultureInfo.InvariantCulture, "Unable to read Topology Data V{0:D}. As such data in V{1:D} is required.", 1, recordVersion);
                        throw new DBAdapterRecordReadException (null, message);
                    }

                    // Channel IDs, and the child and parent nodes after this switch, are read as
                    // StringCollection; channel nodes grant the same trust in their own branch.
                    TrustStringCollections (whiteList);

                    // Only DTM nodes read channel IDs; for channel nodes ChannelIDs keeps its
                    // previous value.
                    this.ChannelIDs = (StringCollection)formatter.Deserialize (memoryStream);
                    break;
                }

                default:
                {
                    // Any node type other than the two known values ends the read here, and the
                    // public overload wraps this exception once more.
                    throw new EngineeringDataReadException (null, ("unkown node type"));
                }
            }

            // This common tail is read in this order after the type-specific part for both node
            // kinds; reordering the reads would misread the stream.
            this.NodeId = (string)formatter.Deserialize (memoryStream);
            this.ChildNodes = (StringCollection)formatter.Deserialize (memoryStream);
            this.ParentNodes = (StringCollection)formatter.Deserialize (memoryStream);
        }

        /// <summary>
        /// Trusts StringCollection together with ArrayList, which is also mapped here; child, parent
        /// and channel node IDs are read as StringCollection.
        /// </summary>
        private static void TrustStringCollections (ITypeWhiteList whiteList)
        {
            // Direct type entries come first; the mappings below tie the serialized type and
            // assembly names to the same types.
            whiteList.AddTrustedType (typeof (StringCollection), true);
            whiteList.AddTrustedType (typeof (System.Collections.ArrayList), true);

            // StringCollection is named under the "System" assembly in the stream, while ArrayList
            // is named under "mscorlib".
            whiteList.AddTrustedTypeMapping (
                "System.Collections.Specialized.StringCollection",
                "System",
                true,
                typeof (StringCollection));

            whiteList.AddTrustedTypeMapping (
                "System.Collections.ArrayList",
                "mscorlib",
                true,
                typeof (System.Collections.ArrayList));
        }
    }
}
