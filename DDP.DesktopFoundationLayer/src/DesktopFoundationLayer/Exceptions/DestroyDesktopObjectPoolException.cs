namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// A desktop object pool could not be destroyed.
	/// </summary>
	public class DestroyDesktopObjectPoolException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="DestroyDesktopObjectPoolException"/> object with no inner exception.
		/// </summary>
		public DestroyDesktopObjectPoolException() : base("DestroyDesktopObjectPoolException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="DestroyDesktopObjectPoolException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public DestroyDesktopObjectPoolException(Exception innerException) : base("DestroyDesktopObjectPoolException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "A desktop object pool could not be destroyed.\n";
		}
	}
}
