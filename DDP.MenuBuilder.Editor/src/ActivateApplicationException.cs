using System;
using Callalor.DDP.DDPMenuEditor;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when the activation of a DesktopApplication fails.
	/// </summary>
	public class ActivateApplicationException : DDPApplicationException
	{
		#region fields
	
		/// <summary>
		/// Stays empty until a constructor stores the caller's text, and it is appended verbatim
		/// after the fixed heading line.
		/// </summary>
		private readonly string description = string.Empty;

		#endregion fields
	

		public ActivateApplicationException(string description) 
			: base("ActivateApplicationException")
		{
			this.description = description;
			// Called after the field is set so the message includes the description;
			// base.FormatException runs first and its messageText is then overwritten.
			this.FormatException();
		}

		public ActivateApplicationException(string description, Exception innerException) 
			: base("ActivateApplicationException", innerException)
		{
			this.description = description;
			this.FormatException();
		}


		#region methodes

		/// <summary>
		/// Formats the description of this exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();

			// build a descriptive text
			this.messageText = "An Error occured while activating the selected DesktopApplication(s).\n" + description;
		}

		#endregion methodes

	}
}
