using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuLoader
{
    /// <summary>
    /// This exception is thrown, when an XML Error is occured while initializing the DDPMenuLoader.
    /// </summary>
    public class InitException : DDPApplicationException
    {
        /// <summary>
        ///  Describes the Internal Error.
        /// </summary>
        private readonly string _description = string.Empty;

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while initializing the DDPMenuLoader.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        public InitException(string description)
            : base("InitException")
        {
            // Must be set before FormatException, which reads it.
            _description = description;
            FormatException();
        }

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while initializing the DDPMenuLoader.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        /// <param name="innerException">
        /// The InnerException, which ocures this exception.
        /// </param>
        public InitException(string description, Exception innerException)
            : base("InitException", innerException)
        {
            _description = description;
            FormatException();
        }

        /// <summary>
        /// Formats all exception messages.
        /// </summary>
        protected override void FormatException()
        {
            // The base formats first; messageText then gets this fixed heading followed by the
            // description.
            base.FormatException();
            messageText = "An Error occured while initializing the DDPMenuLoader.\n" + _description;
        }
    }
}
