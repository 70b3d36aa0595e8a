using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ToolWindowMenuService
{
	/// <summary>
	/// Summary description for DuplicateNameException.
	/// </summary>
	public class DuplicateNameException : DDPApplicationException
	{
		/// <summary>
		/// Holds the caller's detail text, appended after the fixed message when the exception is
		/// formatted.
		/// </summary>
		private readonly string _description = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateNameException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		public DuplicateNameException(string description): base ("DuplicateNameException")
		{
			_description = description;
			// The message is composed in the constructor, after the description field is set, so
			// it includes the description.
			FormatException();

		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateNameException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="innerException">The inner exception.</param>
		public DuplicateNameException (string description, Exception innerException):base("DuplicateNameException", innerException)
		{
			_description = description;
			FormatException();
		}
		/// <summary>
		/// Formats the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			// Replaces the base message with a fixed duplicate-ID sentence followed by the
			// caller's description on a new line.
			base.messageText = "A ToolWindow with this ID has already been registered.\n" + _description;
		}
	}
}
