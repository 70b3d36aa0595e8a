/*
 * Exception for property system failures, derived from ExternalException so that callers can read
 * an error code. Each public constructor passes its message, inner exception or error code
 * straight to the base, and the protected one supports serialization.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Exceptions
{
    using System;        
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    [Serializable]
    public class PropertySystemException : ExternalException
    {
        public PropertySystemException()
        {
        }

        public PropertySystemException(string message) : base(message)
        {
        }

        public PropertySystemException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public PropertySystemException(string message, int errorCode) : base(message, errorCode)
        {
        }

        protected PropertySystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
