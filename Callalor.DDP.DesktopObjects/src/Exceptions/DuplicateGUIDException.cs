using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when a non-unique GUID is identified.
	/// </summary>
	public class DuplicateGUIDException : DDPApplicationException
    {
        private readonly object _existingObject;
        private readonly object _newObject;
        private readonly string _guid = string.Empty;

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		/// <param name="guid">Duplicate GUID.</param>
		/// <param name="existingObject">Existing object.</param>
		/// <param name="newObject">New object to be added.</param>
		public DuplicateGUIDException(Exception innerException, string guid, object existingObject, object newObject) : base("DuplicateGUIDException", innerException)
        {
            this._guid = guid;
            this._existingObject = existingObject;
            this._newObject = newObject;
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            messageText = "Duplicate GUIDS have been applied.";
            // A null GUID prints as empty text after the label.
            messageText += "\nGUID = " + _guid;
            if (_existingObject != null)
            {
                messageText += "\nExisting Object : " + _existingObject;
            }
            if (_newObject != null)
            {
                messageText += "\nNew Object : " + _newObject;
            }
        }
    }
}
