/*
 * Exception type for a failure while loading custom attributes; it only subclasses
 * DbAdapter2Exception and forwards message and inner exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class LoadCustomAttributesException : DbAdapter2Exception
    {
            public LoadCustomAttributesException()
        {
        }

            public LoadCustomAttributesException(string message) : base(message)
        {
        }

            public LoadCustomAttributesException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called by the formatter when a serialized instance is read back, so the Serializable
        /// type can be restored.
        /// </summary>
        protected LoadCustomAttributesException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
