/*
 * Exception type for a failed record lock; all four constructors delegate directly to
 * DbAdapter2Exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class LockRecordException : DbAdapter2Exception
    {
            public LockRecordException()
        {
        }

            public LockRecordException(string message) : base(message)
        {
        }

            public LockRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds a serialized instance from info and context through the base constructor of the
        /// same shape.
        /// </summary>
        protected LockRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
