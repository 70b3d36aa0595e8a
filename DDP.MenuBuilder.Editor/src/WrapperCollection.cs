/*
 * Stores DDPWrapper objects keyed by each wrapper's GetName(); lookups by name or index cast the
 * entry back to DDPWrapper.
 */
using System.Collections.Specialized;

namespace Callalor.DDP.DDPMenuEditor
{
	public class WrapperCollection : NameObjectCollectionBase
	{
		public void Add(DDPWrapper obj)
		{
			// Duplicate names are allowed: Get(name) returns the first match and Delete removes
			// every match.
			BaseAdd(obj.GetName(), obj);
		}

		public DDPWrapper Get(string name)
		{
			return BaseGet(name) as DDPWrapper;
		}

		public DDPWrapper this[int index]
		{
			get
			{
				return BaseGet(index) as DDPWrapper;
			}
		}

		public DDPWrapper Get(int index)
		{
			return BaseGet(index) as DDPWrapper;
		}

		public void Clear()
		{
			BaseClear();
		}

		public void Delete(string name)
		{
			BaseRemove(name);
		}

		public void Delete(DDPWrapper wrapper)
		{
			BaseRemove(wrapper.GetName());
		}
	}
}
