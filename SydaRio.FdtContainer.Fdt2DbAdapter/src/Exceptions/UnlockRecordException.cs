/*
 * Exception type derived from DbAdapter2Exception whose constructors only forward a message, an
 * inner exception or serialization data to the base.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable]
    public class UnlockRecordException : DbAdapter2Exception
    {
        public UnlockRecordException()
        {
        }

        public UnlockRecordException(string message) : base(message)
        {
        }

        public UnlockRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// With the Serializable attribute, this constructor lets the exception be rebuilt when it
        /// is deserialized.
        /// </summary>
        protected UnlockRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
