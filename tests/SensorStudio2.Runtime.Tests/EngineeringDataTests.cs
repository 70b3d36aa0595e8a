/*
 * Writes engineering data with BinaryFormatter, renaming the node type and runtime types to the
 * names older versions used, and reads it back through the version 2x and 3.00 readers. Write
 * serializes each argument in turn into one stream, so the argument order must match the order in
 * which Deserialize reads the values. A blob containing a type outside the reader's white list
 * must fail with EngineeringDataReadException wrapping a SerializationException.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Fdt;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Version2x;
using MelmeNix.Runtime.Persistence.Version2x.Internal;
using Xunit;
using V300 = MelmeNix.Runtime.Persistence.Version300;

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// Older engineering data, written under the type names of the versions that wrote it, read
    /// back through the readers' type white lists.
    /// </summary>
    public class EngineeringDataTests
    {
        [Fact]
        public void ReadsAVersion2xChannelNodeWithItsProtocols ()
        {
            var protocol = new BusProtocolInfo (new BusCategory (Guid.NewGuid (), "Stand-in bus"));
            // The node type is written as System.Enum from mscorlib, and the runtime's own types,
            // such as BusProtocolInfo, under the older runtime assembly name.
            byte [ ] blob = Write (new OldNames ("System.Enum", "mscorlib", "RuntimeFrame.Persistence.ProjectDataV2x"),
                TopologyNodeType.CommChannelNode, 2, "Channel 1", new [ ] { protocol }, "node-1", Strings ("child-1"), Strings ());

            var data = new TopologyNodeEngineeringData ();
            data.Deserialize (blob);

            Assert.Equal (TopologyNodeType.CommChannelNode, data.NodeType);
            Assert.Equal ("Channel 1", data.ChannelCaption);
            Assert.Equal (protocol, Assert.Single (data.SupportedProtocols));
            Assert.Equal ("child-1", Assert.Single (data.ChildNodes));
        }

        [Fact]
        public void RefusesTypesOutsideTheWhiteList ()
        {
            // A null runtime assembly name keeps the real names of the runtime's types, so only
            // the node type is renamed. Foreign is not on the white list, so reading it fails.
            byte [ ] blob = Write (new OldNames ("System.Enum", "mscorlib", null),
                TopologyNodeType.DTMNode, 1, new Foreign ());

            var exception = Assert.Throws<EngineeringDataReadException> (() => new TopologyNodeEngineeringData ().Deserialize (blob));
            Assert.IsType<SerializationException> (exception.InnerException);
        }

        [Fact]
        public void ReadsAVersion300DtmNode ()
        {
            // Names the node type by its full name under the older interfaces assembly, the form
            // the 3.00 reader expects.
            byte [ ] blob = Write (new OldNames ("MelmeNix.Runtime.TopologyNodeType", "RuntimeFrame.Interfaces", null),
                TopologyNodeType.DTMNode, 1, Strings ("Channel1"), "node-2", Strings (), Strings ("node-1"));

            var data = new V300.TopologyNodeEngineeringData ();
            data.Deserialize (blob);

            Assert.Equal (TopologyNodeType.DTMNode, data.Type);
            Assert.Equal ("Channel1", Assert.Single (data.ChannelIDs));
            Assert.Equal ("node-1", Assert.Single (data.ParentNodes));
        }

        private static StringCollection Strings (params string [ ] values)
        {
            var strings = new StringCollection ();
            strings.AddRange (values);
            return strings;
        }

        private static byte [ ] Write (SerializationBinder binder, params object [ ] objects)
        {
            // The binder only renames types on write; on read the readers use their own white-list
            // binding.
            var formatter = new BinaryFormatter { Binder = binder };
            using (var stream = new MemoryStream ())
            {
                foreach (object item in objects)
                {
                    formatter.Serialize (stream, item);
                }

                return stream.ToArray ();
            }
        }

        /// <summary>
        /// Marked serializable so that writing succeeds and only reading it is refused.
        /// </summary>
        [Serializable]
        private sealed class Foreign
        {
        }

        /// <summary>
        /// Writes the node type and the runtime's own types under the names older versions used.
        /// </summary>
        private sealed class OldNames : SerializationBinder
        {
            private readonly string m_nodeTypeName;
            private readonly string m_nodeTypeAssembly;
            private readonly string m_runtimeAssembly;

            public OldNames (string nodeTypeName, string nodeTypeAssembly, string runtimeAssembly)
            {
                this.m_nodeTypeName = nodeTypeName;
                this.m_nodeTypeAssembly = nodeTypeAssembly;
                this.m_runtimeAssembly = runtimeAssembly;
            }

            /// <summary>
            /// Null outputs leave the formatter's own names. Only TopologyNodeType, and other types
            /// from its assembly when a runtime assembly name is given, are renamed; the latter
            /// keep their full type name.
            /// </summary>
            public override void BindToName (Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = null;
                if (serializedType == typeof (TopologyNodeType))
                {
                    assemblyName = this.m_nodeTypeAssembly;
                    typeName = this.m_nodeTypeName;
                }
                else if (this.m_runtimeAssembly != null && serializedType.Assembly == typeof (TopologyNodeType).Assembly)
                {
                    assemblyName = this.m_runtimeAssembly;
                    typeName = serializedType.FullName;
                }
            }

            public override Type BindToType (string assemblyName, string typeName)
            {
                // Returning null lets the formatter resolve the type itself.
                return null;
            }
        }
    }
}
