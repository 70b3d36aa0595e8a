namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised when the PanelKeyPreCreateException is not handled.
	/// </summary>
	public class PanelKeyPreCreateException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="PanelKeyPreCreateException"/> object with no inner exception.
		/// </summary>
		public PanelKeyPreCreateException() : base("PanelKeyPreCreateException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="PanelKeyPreCreateException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public PanelKeyPreCreateException(Exception innerException) : base("PanelKeyPreCreateException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Invoked from both constructors; the inner exception, when given, is passed to the base
		/// and does not change this text.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Overwrites messageText after the base formatting, so the readable message is always
			// this one line.
			messageText = "An error occured whilst creating a Panel Key object.\n";
		}
	}
}
