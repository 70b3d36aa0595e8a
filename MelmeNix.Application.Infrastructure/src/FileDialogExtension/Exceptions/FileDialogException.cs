/*
 * Exception for file dialog failures, derived from ExternalException so that it carries a numeric
 * error code. The internal overloads take an HResult, cast it to int and chain to the public
 * constructors. The code-only constructor supplies the default message text from the resource
 * messages, and the protected constructor supports serialization.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Exceptions
{
    using System;        
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Resources;

    [Serializable]
    public class FileDialogException : ExternalException
    {
        public FileDialogException()
        {
        }

        public FileDialogException(string message)
            : base(message)
        {
        }

        public FileDialogException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public FileDialogException(string message, int errorCode)
            : base(message, errorCode)
        {
        }

        public FileDialogException(int errorCode)
            : base(FileDialogExtensionMessages.FileDialogExceptionDefaultText, errorCode)
        {
        }

        /// <summary>
        /// Chains to the int overload, so the message is the default resource text and ErrorCode is
        /// the cast HResult.
        /// </summary>
        internal FileDialogException(HResult result)
            : this((int)result)
        {
        }

        internal FileDialogException(string message, HResult errorCode)
            : this(message, (int)errorCode)
        {
        }

        protected FileDialogException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
