using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Exceptions
{
	/// <summary>
	/// Raised when an attempt is made to save the desktop object pool 
	/// that has not been created.
	/// </summary>
	public class DesktopObjectPoolCannotBeSerialized : DDPApplicationException
	{
		/// <summary>
		/// Constructor. 
		/// </summary>
		public DesktopObjectPoolCannotBeSerialized() : base("DesktopObjectPoolCannotBeSerialized")
		{
			FormatException();
		}

		/// <summary>
		/// Formats the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			// Replaces the base text with guidance on creating the pool before it is serialized.
			messageText = "The desktop object pool has to be created before it can be serialized. " +
			              "Use the IDesktopObjectPoolManager.CreateDesktopObjectPool method to create it.";
		}
	}
}
