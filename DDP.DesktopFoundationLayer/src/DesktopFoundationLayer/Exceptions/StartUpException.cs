namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An error occured during the start up of the desktop.
	/// </summary>
	public class StartUpException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="StartUpException"/> object with no inner exception.
		/// </summary>
		public StartUpException() : base("StartUpException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="StartUpException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public StartUpException(Exception innerException) : base("StartUpException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An error occured during the start up of the desktop.\n";
		}
	}
}
