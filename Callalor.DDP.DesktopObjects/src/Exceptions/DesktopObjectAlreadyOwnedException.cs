using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when Desktop Object is already owned.
	/// </summary>
	public class DesktopObjectAlreadyOwnedException : DDPApplicationException
    {
		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public DesktopObjectAlreadyOwnedException(Exception innerException) : base("DesktopObjectAlreadyOwnedException", innerException)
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
            messageText = "Object is already owned by another desktop object.";
        }
    }
}
