/*
 * Exception for an invalid property value, such as a progress value outside the bar's range. Both
 * constructors store the description and then call FormatException, which sets messageText to a
 * fixed heading followed by the description on a new line.
 */
using System;

using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ProgressBar
{
    public class InvalidPropertyException : DDPApplicationException
    {
        public InvalidPropertyException(string description)
            : base("InvalidPropertyException")
        {
            _description = description;
            FormatException();
        }

        public InvalidPropertyException(string description, System.Exception innerException)
            : base("InvalidPropertyException", innerException)
        {
            _description = description;
            FormatException();
        }

        /// <summary>
        /// _description must be set before this runs, because the message appends it.
        /// </summary>
        protected override void FormatException()
        {
            base.FormatException();

            messageText = "Invalid Property Setting\n" + _description;
        }

        readonly string _description = string.Empty;
    }
}
