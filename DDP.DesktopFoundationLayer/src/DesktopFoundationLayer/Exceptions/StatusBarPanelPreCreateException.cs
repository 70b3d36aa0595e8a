namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised whilst creatingerrors in the StatusBarPanels object.
	/// </summary>
	public class StatusBarPanelPreCreateException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="StatusBarPanelPreCreateException"/> object with no inner exception.
		/// </summary>
		public StatusBarPanelPreCreateException() : base("StatusBarPanelPreCreateException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="StatusBarPanelPreCreateException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public StatusBarPanelPreCreateException(Exception innerException) : base("StatusBarPanelPreCreateException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Both constructors end here, so with or without an inner exception the message is the
		/// same.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Placed after the base call because a later assignment wins; moving it above would
			// let the base value stand.
			messageText = "An error occured whilst creating a Status Bar Panel object.\n";
		}
	}
}
