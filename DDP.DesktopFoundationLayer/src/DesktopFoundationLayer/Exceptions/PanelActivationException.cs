namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised when activating or deactivating panels.
	/// </summary>
	public class PanelActivationException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="PanelActivationException"/> object with no inner exception.
		/// </summary>
		public PanelActivationException() : base("PanelActivationException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="PanelActivationException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public PanelActivationException(Exception innerException) : base("PanelActivationException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Both constructors finish here, giving activation and deactivation failures the same
		/// fixed message.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Assigned after base formatting, so this text is final regardless of what the base
			// stored in messageText.
			messageText = "An error occured whilst activating or deactivating a Panel.\n";
		}
	}
}
