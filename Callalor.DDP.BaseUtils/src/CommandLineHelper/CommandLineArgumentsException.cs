namespace Callalor.DDP.BaseUtils.CommandLineHelper
{
    using System;

    /// <summary>
    /// This exception is thrown just in case of having
    /// problems with parsing the command line parameter.
    /// </summary>
    public class CommandLineArgumentsException : ApplicationException
    {
        /// <summary>Determines the message text.</summary>
        private string _messageText = "CommandLineArgumentsException";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CommandLineArgumentsException()
            : base("CommandLineArgumentsException")
        {
            // Both constructors pass a fixed base message, so the readable text only comes from
            // this call.
            this.FormatException();
        }

        /// <summary>
        /// Constructor witch passes inner exception.
        /// </summary>
        /// <param name="innerException">Exceptions detected by inner components.</param>
        public CommandLineArgumentsException(System.Exception innerException)
            : base("CommandLineArgumentsException", innerException)
        {
            this.FormatException();
        }

        /// <summary>
        /// Overrides the Message property.
        /// </summary>
        public override string Message
        {
            get
            {
                // Returns the text set by FormatException, not the message passed to the base
                // constructor, so inner exception details never appear here.
                return _messageText;
            }
        }

        /// <summary>
        /// Formats the exception to a user readable text.
        /// </summary>
        private void FormatException()
        {
            // The trailing newline lets callers append further detail on its own line.
            _messageText = "An error occured whilst processing command line startup arguments.\n";
        }
    }
}
