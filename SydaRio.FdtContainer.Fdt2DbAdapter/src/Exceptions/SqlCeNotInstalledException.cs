/*
 * Exception type for the SqlCe-not-installed case; it subclasses DbAdapter2Exception and adds no
 * members.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class SqlCeNotInstalledException : DbAdapter2Exception
    {
            public SqlCeNotInstalledException()
        {
        }

            public SqlCeNotInstalledException(string message) : base(message)
        {
        }

            public SqlCeNotInstalledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor passing info and context straight to the base.
        /// </summary>
        protected SqlCeNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context)
            { }
    }
}
