namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised whilst activating tool windows.
	/// </summary>
	public class ActivateToolWindowException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="ActivateToolWindowException"/> object with no inner exception.
		/// </summary>
		public ActivateToolWindowException() : base("ActivateToolWindowException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="ActivateToolWindowException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public ActivateToolWindowException(Exception innerException) : base("ActivateToolWindowException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Runs at the end of each constructor, after the base constructor has received the name
		/// and any inner exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException ();

			// Replaces whatever the base formatting put in messageText, so this fixed line is what
			// gets reported.
			messageText = "An error occured while activating a Tool Window.\n";
		}
	}
}
