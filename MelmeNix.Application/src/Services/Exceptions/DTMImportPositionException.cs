/*
 * Exception type derived from ApplicationException whose three constructors pass nothing, a
 * message, or a message with an inner exception straight to the base.
 */
using System;

namespace MelmeNix.Application.Services.Exceptions
{
    public class DtmImportPositionException : ApplicationException
    {
        public DtmImportPositionException()
            : base()
        {
        }

        public DtmImportPositionException(string message)
            : base(message)
        {
        }

        public DtmImportPositionException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
