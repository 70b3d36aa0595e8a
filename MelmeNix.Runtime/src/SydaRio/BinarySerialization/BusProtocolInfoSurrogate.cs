/*
 * A serialization surrogate for BusProtocolInfo. Writing passes straight to the object's own
 * ISerializable.GetObjectData, and reading builds a new instance through its non-public
 * serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Persistence.Version2x.Internal;

namespace SydaRio.BinarySerialization
{
    /// <summary>
    /// Restores a stored <see cref="BusProtocolInfo"/> through its serialization constructor, and
    /// writes it through its <see cref="ISerializable"/> implementation.
    /// </summary>
    public sealed class BusProtocolInfoSurrogate : ISerializationSurrogate
    {
        /// <summary>
        /// Throws InvalidCastException if obj does not implement ISerializable.
        /// </summary>
        public void GetObjectData (object obj, SerializationInfo info, StreamingContext context)
        {
            ((ISerializable)obj).GetObjectData (info, context);
        }

        /// <summary>
        /// The obj handed in is ignored and a new instance is returned. Activator throws
        /// MissingMethodException if no non-public (SerializationInfo, StreamingContext)
        /// constructor exists.
        /// </summary>
        public object SetObjectData (object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var restored = (BusProtocolInfo)Activator.CreateInstance (
                typeof (BusProtocolInfo),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new object [ ] { info, context },
                null);
            return restored;
        }
    }
}
