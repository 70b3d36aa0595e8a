/*
 * Exception type deriving from DbAdapter2Exception, with the usual empty, message, and
 * message-plus-inner constructors, each passing its arguments straight to the base.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class AddDTMInstanceDataRecordException : DbAdapter2Exception
    {
            public AddDTMInstanceDataRecordException()
        {
        }

            public AddDTMInstanceDataRecordException(string message) : base(message)
        {
        }

            public AddDTMInstanceDataRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, which with [Serializable] lets a formatter rebuild the
        /// exception from stored data.
        /// </summary>
        protected AddDTMInstanceDataRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
