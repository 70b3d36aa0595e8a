using System;
using System.Runtime.Serialization;

namespace MelmeNix.Application.Exceptions
{
    /// <summary>
    /// Implements the exception that is thrown when a user cancels an operation.
    /// </summary>
    [Serializable]
    public class CancelException : ApplicationException
    {
        /// <summary>
        /// Thrown when the user cancels an operation; callers catch it to stop quietly without an
        /// error report.
        /// </summary>
        public CancelException()
        {
        }

        public CancelException(string message) 
            : base(message)
        {
        }

        public CancelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed so the exception survives binary serialization across boundaries.
        /// </summary>
        protected CancelException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
