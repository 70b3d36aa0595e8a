namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised when a change to/from fullscreen occurs.
	/// </summary>
	public class FullScreenChangeException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="FullScreenChangeException"/> object with no inner exception.
		/// </summary>
		public FullScreenChangeException() : base("FullScreenChangeException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="FullScreenChangeException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public FullScreenChangeException(Exception innerException) : base("FullScreenChangeException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Runs from each constructor after the base constructor, so the full-screen message is set
		/// on every instance.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Comes after the base call so this fixed line replaces any earlier value of
			// messageText.
			messageText = "An error occured whilst changing to/from FullScreen.\n";
		}
	}
}
