using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when data binding for a RMO fails.
	/// </summary>
	public class PropertyBindingException : DDPApplicationException
    {
		/// <summary>
		/// Contructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public PropertyBindingException(Exception innerException) : base("PropertyBindingException", innerException)
        {
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            messageText = "The Property specified cannot be set. This may be because of an invalid property or argument.\nCheck that the " +
                          "Property specified exists on the Desktop Object and that the argument is valid.\n\n";
        }
    }
}
