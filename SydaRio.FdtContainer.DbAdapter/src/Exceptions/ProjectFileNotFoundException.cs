/*
 * Exception type deriving from DbAdapter2Exception, with empty, message, and message-plus-inner
 * constructors that pass their arguments unchanged to the base.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class ProjectFileNotFoundException : DbAdapter2Exception
    {
            public ProjectFileNotFoundException()
        {
        }

            public ProjectFileNotFoundException(string message) : base(message)
        {
        }

            public ProjectFileNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, which with [Serializable] lets a formatter rebuild the
        /// exception from stored data.
        /// </summary>
        protected ProjectFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
