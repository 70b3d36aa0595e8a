/*
 * Exception for a failure in the desktop layout manager; it keeps the cause as its inner exception
 * and sets a fixed message text.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop.Exceptions
{
	/// <summary>
	/// Wraps the exception that made the operation fail.
	/// </summary>
	public class DesktopLayoutManagerException : DDPApplicationException
	{
		public DesktopLayoutManagerException(Exception innerException)
			: base("DesktopLayoutManagerException", innerException)
		{
			FormatException();
		}

		protected override void FormatException()
		{
			base.FormatException();
			// Set after base.FormatException, so this text replaces any messageText the base set.
			messageText = "An error occured in the Desktop Layout Manager.\n";
		}
	}
}
