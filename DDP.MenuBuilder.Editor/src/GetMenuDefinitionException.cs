using System;
using Callalor.DDP.DDPMenuEditor;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when the MenuEditor requests the menu defintion but an error occurs.
	/// </summary>
	public class GetMenuDefinitionException : DDPApplicationException
	{
		#region fields
	
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading line in
		/// FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		#endregion fields
	

		/// <summary>
		/// Initializes a new instance of the <see cref="GetMenuDefinitionException"/> class.
		/// </summary>
		/// <param name="description"></param>
		public GetMenuDefinitionException(string description) 
			: base("GetMenuDefinitionException")
		{
			this.description = description;
			// The description must be assigned before this call, otherwise the formatted message
			// would end with an empty line.
			this.FormatException();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GetMenuDefinitionException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public GetMenuDefinitionException(string description, Exception innerException) 
			: base("GetMenuDefinitionException", innerException)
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
			// entirely with heading plus description.
			base.FormatException();

			// build a descriptive text
			this.messageText = "An Error occured while saving the Menu Definition.\n" + description;
		}

		#endregion methodes

	}
}
