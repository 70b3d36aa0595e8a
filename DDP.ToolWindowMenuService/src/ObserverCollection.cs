using System.Collections.Specialized;

namespace Callalor.DDP.ToolWindowMenuService
{
	/// <summary>
	/// Summary description for ObserverCollection.
	/// </summary>
	internal class ObserverCollection : NameObjectCollectionBase
	{

		/// <summary>
		/// Adds the observer under the specified id.
		/// </summary>
		/// <param name="observer"></param>
		/// <param name="id"></param>
		public void Add(ToolWindowObserver observer, string id )
		{
			// Observers are keyed by their ID string, so GetItem and Remove look them up by that
			// string.
			BaseAdd(id, observer);
		}


		/// <summary>
		/// Removes the observer with the specified id.
		/// </summary>
		/// <param name="id"></param>
		public void Remove(string id)
		{
			BaseRemove(id);
		}

		public void ClearAll()
		{
			BaseClear();
		}

		public ToolWindowObserver GetItem(string id)
		{
			return BaseGet(id) as ToolWindowObserver;
		}

		/// <summary>
		/// Positional access returns null for an entry that is not a ToolWindowObserver.
		/// </summary>
		public ToolWindowObserver this[int i] => BaseGet(i) as ToolWindowObserver;
	}
}
