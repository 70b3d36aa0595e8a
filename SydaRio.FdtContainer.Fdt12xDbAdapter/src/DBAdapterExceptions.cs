/*
 * Defines twenty-one serializable exception types the DB adapter raises, all with the same layout.
 * Each one passes its own class name to the DBAdapterException base, keeps a description, and
 * calls its own FormatException after construction so the description ends up in MessageText.
 * GetObjectData stores the description under the key "description", and the serialization
 * constructor reads that key back and reformats. Nothing else separates the types, so callers tell
 * failures apart by the exception type.
 */
using System;
using System.Runtime.Serialization;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class AcquireWriteLocksException : DBAdapterException
	{
		/// <summary>
		/// Stays empty when the parameterless constructor is used. Every other constructor sets it
		/// before FormatException runs.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// The base restores its own state first. Then the description written by GetObjectData is
		/// read back, and FormatException runs so that MessageText matches it again.
		/// </summary>
		protected AcquireWriteLocksException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public AcquireWriteLocksException() : base()
		{
		}

		/// <summary>
		/// The base gets the class name as its string, and FormatException then overwrites
		/// MessageText. new AcquireWriteLocksException("busy") ends with MessageText "busy".
		/// </summary>
		public AcquireWriteLocksException(string description) : base("AcquireWriteLocksException")
		{
			this.description = description;
			FormatException();
		}

		public AcquireWriteLocksException(string description, Exception innerException) :
			base("AcquireWriteLocksException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Declared with new, so it hides the base method instead of overriding it. A call through
		/// a DBAdapterException reference runs only the base version, which is why each constructor
		/// here calls this one itself.
		/// </summary>
		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Base data first, then the description under the key the serialization constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class AddDTMRowException : DBAdapterException
	{
		private string description=String.Empty;

		/// <summary>
		/// SerializationInfo.GetString throws SerializationException when no "description" entry
		/// exists. Data stored without it cannot be restored here.
		/// </summary>
		protected AddDTMRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		/// <summary>
		/// Calls no FormatException, so MessageText keeps whatever the base constructor leaves.
		/// </summary>
		public AddDTMRowException() : base()
		{
		}

		public AddDTMRowException(string description) : base("AddDTMRowException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Same as the description-only constructor, but innerException also goes to the base.
		/// </summary>
		public AddDTMRowException(string description, Exception innerException) :
			base("AddDTMRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// The base runs first and the assignment after it, so the description replaces any
		/// MessageText the base set.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class AddRowException : DBAdapterException
	{
		/// <summary>
		/// Empty until a constructor with a description, or the serialization constructor, sets it.
		/// </summary>
		private string description=String.Empty;

		protected AddRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public AddRowException() : base()
		{
		}

		/// <summary>
		/// new AddRowException("row exists") passes "AddRowException" to the base and then sets
		/// MessageText to "row exists".
		/// </summary>
		public AddRowException(string description) : base("AddRowException")
		{
			this.description = description;
			FormatException();
		}

		public AddRowException(string description, Exception innerException) :
			base("AddRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Any MessageText the base writes is overwritten here, even with an empty or null
		/// description.
		/// </summary>
		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Without the added entry, deserializing would fail in the serialization constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class AddTopologyRowException : DBAdapterException
	{
		private string description=String.Empty;

		/// <summary>
		/// Reformats after reading, because the restored base state alone does not carry this
		/// class's MessageText rule.
		/// </summary>
		protected AddTopologyRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		/// <summary>
		/// Leaves description empty and MessageText unformatted, since FormatException is not
		/// called.
		/// </summary>
		public AddTopologyRowException() : base()
		{
		}

		public AddTopologyRowException(string description) : base("AddTopologyRowException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// The inner exception goes only to the base. The description alone becomes MessageText.
		/// </summary>
		public AddTopologyRowException(string description, Exception innerException) :
			base("AddTopologyRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// The key written here must stay equal to the one read in the serialization constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class FlushDataException : DBAdapterException
	{
		/// <summary>
		/// Serialized by GetObjectData and restored by the serialization constructor.
		/// </summary>
		private string description=String.Empty;

		protected FlushDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public FlushDataException() : base()
		{
		}

		/// <summary>
		/// The base string is always "FlushDataException", whatever description is given.
		/// </summary>
		public FlushDataException(string description) : base("FlushDataException")
		{
			this.description = description;
			FormatException();
		}

		public FlushDataException(string description, Exception innerException) :
			base("FlushDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Not virtual here, so only code holding a FlushDataException reference reaches this
		/// version.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class InvalidLockIdException : DBAdapterException
	{
		/// <summary>
		/// Empty string by default, so a parameterless instance never holds a null description.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Restores the description before reformatting, because FormatException reads it.
		/// </summary>
		protected InvalidLockIdException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public InvalidLockIdException() : base()
		{
		}

		/// <summary>
		/// A null description is stored as given and handed on to MessageText.
		/// </summary>
		public InvalidLockIdException(string description) : base("InvalidLockIdException")
		{
			this.description = description;
			FormatException();
		}

		public InvalidLockIdException(string description, Exception innerException) :
			base("InvalidLockIdException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Calls the base first so its entries come before the description.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class LoadCustomAttributesDataException : DBAdapterException
	{
		/// <summary>
		/// Set by each constructor except the parameterless one.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Needs the "description" entry that GetObjectData writes, or GetString throws.
		/// </summary>
		protected LoadCustomAttributesDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public LoadCustomAttributesDataException() : base()
		{
		}

		public LoadCustomAttributesDataException(string description) : base("LoadCustomAttributesDataException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Keeps the inner exception through the base while MessageText takes the description.
		/// </summary>
		public LoadCustomAttributesDataException(string description, Exception innerException) :
			base("LoadCustomAttributesDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Base formatting runs first, then the description replaces MessageText.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class LoadDTMDataException : DBAdapterException
	{
		/// <summary>
		/// The only state this class adds to the base.
		/// </summary>
		private string description=String.Empty;

		protected LoadDTMDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public LoadDTMDataException() : base()
		{
		}

		/// <summary>
		/// new LoadDTMDataException("not found") passes "LoadDTMDataException" to the base and sets
		/// MessageText to "not found".
		/// </summary>
		public LoadDTMDataException(string description) : base("LoadDTMDataException")
		{
			this.description = description;
			FormatException();
		}

		public LoadDTMDataException(string description, Exception innerException) :
			base("LoadDTMDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Hides the base method, so each constructor calls it explicitly to apply the description.
		/// </summary>
		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Stores the description alongside the base data so that it survives a round trip.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class LoadDataException : DBAdapterException
	{
		/// <summary>
		/// Stays empty if no description was given.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Serialization constructor: base state, then description, then reformat, in that order.
		/// </summary>
		protected LoadDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		/// <summary>
		/// Creates an instance whose MessageText is left to the base alone.
		/// </summary>
		public LoadDataException() : base()
		{
		}

		public LoadDataException(string description) : base("LoadDataException")
		{
			this.description = description;
			FormatException();
		}

		public LoadDataException(string description, Exception innerException) :
			base("LoadDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// The description overrides whatever text the base formatting produced.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class LoadEngineeringDataException : DBAdapterException
	{
		/// <summary>
		/// Written to and read from serialized data under the key "description".
		/// </summary>
		private string description=String.Empty;

		protected LoadEngineeringDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public LoadEngineeringDataException() : base()
		{
		}

		/// <summary>
		/// The class name goes to the base, and the description becomes MessageText.
		/// </summary>
		public LoadEngineeringDataException(string description) : base("LoadEngineeringDataException")
		{
			this.description = description;
			FormatException();
		}

		public LoadEngineeringDataException(string description, Exception innerException) :
			base("LoadEngineeringDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Runs after the description is assigned in every constructor that takes one.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class NodeNotLockedException : DBAdapterException
	{
		/// <summary>
		/// Empty unless a description is supplied or restored.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Reformatting after the read keeps MessageText equal to the stored description.
		/// </summary>
		protected NodeNotLockedException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public NodeNotLockedException() : base()
		{
		}

		/// <summary>
		/// new NodeNotLockedException("node 4") ends with MessageText "node 4".
		/// </summary>
		public NodeNotLockedException(string description) : base("NodeNotLockedException")
		{
			this.description = description;
			FormatException();
		}

		public NodeNotLockedException(string description, Exception innerException) :
			base("NodeNotLockedException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Adds the description after the base entries, under the key the constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class ReleaseWriteLockException : DBAdapterException
	{
		/// <summary>
		/// Default is the empty string, kept by the parameterless constructor.
		/// </summary>
		private string description=String.Empty;

		protected ReleaseWriteLockException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public ReleaseWriteLockException() : base()
		{
		}

		public ReleaseWriteLockException(string description) : base("ReleaseWriteLockException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Passes innerException on, so the cause stays reachable through the base.
		/// </summary>
		public ReleaseWriteLockException(string description, Exception innerException) :
			base("ReleaseWriteLockException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Replaces MessageText after the base has formatted, so the description always wins.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class RemoveDTMRowException : DBAdapterException
	{
		/// <summary>
		/// Holds the text that FormatException copies into MessageText.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Fails with SerializationException if the stored data lacks "description".
		/// </summary>
		protected RemoveDTMRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		/// <summary>
		/// No description and no reformat: MessageText is whatever the base sets.
		/// </summary>
		public RemoveDTMRowException() : base()
		{
		}

		public RemoveDTMRowException(string description) : base("RemoveDTMRowException")
		{
			this.description = description;
			FormatException();
		}

		public RemoveDTMRowException(string description, Exception innerException) :
			base("RemoveDTMRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Writes the value the serialization constructor expects to read back.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class RemoveRowException : DBAdapterException
	{
		/// <summary>
		/// Filled by the description constructors and by deserialization.
		/// </summary>
		private string description=String.Empty;

		protected RemoveRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public RemoveRowException() : base()
		{
		}

		/// <summary>
		/// The base sees "RemoveRowException", and MessageText becomes the given description.
		/// </summary>
		public RemoveRowException(string description) : base("RemoveRowException")
		{
			this.description = description;
			FormatException();
		}

		public RemoveRowException(string description, Exception innerException) :
			base("RemoveRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Only a call through a RemoveRowException reference reaches this version.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class RemoveTopologyRowException : DBAdapterException
	{
		/// <summary>
		/// Starts empty, so a parameterless instance has an empty description.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Base state, then the description, then FormatException to rebuild MessageText.
		/// </summary>
		protected RemoveTopologyRowException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public RemoveTopologyRowException() : base()
		{
		}

		public RemoveTopologyRowException(string description) : base("RemoveTopologyRowException")
		{
			this.description = description;
			FormatException();
		}

		public RemoveTopologyRowException(string description, Exception innerException) :
			base("RemoveTopologyRowException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Any text the base formatting leaves in MessageText is replaced here.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class SaveCustomAttributesDataException : DBAdapterException
	{
		/// <summary>
		/// Saved and restored under the key "description".
		/// </summary>
		private string description=String.Empty;

		protected SaveCustomAttributesDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public SaveCustomAttributesDataException() : base()
		{
		}

		/// <summary>
		/// new SaveCustomAttributesDataException("too long") ends with MessageText "too long".
		/// </summary>
		public SaveCustomAttributesDataException(string description) : base("SaveCustomAttributesDataException")
		{
			this.description = description;
			FormatException();
		}

		public SaveCustomAttributesDataException(string description, Exception innerException) :
			base("SaveCustomAttributesDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Base data first, then the description the serialization constructor reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class SaveDTMDataException : DBAdapterException
	{
		/// <summary>
		/// Stays empty for the parameterless constructor.
		/// </summary>
		private string description=String.Empty;

		protected SaveDTMDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public SaveDTMDataException() : base()
		{
		}

		public SaveDTMDataException(string description) : base("SaveDTMDataException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Like the description-only constructor, but the cause is kept as the inner exception.
		/// </summary>
		public SaveDTMDataException(string description, Exception innerException) :
			base("SaveDTMDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Runs after the description is set, so MessageText reflects it.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class SaveDataException : DBAdapterException
	{
		/// <summary>
		/// The description becomes MessageText once FormatException runs.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Restoring needs the "description" entry, or GetString throws.
		/// </summary>
		protected SaveDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		/// <summary>
		/// Without FormatException, MessageText keeps the base's value.
		/// </summary>
		public SaveDataException() : base()
		{
		}

		public SaveDataException(string description) : base("SaveDataException")
		{
			this.description = description;
			FormatException();
		}

		public SaveDataException(string description, Exception innerException) :
			base("SaveDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// The added entry is what lets the serialization constructor restore the description.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class SaveEngineeringDataException : DBAdapterException
	{
		/// <summary>
		/// Empty until a description is supplied or restored.
		/// </summary>
		private string description=String.Empty;

		protected SaveEngineeringDataException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public SaveEngineeringDataException() : base()
		{
		}

		/// <summary>
		/// The base always gets the class name, and the caller's text goes to MessageText.
		/// </summary>
		public SaveEngineeringDataException(string description) : base("SaveEngineeringDataException")
		{
			this.description = description;
			FormatException();
		}

		public SaveEngineeringDataException(string description, Exception innerException) :
			base("SaveEngineeringDataException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// Hides the base method, so constructors call it directly to apply the description.
		/// </summary>
		protected new void FormatException()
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

	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class WriteLocksHeldException : DBAdapterException
	{
		/// <summary>
		/// Default empty string, replaced by every constructor except the parameterless one.
		/// </summary>
		private string description=String.Empty;

		/// <summary>
		/// Reads back what GetObjectData stored and reformats MessageText from it.
		/// </summary>
		protected WriteLocksHeldException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public WriteLocksHeldException() : base()
		{
		}

		public WriteLocksHeldException(string description) : base("WriteLocksHeldException")
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// The cause goes to the base, and the description sets MessageText.
		/// </summary>
		public WriteLocksHeldException(string description, Exception innerException) :
			base("WriteLocksHeldException", innerException)
		{
			this.description = description;
			FormatException();
		}

		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Writes the description after the base entries so that it survives a round trip.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}


	/// <summary>
	/// Raised by the DB adapter; its message is the description it is made with.
	/// </summary>
	[Serializable()]
	public class KeyNotFoundException : DBAdapterException
	{
		/// <summary>
		/// Shares its name with System.Collections.Generic.KeyNotFoundException but derives from
		/// DBAdapterException, so a catch for the framework type does not catch this one.
		/// </summary>
		private string description=String.Empty;

		protected KeyNotFoundException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			description = info.GetString("description");
			FormatException();
		}

		public KeyNotFoundException() : base()
		{
		}

		/// <summary>
		/// new KeyNotFoundException("DTM ID") passes "KeyNotFoundException" to the base and sets
		/// MessageText to "DTM ID".
		/// </summary>
		public KeyNotFoundException(string description) : base("KeyNotFoundException")
		{
			this.description = description;
			FormatException();
		}

		public KeyNotFoundException(string description, Exception innerException) :
			base("KeyNotFoundException", innerException)
		{
			this.description = description;
			FormatException();
		}

		/// <summary>
		/// The description replaces the base's MessageText after the base formatting runs.
		/// </summary>
		protected new void FormatException()
		{
			base.FormatException();
			MessageText = description;
		}

		/// <summary>
		/// Stores the description under the key the serialization constructor reads back.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("description", description);
		}
	}
}
