/*
 * Exception type for a failed project record deletion; a thin DbAdapter2Exception subclass whose
 * constructors add nothing.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class DeleteProjectRecordException : DbAdapter2Exception
    {
            public DeleteProjectRecordException()
        {
        }

            public DeleteProjectRecordException(string message) : base(message)
        {
        }

            public DeleteProjectRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores a serialized instance; the formatter calls it with the data written when the
        /// exception was serialized.
        /// </summary>
        protected DeleteProjectRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
