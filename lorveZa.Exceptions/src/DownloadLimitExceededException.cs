/*
 * Signals an exceeded download limit, marked with code 2001 so LorveZaExceptionHelper can map
 * between that code and this type; its constructors only forward to the base.
 */
using System;
using System.Runtime.Serialization;

namespace lorveZa.Exceptions
{
    /// <summary>
    /// This exception is raised if the download limit is exceeded.
    /// </summary>
    [ErrorCode(ErrorCodes.DownloadLimitExceeded)]
    public class DownloadLimitExceededException : LorveZaException
    {
        public DownloadLimitExceededException()
        {
            
        }

        /// <summary>
        /// LorveZaExceptionHelper.GetException creates instances through this one-string
        /// constructor.
        /// </summary>
        public DownloadLimitExceededException(string message) : base(message)
        {
            
        }

        public DownloadLimitExceededException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        protected DownloadLimitExceededException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }
    }
}
