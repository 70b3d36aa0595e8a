using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuLoader
{
    /// <summary>
    /// This exception is thrown, when an XML Error is occured while applying an override.
    /// </summary>
    public class UpdateResourceItemException : DDPApplicationException
    {
        /// <summary>
        ///  Describes the Internal Error.
        /// </summary>
        private readonly string _description = string.Empty;

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while applying an override.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        public UpdateResourceItemException(string description)
            : base("UpdateResourceItemException")
        {
            // Must be set before FormatException, which reads it.
            _description = description;
            FormatException();
        }

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while applying an override.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        /// <param name="innerException">
        /// The InnerException, which ocures this exception.
        /// </param>
        public UpdateResourceItemException(string description, Exception innerException)
            : base("UpdateResourceItemException", innerException)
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
            messageText = "An Error occured while applying an override.\n" + _description;
        }
    }
}
