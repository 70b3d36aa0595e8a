using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
    /// <summary>
    /// Raised when a desktop object is already created.
    /// </summary>
    public class DesktopObjectAlreadyCreatedException : DDPApplicationException
    {
        private readonly string _additionalMessage = string.Empty;

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public DesktopObjectAlreadyCreatedException(Exception innerException) : base("DesktopObjectAlreadyCreatedException", innerException)
        {
            FormatException();
        }

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="additionalMessage">Additional message.</param>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public DesktopObjectAlreadyCreatedException(string additionalMessage, Exception innerException) : base("DesktopObjectAlreadyCreatedException", innerException)
        {
            // Kept for the message; null or empty adds no second line.
            _additionalMessage = additionalMessage;
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            messageText = "Desktop object has already been created";
            // Adds the extra line only when text was supplied, so the one-argument constructor
            // yields just the base message.
            if (!string.IsNullOrEmpty(_additionalMessage))
            {
                messageText = messageText + "\n" + _additionalMessage;
            }
        }
    }
}
