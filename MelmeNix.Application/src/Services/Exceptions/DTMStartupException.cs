/*
 * ApplicationException subclass adding no members; its three constructors forward an optional
 * message and inner exception unchanged to the base.
 */
using System;

namespace MelmeNix.Application.Services.Exceptions
{
    public class DTMStartupException : ApplicationException
    {
        public DTMStartupException()
            : base()
        {
        }

        public DTMStartupException(string message)
            : base(message)
        {
        }

        public DTMStartupException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
