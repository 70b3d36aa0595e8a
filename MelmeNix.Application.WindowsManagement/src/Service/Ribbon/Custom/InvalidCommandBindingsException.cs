/*
 * Defines an exception type with the four usual Exception constructors; it adds no fields, so it
 * carries only a message and an optional inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom
{
    [Serializable]
    public class InvalidCommandBindingsException : Exception
    {
        public InvalidCommandBindingsException()
        {
        }

        public InvalidCommandBindingsException(string message) : base(message)
        {
        }

        public InvalidCommandBindingsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, where the base Exception restores the
        /// message and inner exception.
        /// </summary>
        public InvalidCommandBindingsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
