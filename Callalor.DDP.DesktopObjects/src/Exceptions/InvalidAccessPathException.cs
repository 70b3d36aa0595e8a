using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when an invalid access path is provided.
	/// </summary>
	public class InvalidAccessPathException : DDPApplicationException
    {
        private readonly string _childAccessPath;

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="childAccessPath">Access path provided.</param>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		public InvalidAccessPathException(string childAccessPath, Exception innerException) : base("InvalidAccessPathException", innerException)
        {
            this._childAccessPath = childAccessPath;
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            // Assigning here replaces whatever the base formatting produced.
            messageText = "Invalid Accesspath : " + _childAccessPath + "\n\n";
        }
    }
}
