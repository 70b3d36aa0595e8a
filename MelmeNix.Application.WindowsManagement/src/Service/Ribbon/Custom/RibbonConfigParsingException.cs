/*
 * Declares a plain Exception subclass whose four constructors only forward to the matching base
 * constructors, keeping no state of its own.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom
{
    [Serializable]
    public class RibbonConfigParsingException : Exception
    {
        public RibbonConfigParsingException()
        {
        }

        public RibbonConfigParsingException(string message) : base(message)
        {
        }

        public RibbonConfigParsingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This serialization constructor lets the base class restore message and inner exception
        /// when the exception is deserialized.
        /// </summary>
        public RibbonConfigParsingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
