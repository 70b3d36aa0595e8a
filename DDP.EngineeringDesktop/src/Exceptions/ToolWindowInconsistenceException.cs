/*
 * Exception whose message is the caller's text, stored before the base class's FormatException
 * runs on it.
 */
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop.Exceptions
{
	public class ToolWindowInconsistenceException : DDPApplicationException
	{
		#region public constructors
		public ToolWindowInconsistenceException(string message)
			: base("ToolWindowInconsistenceException")
		{
			this.messageText = message;
			this.FormatException();
		}
		#endregion
	}
}
