using System;
using Callalor.DDP.DDPMenuEditor;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when the update of a resource item fails.
	/// </summary>
	public class UpdateResourceItemException : DDPApplicationException
	{
		#region fields
	
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading in FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		#endregion fields
	

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateResourceItemException"/> class.
		/// </summary>
		/// <param name="description"></param>
		public UpdateResourceItemException(string description) 
			: base("UpdateResourceItemException")
		{
			this.description = description;
			// The description must be assigned before this call, otherwise the formatted message
			// would end with an empty line.
			this.FormatException();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateResourceItemException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public UpdateResourceItemException(string description, Exception innerException) 
			: base("UpdateResourceItemException", innerException)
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
			// Runs the base formatting first; the assignment below then replaces messageText
			// entirely.
			base.FormatException();

			// build a descriptive text
			this.messageText = "An Error occured while updating a ResourceItem.\n" + description;
		}

		#endregion methodes

	}
}
