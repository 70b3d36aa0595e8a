using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;


namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// Shared MEF export, so one instance serves every importer. Each call builds its own
    /// serializer and writer, so no state is kept between calls.
    /// </summary>
    [Export(typeof(IDataContractHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DataContractHelper : IDataContractHelper
    {
        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>Serialize xml data</returns>
        /// <remarks>When an XmlWriter created by the Create method is closed, it does not automatically close the underlying stream. Use the CloseOutput property to specify that the stream is closed.
        /// [Microsoft Document](http://msdn.microsoft.com/en-us/library/system.xml.xmlwriter.aspx)</remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public string Serialize(object obj)
        {
            // The buffer is declared outside the try so that the catch can still return whatever
            // XML was written before the exception.
            StringBuilder buffer = new StringBuilder();

            try
            {
                // The contract is taken from the runtime type and not the declared type, so a
                // derived object serializes under its own root name. A null obj throws
                // NullReferenceException here, because this overload has no null check.
                DataContractSerializer serializer = new DataContractSerializer(obj.GetType());

                using (StringWriter writer = new StringWriter(buffer, CultureInfo.InvariantCulture))
                {
                    // The XmlWriter must be disposed before the buffer is read, because disposing
                    // it flushes the pending XML into the StringWriter.
                    using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                    {
                        serializer.WriteObject(xmlWriter, obj);
                    }
                }

                // Read after both using blocks close, so the returned string holds the complete
                // document.
                return buffer.ToString();
            }
            catch (ObjectDisposedException)
            {
                // An ObjectDisposedException during the nested disposal still leaves the written
                // XML in the buffer, so that XML is returned rather than rethrown.
                return buffer.ToString();
            }
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <remarks>
        /// When an XmlWriter created by the Create method is closed, it does not automatically close the underlying stream.
        /// Use the CloseOutput property to specify that the stream is closed.
        /// [Microsoft Document](http://msdn.microsoft.com/en-us/library/aa302293.aspx)
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public void Serialize(object obj, string path)
        {
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(obj.GetType());

                // The second argument false overwrites any existing file instead of appending. The
                // file is written as UTF-8.
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    // Indent is set only for file output. The string overloads write unindented
                    // XML.
                    XmlWriterSettings settings = new XmlWriterSettings() { Indent = true };
                    using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
                    {
                        serializer.WriteObject(xmlWriter, obj);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Serializes this instance and knownTypes to string.
        /// </summary>
        /// <param name="knownTypes"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public string Serialize(object obj, System.Type[] knownTypes)
        {
            // Unlike the single-argument string overload, a null object gives an empty string here
            // instead of throwing.
            if (obj == null)
            {
                return string.Empty;
            }

            System.Text.StringBuilder buffer = new System.Text.StringBuilder();

            try
            {
                // The known types let derived or interface-typed members round-trip. Deserialize
                // must be given the same list to read them back.
                System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(obj.GetType(), knownTypes);

                using (StringWriter writer = new StringWriter(buffer, CultureInfo.InvariantCulture))
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                    {
                        serializer.WriteObject(xmlWriter, obj);
                    }
                }

                return buffer.ToString();
            }
            catch (ObjectDisposedException)
            {
                return buffer.ToString();
            }
        }

        /// <summary>
        /// Deserializes from file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path">The file path.</param>
        /// <returns></returns>
        public T DeserializeFromFile<T>(string path) where T : class
        {
            string xml;
            // StreamReader detects the encoding from the byte order mark, so files written by the
            // path overload of Serialize, which uses UTF-8, read back correctly.
            using (StreamReader reader = new StreamReader(path))
            {
                xml = reader.ReadToEnd();
            }

            return Deserialize<T>(xml);
        }

        /// <summary>
        /// Deserializes from string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml">The XML represented by string.</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public T Deserialize<T>(string xml) where T : class
        {
            System.Type type = typeof(T);
            // ret stays null unless ReadObject completes, so the catch returns null when disposal
            // fails before assignment.
            T ret = default(T);

            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        // The cast throws InvalidCastException if the root element maps to a type
                        // that is not T. Malformed XML surfaces as an XmlException or
                        // SerializationException, because only ObjectDisposedException is caught.
                        ret = (T)new DataContractSerializer(type).ReadObject(xmlReader);
                    }
                }

                return ret;
            }
            catch (ObjectDisposedException)
            {
                return ret;
            }
        }

        /// <summary>
        /// Deserializes from string and type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">Type of input xml's root element</param>
        /// <param name="xml">XML string</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public T Deserialize<T>(System.Type type, string xml) where T : class
        {
            T ret = default(T);

            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        // The root contract comes from type, which may differ from T, for example
                        // a concrete class read through a base type T.
                        ret = (T)new DataContractSerializer(type).ReadObject(xmlReader);
                    }
                }

                return ret;
            }
            catch (ObjectDisposedException)
            {
                return ret;
            }
        }

        /// <summary>
        /// Deserializes from string, type, and known types.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">Type of input xml's root element</param>
        /// <param name="knownTypes">Type of input xml's sub element</param>
        /// <param name="xml">XML string</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public T Deserialize<T>(System.Type type, System.Type[] knownTypes, string xml) where T : class
        {
            T ret = default(T);

            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        ret = (T)new DataContractSerializer(type, knownTypes).ReadObject(xmlReader);
                    }
                }

                return ret;
            }
            catch (ObjectDisposedException)
            {
                return ret;
            }
        }
    }
}
