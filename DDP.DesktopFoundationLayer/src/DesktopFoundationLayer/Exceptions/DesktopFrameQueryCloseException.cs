namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised when the WorkspaceFrame receives a DesktopFrame_QueryClose event.
	/// </summary>
	public class DesktopFrameQueryCloseException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="DesktopFrameQueryCloseException"/> object with no inner exception.
		/// </summary>
		public DesktopFrameQueryCloseException() : base("DesktopFrameQueryCloseException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="DesktopFrameQueryCloseException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public DesktopFrameQueryCloseException(Exception innerException) : base("DesktopFrameQueryCloseException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Called from each constructor body, once the base constructor has run, so every instance
		/// carries the same close-event message.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Set last, after the base call, so whatever the base wrote to messageText is
			// overwritten by this fixed text.
			messageText = "An error occured during the DesktopQueryClose event.\n";
		}
	}
}
