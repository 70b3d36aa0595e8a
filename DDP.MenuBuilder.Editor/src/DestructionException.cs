using System;
using Callalor.DDP.DDPMenuEditor;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This exception is thrown when an error occurs on a wrapper destruction.
	/// </summary>
	public class DestructionException : DDPApplicationException
	{
		#region fields
	
		/// <summary>
		/// Holds the caller's text, which is appended after the fixed heading line in
		/// FormatException.
		/// </summary>
		private readonly string description = string.Empty;

		#endregion fields
	

		/// <summary>
		/// Initializes a new instance of the <see cref="DestructionException"/> class.
		/// </summary>
		/// <param name="description"></param>
		public DestructionException(string description) 
			: base("DestructionException")
		{
			this.description = description;
			// The description must be assigned before this call, otherwise the formatted message
			// would end with an empty line.
			this.FormatException();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DestructionException"/> class.
		/// </summary>
		/// <param name="description"></param>
		/// <param name="innerException"></param>
		public DestructionException(string description, Exception innerException) 
			: base("DestructionException", innerException)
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
			this.messageText = "An Error occured while destroying the object.\n" + description;
		}

		#endregion methodes

	}
}
