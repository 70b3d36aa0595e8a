using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when an item cannot be removed from its parent in the menu editor.
	/// </summary>
	public class RemoveItemException : DDPApplicationException
	{
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading in FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveItemException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public RemoveItemException(string description, Exception innerException)
			: base("RemoveItemException", innerException)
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
			this.messageText = "An Error occured while removing an item.\n" + description;
		}
	}
}
