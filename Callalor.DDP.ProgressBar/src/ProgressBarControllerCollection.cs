/*
 * Name-keyed store of controllers built on NameObjectCollectionBase, whose default comparer treats
 * names case-insensitively. Lookups return the entry as IProgressBar, or null when the name is
 * absent.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Callalor.DDP.ProgressBar
{
	internal class ProgressBarControllerCollection : NameObjectCollectionBase
	{
		public void Add(string name, ProgressBarController controller)
		{
			this.BaseAdd(name, controller);
		}

		public IProgressBar Get(string name)
		{
			return BaseGet(name) as IProgressBar;
		}

		public IProgressBar this[int index]
		{
			get
			{
				return BaseGet(index) as IProgressBar;
			}
		}

		public void ClearAll()
		{
			BaseClear();
		}

		public void Delete(string name)
		{
			BaseRemove(name);
		}

		public bool IsSynchronized
		{
			get
			{
				return ((ICollection)this).IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				// The collection itself serves as the lock object.
				return this;
			}
		}
	}
}
