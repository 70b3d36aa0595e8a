/*
 * Exception type deriving from DbAdapter2Exception; its empty, message, and message-plus-inner
 * constructors add nothing beyond what the base stores.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class AddDTMRecordException : DbAdapter2Exception
    {
            public AddDTMRecordException()
        {
        }

            public AddDTMRecordException(string message) : base(message)
        {
        }

            public AddDTMRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, which with [Serializable] lets a formatter rebuild the
        /// exception from stored data.
        /// </summary>
        protected AddDTMRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
