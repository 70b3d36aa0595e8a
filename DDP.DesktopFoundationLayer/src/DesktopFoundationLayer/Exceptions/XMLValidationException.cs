namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An XML file could not be validated.
	/// </summary>
	public class XMLValidationException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="XMLValidationException"/> object with no inner exception.
		/// </summary>
		public XMLValidationException() : base("XMLValidationException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="XMLValidationException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public XMLValidationException(Exception innerException) : base("XMLValidationException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An XML file could not be validated.\n";
		}
	}
}
