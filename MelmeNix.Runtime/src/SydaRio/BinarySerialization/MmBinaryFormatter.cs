using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SydaRio.BinarySerialization.TypeBinders;

namespace SydaRio.BinarySerialization
{
    /// <summary>
    /// Binary formatter that restores only the types, assemblies and type mappings that were
    /// white-listed on its <see cref="TypeWhiteList"/>.
    /// </summary>
    public sealed class MmBinaryFormatter : IFormatter
    {
        private readonly BinaryFormatter m_formatter;
        private readonly TypeWhiteList m_typeWhiteList;

        public MmBinaryFormatter ()
        {
            this.m_typeWhiteList = new TypeWhiteList ();
            this.m_formatter = new BinaryFormatter ();
            this.m_formatter.Binder = this.m_typeWhiteList;
        }

        /// <summary>
        /// The white list every read of this formatter is checked against.
        /// </summary>
        public ITypeWhiteList TypeWhiteList
        {
            get { return this.m_typeWhiteList; }
        }

        public StreamingContext Context
        {
            get { return this.m_formatter.Context; }
            set { this.m_formatter.Context = value; }
        }

        public ISurrogateSelector SurrogateSelector
        {
            get { return this.m_formatter.SurrogateSelector; }
            set { this.m_formatter.SurrogateSelector = value; }
        }

        /// <summary>
        /// The binder is the white list and can not be replaced.
        /// </summary>
        SerializationBinder IFormatter.Binder
        {
            get { return this.m_typeWhiteList; }
            set { throw new NotSupportedException ("The binder of this formatter is its type white list."); }
        }

        public void SetSurrogateSelector (ISurrogateSelector surrogateSelector)
        {
            this.m_formatter.SurrogateSelector = surrogateSelector;
        }

        public object Deserialize (Stream serializationStream)
        {
            return this.m_formatter.Deserialize (serializationStream);
        }

        public void Serialize (Stream serializationStream, object graph)
        {
            this.m_formatter.Serialize (serializationStream, graph);
        }

        /// <summary>
        /// Steps over the next object in the stream without creating it: every type of the object
        /// is read into a placeholder that drops its data.
        /// </summary>
        public void MoveToNextObject (Stream serializationStream)
        {
            var skipper = new BinaryFormatter ();
            skipper.Binder = new SkippingBinder ();
            skipper.Context = this.m_formatter.Context;
            skipper.Deserialize (serializationStream);
        }

        private sealed class SkippingBinder : SerializationBinder
        {
            public override Type BindToType (string assemblyName, string typeName)
            {
                return typeof (SkippedObject);
            }
        }

        [Serializable]
        private sealed class SkippedObject : ISerializable
        {
            private SkippedObject (SerializationInfo info, StreamingContext context)
            {
            }

            void ISerializable.GetObjectData (SerializationInfo info, StreamingContext context)
            {
            }
        }
    }
}
