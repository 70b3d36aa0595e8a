/*
 * Window-management exception that keeps a caller-supplied stack trace and reports it through
 * StackTrace. Its message is either the text it was given or a fixed default.
 */
using System;
using System.Diagnostics;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.EngineeringDesktop.Exceptions
{

	public class WindowManagementException : DDPApplicationException
	{
		#region private fields

		private readonly StackTrace _st;
		private string _msg;

		#endregion
				
		#region public constructors
		public WindowManagementException(StackTrace st, Exception innerException)
			: base("WindowManagementException", innerException)
		{
			this._st = st;
			this.FormatException();
		}
		public WindowManagementException(StackTrace st, string message)
			: base("WindowManagementException")
		{
			this._st = st;
			// Stored before FormatException runs, because the override reads _msg to choose the
			// message.
			this._msg = message;
			this.FormatException();
		}
		#endregion
		#region public properties
		public override string StackTrace
		{
			get
			{
				// Throws NullReferenceException if the constructor received a null trace.
				return this._st.ToString();
			}
		}

		#endregion
		#region protected methods
		protected override void FormatException()
		{
			base.FormatException();
			// The default stays when _msg is null or empty, as always happens with the
			// inner-exception constructor.
			this.messageText = "An error occured in Window Management.";
			if(!string.IsNullOrEmpty(this._msg))
			{
				this.messageText = this._msg;
			}
		}
		#endregion
	}
}
