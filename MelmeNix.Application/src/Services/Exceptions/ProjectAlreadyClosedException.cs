/*
 * ApplicationException subclass with no state of its own; the message and inner exception, when
 * given, pass straight to the base constructor.
 */
using System;

namespace MelmeNix.Application.Services.Exceptions
{
    public class ProjectAlreadyClosedException : ApplicationException
    {
        public ProjectAlreadyClosedException()
            : base()
        {
        }

        public ProjectAlreadyClosedException(string message)
            : base(message)
        {
        }

        public ProjectAlreadyClosedException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
