namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	///	An exception to be raised when an item is added to a <see cref="ToolWindow"/>
	///	and the <see cref="Tag"/> jpject returns the string "None" from the call to 
	///	the <see cref="Tag.ToString"/> method.
	/// </summary>
	public class ToolWindowInvalidTagException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="ToolWindowInvalidTagException"/> object with no inner exception.
		/// </summary>
		public ToolWindowInvalidTagException(string message) : base("ToolWindowInvalidScreenException")
		{
			// The caller's message is stored before base formatting, and this class has no
			// override that would reset it afterwards.
			this.messageText = message;
			// Calls the base version directly; there is no inner-exception constructor, so the
			// caller supplies all the text.
			base.FormatException();
		}
	}
}
