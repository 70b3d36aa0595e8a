using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when an Icon or Image cannot be serialized.
	/// </summary>
	public class SerializingImageException : DDPApplicationException
	{
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading in FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializingImageException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public SerializingImageException(string description, Exception innerException)
			: base("SerializingImageException", innerException)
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
			this.messageText = "An Error occured while serializing the Icon or Image.\n" + description;
		}
	}
}
