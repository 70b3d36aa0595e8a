/*
 * Carries a DtmNode through ISerializable as a DataContract XML string. Setting DtmNode serializes
 * the node into _dtmNodeData, and GetObjectData stores that string under a fixed key. The private
 * constructor reads the string back, and each get of DtmNode deserializes a new object from it.
 * The known-types list lets the derived node and type-info classes round-trip when the declared
 * type is DtmNode.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Fdt.Dtm;
using Fdt.Frame.ImportExport;

namespace MelmeNix.Application.Services
{
    [Serializable]
    internal class ClipboardDtmNode : ISerializable
    {
        /// <summary>
        /// The key must match between GetObjectData and the deserialization constructor.
        /// </summary>
        [NonSerialized] private const string Identifier = "6119990A-5B17-47F7-BB57-42414C2D55AD";

        [NonSerialized]
        private static readonly Type[] DtmNodeKnownTypes;
        [NonSerialized]
        private string _dtmNodeData;
        static ClipboardDtmNode()
        {
            DtmNodeKnownTypes = new[]
                                    {
                                        typeof (Fdt1DtmNode), typeof (Fdt2DtmNode), typeof (BlockTypeInfo),
                                        typeof (DeviceTypeInfo),
                                        typeof (ModuleTypeInfo)
                                    };
        }

        public ClipboardDtmNode()
        {
        }

        /// <summary>
        /// Called by the formatter; only the XML string is restored, and parsing waits until
        /// DtmNode is read.
        /// </summary>
        private ClipboardDtmNode(SerializationInfo info, StreamingContext context)
        {
            _dtmNodeData = (string) info.GetValue(Identifier, typeof(string));
        }

        public DtmNode DtmNode
        {
            get
            {
                // Requires the string to be set first, by the setter or deserialization; with
                // _dtmNodeData null, StringReader throws ArgumentNullException.
                var sr = new StringReader(_dtmNodeData);
                using (XmlReader xmlReader = XmlReader.Create(sr))
                {
                    var serializer = new DataContractSerializer(typeof(DtmNode), DtmNodeKnownTypes);
                    return (DtmNode) serializer.ReadObject(xmlReader);
                }
            }
            set
            {
                var serializer = new DataContractSerializer(typeof(DtmNode), DtmNodeKnownTypes);
                var sb = new StringBuilder();
                using (XmlWriter xmlWriter = XmlWriter.Create(sb))
                {
                    serializer.WriteObject(xmlWriter, value);
                    // Flushes buffered output into the StringBuilder before it is read.
                    xmlWriter.Flush();
                    _dtmNodeData = sb.ToString();
                }
            }
        }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(Identifier, _dtmNodeData);
        }

        #endregion
    }
}
