/*
 * Stores service objects by string id in a name-object collection. Every operation locks on the
 * collection instance, so calls from several threads do not interleave.
 */
using System.Collections.Specialized;

namespace Callalor.DDP.FoundationObjects.Services
{
	class ServiceCollection : System.Collections.Specialized.NameObjectCollectionBase
	{
		public ServiceCollection()
		{
		}

		// Members
		public void AddService(string id, object service)
		{
			lock (this)
			{
				// BaseSet replaces the object of an existing id instead of adding a duplicate.
				BaseSet(id, service);
			}
		}

		public object GetService(string id)
		{
			lock (this)
			{
				return BaseGet(id);
			}
		}

		public void DeleteService(string id)
		{
			lock (this)
			{
				BaseRemove(id);
			}
		}

		public void DeleteAllServices()
		{
			lock (this)
			{
				BaseClear();
			}
		}

		// Indexer
		public object this [int index]
		{
			get
			{
				lock (this)
				{
					// Note base class(es) handle all error exceptions
					return BaseGet(index);
				}
			}
		}
	}
}
