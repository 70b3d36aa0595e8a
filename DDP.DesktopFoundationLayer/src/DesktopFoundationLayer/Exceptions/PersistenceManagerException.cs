namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An error occured in the persistence manager.
	/// </summary>
	public class PersistenceManagerException : DDPApplicationException
	{
		/// <summary>
		/// Construct a <see cref="PersistenceManagerException"/> object with no inner exception.
		/// </summary>
		public PersistenceManagerException() : base("PersistenceManagerException")
		{
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="PersistenceManagerException"/> object given the exception which was the cause.
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public PersistenceManagerException(Exception innerException) : base("PersistenceManagerException", innerException)
		{
			FormatException();
		}

		/// <summary>
		/// Sets the message of the exception.
		/// </summary>
		protected override void FormatException()
		{
			base.FormatException();
			messageText = "An error occured in the persistence manager.\n";
		}
	}
}
