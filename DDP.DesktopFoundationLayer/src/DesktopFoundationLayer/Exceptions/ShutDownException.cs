namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An error occured during the shut down of the desktop.
	/// </summary>
	public class ShutDownException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="ShutDownException"/> object with no inner exception.
		/// </summary>
		public ShutDownException() : base("ShutDownException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="ShutDownException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public ShutDownException(Exception innerException) : base("ShutDownException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An error occured during the shut down of the desktop.\n";
		}
	}
}
