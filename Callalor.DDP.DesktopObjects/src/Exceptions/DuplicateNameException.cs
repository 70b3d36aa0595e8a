using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when a non-unique name is identified.
	/// </summary>
	public class DuplicateNameException : DDPApplicationException
    {
        private readonly string _name = string.Empty;
        private readonly string _collection = string.Empty;

		/// <summary>
		/// Constructor. 
		/// </summary>
		public DuplicateNameException() : base("DuplicateNameException", null)
        {
            // With no arguments, the name and collection stay empty in the message.
            FormatException();
        }

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="name">Duplicate name.</param>
		/// <param name="collection">Collection to which this object belongs.</param>
		public DuplicateNameException(string name, string collection) : base("DuplicateNameException", null)
        {
            _name = name;
            _collection = collection;
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            // Null arguments concatenate as empty text.
            messageText = "An object with the name: " + _name + " already exists in the collection " + _collection + ".";
        }
    }
}
