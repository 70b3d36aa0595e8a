namespace MelmeNix.Application.Services
{
    using System;
    using System.IO;
    using System.Text;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using Runtime;

    /// <summary>
    /// Handles the storage of custom project properties to a custom project attribute.
    /// </summary>
    internal class ProjectProperties
    {
        /// <summary>
        /// Initializes a new instance of the ProjectProperties class.
        /// </summary>
        /// <param name="project">The engine project to be used to store the project properties.</param>
        internal ProjectProperties(IFrameProject project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets or sets the array of property strings.
        /// </summary>
        public string[] Properties
        {
            // A missing attribute collection or attribute gives an empty array, not null.
            get
            {
                ICustomAttributes attributes =
                m_project.CustomAttributes;
                if ((attributes != null) &&
                attributes.Exists(m_attributeName))
                {
                    string attributeString = attributes[m_attributeName];
                    if (attributeString != null)
                    {
                        return InflateData(attributeString);
                    }
                }
                return new string[0];
            }
            set
            {
                string attributeString = CompactData(value);
                ICustomAttributes attributes =
                m_project.CustomAttributes;
                // Unlike the getter, this assumes the attribute collection is not null.
                if (attributes.Exists(m_attributeName))
                {
                    attributes[m_attributeName] = attributeString;
                }
                else
                {
                    attributes.Add(m_attributeName, attributeString, true);
                }
            }
        }

        /// <summary>
        /// Inflates the string data from binary to the array of string form.
        /// </summary>
        /// <param name="data">Custom attribute string data in binary form.</param>
        /// <returns>The inflated string data.</returns>
        private string[] InflateData(string data)
        {
            // Each byte is read back from three digits, so "072101" gives bytes 72 and 101;
            // trailing digits short of three are dropped.
            int intLength = data.Length;
            int byteLength = intLength / 3;
            byte[] byteData = new byte[byteLength];
            for (int i = 0; i < byteLength; i++)
            {
                string substr = data.Substring(i * 3, 3);
                byteData[i] = byte.Parse(substr);
            }

            IFormatter formatter = new BinaryFormatter();
            // The binder limits deserialization to string arrays and strings and throws
            // SerializationException for any other type.
            formatter.Binder = new StringArrayBinder();
            MemoryStream ms = new MemoryStream(byteData);
            try
            {
                return (string[])formatter.Deserialize(ms);
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Compacts an array of string to the binary form.
        /// </summary>
        /// <param name="data">The string data to be compacted.</param>
        /// <returns>The binary string data.</returns>
        private string CompactData(string[] data)
        {
            IFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            try
            {
                formatter.Serialize(ms, data);
                byte[] byteData = ms.ToArray();
                StringBuilder sb = new StringBuilder();
                foreach (byte digit in byteData)
                {
                    // Every byte is zero padded to three digits, for example 7 gives "007", so the
                    // text length is three times the byte count.
                    sb.AppendFormat("{0:000}", digit);
                }
                return sb.ToString();
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Stores the engine project.
        /// </summary>
        private IFrameProject m_project;

        /// <summary>
        /// The name of the custom attributes that will hold the custom properties.
        /// </summary>
        private const string m_attributeName = "CXProfibus_ProjectProperties";

        /// <summary>
        /// Restricts deserialization to string arrays.
        /// </summary>
        private sealed class StringArrayBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string[]).FullName)
                {
                    return typeof(string[]);
                }

                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }

                throw new SerializationException("Unexpected type in project properties.");
            }
        }
    }
}
