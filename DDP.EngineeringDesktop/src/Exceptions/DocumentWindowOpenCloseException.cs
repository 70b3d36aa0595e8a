/*
 * Exception for a failure while opening or closing a document window; it keeps the cause as its
 * inner exception and sets a fixed message text.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop.Exceptions
{
	/// <summary>
	/// Wraps the exception that made the operation fail.
	/// </summary>
	public class DocumentWindowOpenCloseException : DDPApplicationException
	{
		public DocumentWindowOpenCloseException(Exception innerException)
			: base("DocumentWindowOpenCloseException", innerException)
		{
			FormatException();
		}

		protected override void FormatException()
		{
			base.FormatException();
			// Set after base.FormatException, so this text replaces any messageText the base set.
			messageText = "An error occured while opening or closing a Document Window.\n";
		}
	}
}
