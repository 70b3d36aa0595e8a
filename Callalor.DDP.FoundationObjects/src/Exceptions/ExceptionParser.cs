using System.Diagnostics;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	/// <summary>
	/// This class parses and prints stackframes of caller setting it 
	/// to result in a method call list.
	/// </summary>
	public class ExceptionParser
	{
		/// <summary>
		/// Returns the source of a method.
		/// </summary>
		/// <param name="exception">Exception</param>
		/// <returns>Source that will be returned.</returns>
		public static string GetFormattedException(System.Exception exception)
		{
			StackTrace trace = new StackTrace();
			// Frame 4 is taken as the caller of interest; the trace is of this call, not of the
			// exception's own stack.
			if (trace.FrameCount >= 5)
			{
				StackFrame frame = trace.GetFrame(4);
				// File name and line number are empty or 0 without debug symbols.
				exception.Source = frame.GetMethod().Name + " in file " +
					frame.GetFileName() + " : " + frame.GetFileLineNumber();
			}
			else
			{
				exception.Source = "<no stack info available>";
			}

            return exception.Source;
		}
	}

	/// <summary>
	/// This exception indicates that the supplied guid
	/// is not in the correct format.
	/// </summary>
	public class InvalidGUIDException : DDPApplicationException
	{
		/// <summary>
		/// This exception indicates that the supplied guid
		/// is not in the correct format.
		/// </summary>
		/// <param name="guid">guid that is invalid.</param>
		/// <param name="innerException">inner exception</param>
		public InvalidGUIDException(string guid, System.Exception innerException) : base("InvalidGUIDException",innerException)
		{
            _guid = guid;
		  	// Runs after _guid is set, since the override reads it; the message set by the base
		  	// constructor is then replaced.
		  	FormatException();
		}

		readonly string _guid;

		protected override void FormatException()
		{
			base.FormatException ();
			messageText = "The following Guid is not in the correct format: " + _guid + "\n\n";
		}
	}
}
