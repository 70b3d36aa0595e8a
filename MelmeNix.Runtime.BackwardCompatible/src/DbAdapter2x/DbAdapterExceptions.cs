/*
 * One base exception for the database adapter and one subclass per failing operation, so callers
 * can catch a single kind of failure or all of them through DbAdapterException. Every class has
 * the same three constructors and adds no data: the message, the message with the exception that
 * caused it, and the protected serialization constructor, which [Serializable] exceptions need to
 * be rebuilt from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeNix.Runtime.BackwardCompatible.DbAdapter2x
{
	/// <summary>
	/// Base of the errors an FDT 2.x database adapter reports.
	/// </summary>
	[Serializable]
	public class DbAdapterException : Exception
	{
		/// <summary>
		/// The message is the only data; which operation failed is told by the type.
		/// </summary>
		public DbAdapterException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// The inner exception keeps the original failure, readable through InnerException.
		/// </summary>
		public DbAdapterException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Because no class adds fields, this constructor only hands info and context to Exception;
		/// a subclass that added fields would need to read them here and write them in
		/// GetObjectData.
		/// </summary>
		protected DbAdapterException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Like every subclass here it derives straight from DbAdapterException, so catching it does
	/// not catch its siblings, and a catch for it must come before one for the base.
	/// </summary>
	[Serializable]
	public class AcquireWriteLocksException : DbAdapterException
	{
		public AcquireWriteLocksException(string message)
			: base(message)
		{
		}

		public AcquireWriteLocksException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected AcquireWriteLocksException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// SerializableAttribute is not inherited, so each subclass carries its own; without it the
	/// type could not be serialized even though its base can.
	/// </summary>
	[Serializable]
	public class AddDTMRowException : DbAdapterException
	{
		public AddDTMRowException(string message)
			: base(message)
		{
		}

		public AddDTMRowException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected AddDTMRowException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class AddTopologyRowException : DbAdapterException
	{
		public AddTopologyRowException(string message)
			: base(message)
		{
		}

		public AddTopologyRowException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected AddTopologyRowException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class FlushDataException : DbAdapterException
	{
		public FlushDataException(string message)
			: base(message)
		{
		}

		public FlushDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected FlushDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// User code does not call the protected constructor; the serialization runtime finds it by
	/// reflection when rebuilding the exception.
	/// </summary>
	[Serializable]
	public class LoadCustomAttributesDataException : DbAdapterException
	{
		public LoadCustomAttributesDataException(string message)
			: base(message)
		{
		}

		public LoadCustomAttributesDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected LoadCustomAttributesDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class LoadDTMDataException : DbAdapterException
	{
		public LoadDTMDataException(string message)
			: base(message)
		{
		}

		public LoadDTMDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected LoadDTMDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// LoadDataException and SaveDataException share only DbAdapterException as base; code that
	/// handles both must catch each or the base.
	/// </summary>
	[Serializable]
	public class LoadDataException : DbAdapterException
	{
		public LoadDataException(string message)
			: base(message)
		{
		}

		public LoadDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected LoadDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class ReleaseWriteLockException : DbAdapterException
	{
		public ReleaseWriteLockException(string message)
			: base(message)
		{
		}

		public ReleaseWriteLockException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected ReleaseWriteLockException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class RemoveDTMRowException : DbAdapterException
	{
		public RemoveDTMRowException(string message)
			: base(message)
		{
		}

		public RemoveDTMRowException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected RemoveDTMRowException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class RemoveTopologyRowException : DbAdapterException
	{
		public RemoveTopologyRowException(string message)
			: base(message)
		{
		}

		public RemoveTopologyRowException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected RemoveTopologyRowException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class SaveCustomAttributesDataException : DbAdapterException
	{
		public SaveCustomAttributesDataException(string message)
			: base(message)
		{
		}

		public SaveCustomAttributesDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SaveCustomAttributesDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class SaveDTMDataException : DbAdapterException
	{
		public SaveDTMDataException(string message)
			: base(message)
		{
		}

		public SaveDTMDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SaveDTMDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	[Serializable]
	public class SaveDataException : DbAdapterException
	{
		public SaveDataException(string message)
			: base(message)
		{
		}

		public SaveDataException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SaveDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The classes are not sealed, so further subclasses may be derived and would also be caught as
	/// DbAdapterException.
	/// </summary>
	[Serializable]
	public class WriteLocksHeldException : DbAdapterException
	{
		public WriteLocksHeldException(string message)
			: base(message)
		{
		}

		public WriteLocksHeldException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected WriteLocksHeldException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
