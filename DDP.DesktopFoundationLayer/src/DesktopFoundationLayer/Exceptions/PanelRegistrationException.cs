namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised whilst registering and unregistering panels.
	/// </summary>
	public class PanelRegistrationException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="PanelRegistrationException"/> object with no inner exception.
		/// </summary>
		public PanelRegistrationException() : base("PanelRegistrationException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="PanelRegistrationException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public PanelRegistrationException(Exception innerException) : base("PanelRegistrationException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Called from both constructors, so registering and unregistering failures share one
		/// message whether or not an inner exception exists.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Must follow the base call; assigning first would leave the base formatting free to
			// overwrite it.
			messageText = "An error occured whilst registering or unregistering a Panel.\n";
		}
	}
}
