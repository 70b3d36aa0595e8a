/*
 * Exception type for an operation on a project file that is not open; its constructors relay
 * message and inner exception to DbAdapter2Exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class ProjectFileNotOpenedException : DbAdapter2Exception
    {
            public ProjectFileNotOpenedException()
        {
        }

            public ProjectFileNotOpenedException(string message) : base(message)
        {
        }

            public ProjectFileNotOpenedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor forwarding info and context.
        /// </summary>
        protected ProjectFileNotOpenedException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
