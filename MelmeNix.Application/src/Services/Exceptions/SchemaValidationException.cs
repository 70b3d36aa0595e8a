/*
 * Exception type deriving from ApplicationException; each of its three constructors simply hands
 * its arguments, if any, to the matching base constructor.
 */
using System;

namespace MelmeNix.Application.Services.Exceptions
{
    public class SchemaValidationException : ApplicationException
    {
        public SchemaValidationException()
            : base()
        {
        }

        public SchemaValidationException(string message)
            : base(message)
        {
        }

        public SchemaValidationException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
