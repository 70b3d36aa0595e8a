/*
 * Serializable exception type deriving from DbAdapter2Exception and offering the usual
 * constructors. Catch blocks for DbAdapter2Exception, like ProjectItem.Open's, catch it as well.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class RemoveLockedRecordException : DbAdapter2Exception
    {
            public RemoveLockedRecordException()
        {
        }

            public RemoveLockedRecordException(string message) : base(message)
        {
        }

            public RemoveLockedRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores an instance from serialized data through the base constructor.
        /// </summary>
        protected RemoveLockedRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
