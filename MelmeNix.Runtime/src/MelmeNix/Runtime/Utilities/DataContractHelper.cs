using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// Writes and reads data contracts as XML text.
    /// </summary>
    public static class DataContractHelper
    {
        /// <summary>
        /// The contract is taken from the object's runtime type.
        /// </summary>
        public static string Serialize (object data)
        {
            var buffer = new StringBuilder ();
            using (var writer = XmlWriter.Create (new StringWriter (buffer, CultureInfo.InvariantCulture), new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new DataContractSerializer (data.GetType ()).WriteObject (writer, data);
            }

            return buffer.ToString ();
        }

        public static T Deserialize<T> (string xml)
        {
            using (var reader = XmlReader.Create (new StringReader (xml)))
            {
                return (T) new DataContractSerializer (typeof (T)).ReadObject (reader);
            }
        }
    }
}
