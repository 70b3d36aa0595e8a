/*
 * Exception type for a failed removal of a DTM instance data record; a plain DbAdapter2Exception
 * subclass whose constructors add no logic.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class RemoveDTMInstanceDataRecordException : DbAdapter2Exception
    {
            public RemoveDTMInstanceDataRecordException()
        {
        }

            public RemoveDTMInstanceDataRecordException(string message) : base(message)
        {
        }

            public RemoveDTMInstanceDataRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when a serialized instance is read back; the base handles the stored data.
        /// </summary>
        protected RemoveDTMInstanceDataRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
