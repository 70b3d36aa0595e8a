using System.Diagnostics;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	/// <summary>
	/// The base class for application-defined exceptions.
	/// </summary>
	public class DDPApplicationException : System.Exception
	{
		#region Variables

		private string _messageText = "An exception occurred within the application framework or one of the loaded applications.";

		/// <summary>
		/// Gets the message description of the application exception.
		/// </summary>
		public override string Message
		{
			// Returns the stored text, so a derived class can change the message after
			// construction through messageText.
			get{return _messageText;}
		}

		#endregion


		#region Constructors

		/// <summary>
		/// Constructor
		/// Initializes a new instance of the Exception class.
		/// </summary>
		public DDPApplicationException () : base()
		{
		}

		/// <summary>
		/// Constructor
		/// Initializes a new instance of the Exception class with a specified error message.
		/// </summary>
		/// <param name="message">
		/// A message that describes the error.
		/// </param>
		public DDPApplicationException (string message) : base(message)
		{
			_messageText = message;
		}

		/// <summary>
		/// Constructor
		/// Initializes a new instance of the Exception class with a specified error message and a reference to
		/// the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">
		/// The error message that explains the reason for the exception.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception. If the innerException parameter is
		/// not a null reference, the current exception is raised in a catch block that handles the inner exception.
		/// </param>
		public DDPApplicationException(string message, System.Exception innerException) : base(message, innerException)
		{
			_messageText = message;
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Access to our message text.
		/// </summary>
		protected string messageText
		{
			get { return _messageText; }
			set { _messageText = value; }
		}


		/// <summary>
		/// Formats this exception for uniformity.
		/// </summary>
		protected virtual void FormatException()
		{
			// Frame 3 is assumed to be the code that threw; that holds only for the call depth of
			// the constructor chain, FormatException and its override.
			StackTrace trace = new StackTrace();
			if (trace.FrameCount >= 4)
			{
				StackFrame frame = trace.GetFrame(3);
				// The type and method names are joined with no separator.
				Source = frame.GetMethod().DeclaringType + ""+ frame.GetMethod().Name;
			}
			else
			{
				Source = "<no stack info available>";
			}
		}
		#endregion


	}
}
