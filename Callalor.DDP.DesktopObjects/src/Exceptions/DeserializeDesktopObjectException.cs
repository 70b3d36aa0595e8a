using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when desktop object could not be serialized.
	/// </summary>
	public class DeserializeDesktopObjectException : DDPApplicationException
    {
        private readonly string _objectGuid = string.Empty;
        private readonly string _objectName = string.Empty;
        private readonly string _objectType = string.Empty;
        private readonly string _xmlElement = string.Empty;

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="innerException">Inner exception that triggered this exception.</param>
		/// <param name="xmlElement">Xml element.</param>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="objectGuid">GUID of the object.</param>
		/// <param name="objectName">Name of the Object.</param>
		public DeserializeDesktopObjectException(Exception innerException, string xmlElement, string objectType, string objectGuid, string objectName) : base("DeserializeDesktopObjectException", innerException)
        {
            _xmlElement = xmlElement;
            _objectType = objectType;
            _objectGuid = objectGuid;
            _objectName = objectName;
            FormatException();
        }

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
        {
            base.FormatException();
            // One line per value, so the message shows which element and object failed while
            // loading.
            messageText = "Exception while reading a desktop object from an xml element.";
            messageText += "\nelement = " + _xmlElement;
            messageText += "\nobject type = " + _objectType;
            messageText += "\nobject guid = " + _objectGuid;
            messageText += "\nobject name = " + _objectName;
        }
    }
}
