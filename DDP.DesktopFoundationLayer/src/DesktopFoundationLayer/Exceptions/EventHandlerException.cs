namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	using System;
	using System.Text;
	using System.Reflection;
	using Callalor.DDP.FoundationObjects.Exceptions;

	/// <summary>
	/// An exception to be raised when an unhandled exception occurs within an event handler.
	/// </summary>
	public class EventHandlerException : DDPApplicationException
	{
		/// <summary>
		/// Readonly, set once in each constructor before formatting, so the message reflects the
		/// handler given at construction.
		/// </summary>
		readonly MethodInfo _methodInfo;

		/// <summary>
		/// Construct a <see cref="EventHandlerException"/> object with no inner exception.
		/// </summary>
		public EventHandlerException(MethodInfo del) : base("EventHandlerException")
		{
			// Must be assigned before FormatException runs, since the override reads this field to
			// build the message.
			_methodInfo = del;
			FormatException();
		}

		/// <summary>
		///	Construct a <see cref="EventHandlerException"/> object given the 
		///	exception which is the innerbeing thrown. 
		/// </summary>
		/// <param name="innerException">
		///	The exception which was the cause for this exception being thrown.
		/// </param>
		public EventHandlerException(Exception innerException, MethodInfo del) : 
			base("EventHandlerException", innerException)
		{
			// Stored before formatting for the same reason; with a null method the message ends up
			// empty.
			_methodInfo = del;
			
			FormatException();
		}

		protected override void FormatException()
		{
			base.FormatException ();

			// The text is built separately and assigned at the end, replacing whatever the base
			// formatting stored.
			StringBuilder textString = new StringBuilder();

			// With a null method nothing is appended, so messageText becomes an empty string.
			if (_methodInfo != null)
			{
				textString.AppendLine("The Exception was thrown by the following event handler:");
				// Uses the reflected type and the method name to produce a line such as
				// Namespace.Type.Method.
				textString.Append(_methodInfo.ReflectedType.FullName);
				textString.Append(".");
				textString.AppendLine(_methodInfo.Name);
				textString.AppendLine("from the Assembly:");
				textString.AppendLine(_methodInfo.ReflectedType.Assembly.FullName);
			}

			messageText = textString.ToString();
		}
	}
}
