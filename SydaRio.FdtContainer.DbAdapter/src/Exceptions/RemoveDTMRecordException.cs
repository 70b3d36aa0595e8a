/*
 * Declares a serializable DbAdapter2Exception subclass with the conventional constructors. It is
 * caught wherever DbAdapter2Exception is, ProjectItem.Open included.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class RemoveDTMRecordException : DbAdapter2Exception
    {
            public RemoveDTMRecordException()
        {
        }

            public RemoveDTMRecordException(string message) : base(message)
        {
        }

            public RemoveDTMRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor that passes the stored state to the base class.
        /// </summary>
        protected RemoveDTMRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
