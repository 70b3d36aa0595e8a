using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuLoader
{
    /// <summary>
    /// This exception is thrown, when an XML Error is occured while deserializing the Icon or Image.
    /// </summary>
    public class DeserializingImageException : DDPApplicationException
    {
        /// <summary>
        ///  Describes the Internal Error.
        /// </summary>
        private readonly string _description = string.Empty;

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while deserializing the Icon or Image.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        public DeserializingImageException(string description)
            : base("DeserializingImageException")
        {
            // Must be set before FormatException, which reads it.
            _description = description;
            FormatException();
        }

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while deserializing the Icon or Image.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        /// <param name="innerException">
        /// The InnerException, which ocures this exception.
        /// </param>
        public DeserializingImageException(string description, Exception innerException)
            : base("DeserializingImageException", innerException)
        {
            _description = description;
            FormatException();
        }

        /// <summary>
        /// Formats all exception messages.
        /// </summary>
        protected override void FormatException()
        {
            // The base formats first so that messageText set here replaces its text instead of
            // being overwritten.
            base.FormatException();
            messageText = "An Error occured while deserializing the Icon or Image.\n" + _description;
        }
    }
}
