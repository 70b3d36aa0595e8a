using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when Desktop Object needs to be owned by another desktop object.
	/// </summary>
	public class DesktopObjectNotOwnedException : DDPApplicationException
    {
		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public DesktopObjectNotOwnedException(Exception innerException) : base("DesktopObjectNotOwnedException", innerException)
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
            messageText = "Object has to be owned by another desktop object.";
        }
    }
}
