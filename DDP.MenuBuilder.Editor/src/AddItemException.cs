using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when an item cannot be added to a parent in the menu editor.
	/// </summary>
	public class AddItemException : DDPApplicationException
	{
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading in FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="AddItemException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public AddItemException(string description, Exception innerException)
			: base("AddItemException", innerException)
		{
			this.description = description;
			this.FormatException();
		}

		/// <summary>
		/// Formats the description of this exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			this.messageText = "An Error occured while adding an item.\n" + description;
		}
	}
}
