/*
 * Declares three internal exception types that the import and export code throws to report an
 * unreadable topology file, a device node without a dataset, and a failed write of exported data,
 * each with the standard four constructors.
 */
using System;

namespace MelmeNix.Application.Actions.Misc
{
    /// <summary>
    /// The serializer's loaders attach the XmlException or SerializationException as the inner
    /// exception when parsing fails, and throw it without one for an unrecognized root element.
    /// </summary>
    class ImportFileWrongFormatException : Exception
    {
        public ImportFileWrongFormatException()
        {
        }

        public ImportFileWrongFormatException(string message) : base(message)
        {
        }

        public ImportFileWrongFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ImportFileWrongFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Thrown without a message when any selected DTM node lacks its dataset child element.
    /// </summary>
    class ImportFileNoDatasetException : Exception
    {
        public ImportFileNoDatasetException()
        {
        }

        public ImportFileNoDatasetException(string message) : base(message)
        {
        }

        public ImportFileNoDatasetException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ImportFileNoDatasetException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Wraps whatever file creation or serialization raised, with the target path in the message.
    /// </summary>
    class ExportToFileFailedException : Exception
    {
        public ExportToFileFailedException()
        {
        }

        public ExportToFileFailedException(string message) : base(message)
        {
        }

        public ExportToFileFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ExportToFileFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
