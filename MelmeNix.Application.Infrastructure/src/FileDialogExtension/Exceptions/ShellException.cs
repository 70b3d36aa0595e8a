/*
 * Exception for shell operation failures, carrying a numeric error code through ExternalException.
 * The internal HResult overloads cast the result to int and chain to the public constructors. As a
 * result, new ShellException(result) ends up with the default shell message and that code.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Exceptions
{
    using System;        
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Resources;

    [Serializable]
    public class ShellException : ExternalException
    {
        public ShellException()
        {
        }

        internal ShellException(HResult result) : this((int)result) { }

        public ShellException(string message)
            : base(message)
        {
        }

        public ShellException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ShellException(string message, int errorCode)
            : base(message, errorCode)
        {
        }

        internal ShellException(string message, HResult errorCode)
            : this(message, (int)errorCode) { }

        /// <summary>
        /// Both the code-only overload and the internal HResult overload get their message from
        /// this resource text.
        /// </summary>
        public ShellException(int errorCode) :
            base(FileDialogExtensionMessages.ShellExceptionDefaultText, errorCode)
        { }

        protected ShellException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
