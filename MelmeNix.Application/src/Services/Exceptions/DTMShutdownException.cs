/*
 * ApplicationException subclass with empty, message, and message-plus-inner-exception constructors
 * that only forward their arguments to the base class.
 */
using System;

namespace MelmeNix.Application.Services.Exceptions
{
    public class DTMShutdownException : ApplicationException
    {
        public DTMShutdownException()
            : base()
        {
        }

        public DTMShutdownException(string message)
            : base(message)
        {
        }

        public DTMShutdownException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
