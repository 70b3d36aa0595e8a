/*
 * Exception subclass, derived directly from Exception, with the usual three forwarding
 * constructors plus a protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeNix.Application.Services.Exceptions
{
    public class PrintException : Exception
    {
        public PrintException()
            : base()
        {
        }

        public PrintException( string message )
            : base(message)
        {
        }

        public PrintException( string message , System.Exception innerException )
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets runtime serialization rebuild the exception from stored data; the base constructor
        /// restores the message and inner exception.
        /// </summary>
        protected PrintException( SerializationInfo info , StreamingContext context )
            : base(info, context)
        {
        }
    }
}
