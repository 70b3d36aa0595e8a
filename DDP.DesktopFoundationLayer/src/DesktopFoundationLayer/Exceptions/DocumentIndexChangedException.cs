namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception to be raised when a document index changes in the workspace.
	/// </summary>
	public class DocumentIndexChangedException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="DocumentIndexChangedException"/> object with no inner exception.
		/// </summary>
		public DocumentIndexChangedException() : base("DocumentIndexChangedException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="DocumentIndexChangedException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public DocumentIndexChangedException(Exception innerException) : base("DocumentIndexChangedException", innerException)
		{
			FormatException();
		}

        /// <summary>
        /// Runs from both constructors after the base constructor, so the base formatting is done
        /// before this class sets its own message.
        /// </summary>
        protected override void FormatException()
		{
			base.FormatException ();

			// Assigned after the base call, so this text replaces any message the base formatting
			// left in messageText.
			messageText = "An error occured whilst changing a Document Window's index.\n";
		}
	}
}
