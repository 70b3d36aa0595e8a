/*
 * Exception for a ProgressBar name already in use by another instance. Both constructors store the
 * description and then call FormatException, which sets messageText to a fixed line followed by
 * the description on a new line.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ProgressBar
{
    public class DuplicateNameException : DDPApplicationException
    {
        public DuplicateNameException(string description)
            : base("DuplicateNameException")
        {
            _description = description;
            FormatException();
        }
        
        public DuplicateNameException(string description, System.Exception innerException)
            : base("DuplicateNameException", innerException)
        {
            _description = description;
            FormatException();
        }



        /// <summary>
        /// _description must be assigned before this runs, because the message appends it.
        /// </summary>
        protected override void FormatException()
        {
            base.FormatException();

            messageText = "The name is already used to identify another ProgressBar Control Instance\n" + _description;
        }

        readonly string _description = string.Empty;
    }
}
