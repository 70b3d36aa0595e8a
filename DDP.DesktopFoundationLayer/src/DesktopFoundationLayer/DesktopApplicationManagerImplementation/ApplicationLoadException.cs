namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception raised when a desktop application cannot be loaded.
	/// </summary>
	public class ApplicationLoadException : DDPApplicationException
	{
		/// <summary>
		/// Construct an <see cref="ApplicationLoadException"/> with a message.
		/// </summary>
		public ApplicationLoadException(string message) : base(message)
		{
		}

		/// <summary>
		/// Construct an <see cref="ApplicationLoadException"/> with a message and the exception
		/// which was the cause.
		/// </summary>
		public ApplicationLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
