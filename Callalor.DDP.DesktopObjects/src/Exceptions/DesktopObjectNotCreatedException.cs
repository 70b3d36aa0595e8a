using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when a desktop object has not been created.
	/// </summary>
	public class DesktopObjectNotCreatedException : DDPApplicationException
    {
		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public DesktopObjectNotCreatedException(Exception innerException) : base("DesktopObjectNotCreatedException", innerException)
        {
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            // Fixed text; the inner exception carries any detail.
            messageText = "Desktop object has to be created to complete this operation.";
        }
    }
}
