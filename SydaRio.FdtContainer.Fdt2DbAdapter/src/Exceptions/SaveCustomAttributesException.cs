/*
 * Exception type for a failure while saving custom attributes; every constructor only forwards to
 * DbAdapter2Exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class SaveCustomAttributesException : DbAdapter2Exception
    {
            public SaveCustomAttributesException()
        {
        }

            public SaveCustomAttributesException(string message) : base(message)
        {
        }

            public SaveCustomAttributesException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, so the Serializable exception can be rebuilt from stored
        /// data.
        /// </summary>
        protected SaveCustomAttributesException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
