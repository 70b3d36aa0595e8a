namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// A desktop object pool could not be created.
	/// </summary>
	public class CreateDesktopObjectPoolException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="CreateDesktopObjectPoolException"/> object with no inner exception.
		/// </summary>
		public CreateDesktopObjectPoolException() : base("CreateDesktopObjectPoolException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="CreateDesktopObjectPoolException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public CreateDesktopObjectPoolException(Exception innerException) : base("CreateDesktopObjectPoolException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "A desktop object pool could not be created.\n";
		}
	}
}
