/*
 * Defines the adapter's exception base and one derived exception. DBAdapterException takes its
 * Message from a separate MessageText field, which is serialized under "messageText" and restored
 * by the serialization constructor. ReadLocksHeldException passes its type name to the base
 * constructor and keeps the caller's text in description. Its FormatException then records the
 * throwing method as Source and copies description into MessageText, so Message shows the
 * description.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Text;


namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	[Serializable()]
	public class DBAdapterException : System.ApplicationException
	{
		private string messageText = "DBAdapterException";

		protected DBAdapterException(System.Runtime.Serialization
			.SerializationInfo info, System.Runtime.Serialization
			.StreamingContext context) : base(info, context)
		{
			messageText = info.GetString("messageText");
		}

		public DBAdapterException() : base()
		{
		}

		public DBAdapterException(string message) : base(message)
		{
		}

		public DBAdapterException(string message, Exception innerException) :
			base(message, innerException)
		{
		}

		/// <summary>
		/// Message ignores the text passed to the base constructors. It returns messageText, which
		/// stays "DBAdapterException" until MessageText is set.
		/// </summary>
		public override string Message
		{
			get{ return MessageText;}
		}

		public string MessageText
		{
			get{ return messageText; }
			set{ messageText = value; }
		}

		protected void FormatException()
		{
			StackTrace stackTrace = new StackTrace();
			// Frames 0 to 2 are this method, the derived FormatException and the derived
			// constructor, so frame 3 is the method that created the exception. The type name and
			// method name are joined with no separator.
			if (stackTrace.FrameCount >= 4)
			{
				StackFrame frame = stackTrace.GetFrame(3);
				Source = (new StringBuilder(frame.GetMethod().DeclaringType.ToString())).Append(frame.GetMethod().Name).ToString();
			}
			else 
			{
				Source = "<no stack info available>";
			}
			
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("messageText", messageText);
		}

	}

	/// <summary>
	/// Thrown when a write lock cannot be acquired because a read lock is held on the record.
	/// </summary>
	[Serializable()]
	public class ReadLocksHeldException : DBAdapterException
	{
		private string description=String.Empty;

		protected ReadLocksHeldException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			// After deserialization, Source is recomputed from the current stack and MessageText
			// is refilled from description.
			FormatException();
		}

		/// <summary>
		/// This constructor skips FormatException, so Message stays "DBAdapterException" and Source
		/// keeps its default.
		/// </summary>
		public ReadLocksHeldException() : base()
		{
		}

		public ReadLocksHeldException(string description) : base("ReadLocksHeldException")
		{
			this.description = description;
			FormatException();
		}

		public ReadLocksHeldException(string description, Exception innerException) :
			base("ReadLocksHeldException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}
}
