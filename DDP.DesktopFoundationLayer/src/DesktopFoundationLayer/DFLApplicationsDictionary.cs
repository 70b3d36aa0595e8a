#region Using directives

using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;

using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
  /// <summary>
  /// XML form of the application list: DDPApplications holds DDPApplication entries, each with
  /// TypeName and StartUpArguments.
  /// </summary>
  [XmlRoot("dictionary")]
  public class DFLApplicationsDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable {
    //
    // Summary:
    //     This method is reserved and should not be used. When implementing the IXmlSerializable
    //     interface, you should return null (Nothing in Visual Basic) from this method,
    //     and instead, if specifying a custom schema is required, apply the System.Xml.Serialization.XmlSchemaProviderAttribute
    //     to the class.
    //
    // Returns:
    //     An System.Xml.Schema.XmlSchema that describes the XML representation of the object
    //     that is produced by the System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)
    //     method and consumed by the System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)
    //     method.
    public XmlSchema GetSchema()
    {
      return null;
    }

    //
    // Summary:
    //     Generates an object from its XML representation.
    //
    // Parameters:
    //   reader:
    //     The System.Xml.XmlReader stream from which the object is deserialized.
    public void ReadXml(XmlReader reader)
    {
      // Reading always uses string serializers, so TKey and TValue must be string for the casts to
      // work, while writing uses TKey and TValue.
      XmlSerializer keySerializer = new XmlSerializer(typeof(string));
      XmlSerializer valueSerializer = new XmlSerializer(typeof(string));

      reader.ReadStartElement("DDPApplications");

      // The loop stops at the closing DDPApplications tag; the reader is left on that end tag, not
      // past it.
      while (reader.NodeType != XmlNodeType.EndElement) {
        reader.ReadStartElement("DDPApplication");

        reader.ReadStartElement("TypeName");
        TKey key = (TKey)keySerializer.Deserialize(reader);
        reader.ReadEndElement();

        reader.ReadStartElement("StartUpArguments");
        TValue value = (TValue)valueSerializer.Deserialize(reader);
        reader.ReadEndElement();

        // A repeated TypeName makes Add throw.
        Add(key, value);

        reader.ReadEndElement();
        // Skips whitespace so the next loop check sees the next element or the end tag.
        reader.MoveToContent();
      }
    }
    //
    // Summary:
    //     Converts an object into its XML representation.
    //
    // Parameters:
    //   writer:
    //     The System.Xml.XmlWriter stream to which the object is serialized.
    public void WriteXml(XmlWriter writer)
    {
      XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
      XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

      writer.WriteStartElement("DDPApplications");
      // Keys are written in dictionary enumeration order, which is the order ReadXml adds them
      // back.
      foreach (TKey key in this.Keys) {
        writer.WriteStartElement("DDPApplication");
        writer.WriteStartElement("TypeName");
        keySerializer.Serialize(writer, key);
        writer.WriteEndElement();

        writer.WriteStartElement("StartUpArguments");
        TValue value = this[key];
        valueSerializer.Serialize(writer, value);
        writer.WriteEndElement();

        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
  }
}
