/*
 * Thrown by the Descriptor setter of DTMInstanceDataRecord when its owning record's IsLocked is
 * false, leaving the descriptor unchanged; all constructors forward to DbAdapter2Exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class DataRecordNotLockedException : DbAdapter2Exception
    {
            public DataRecordNotLockedException()
        {
        }

            public DataRecordNotLockedException(string message) : base(message)
        {
        }

            public DataRecordNotLockedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, which with [Serializable] lets a formatter rebuild the
        /// exception from stored data.
        /// </summary>
        protected DataRecordNotLockedException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
