// Stand-in for the DevComponents DotNetBar library (not served): the item, shortcut and bar
// collections, written from the DDP callers.
using System;
using System.Collections;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// The child items of an item (or of a bar's root item). Adding an item makes the owner its
	/// parent; the owner is told before the ItemAdded and after the ItemRemoved events fire.
	/// </summary>
	public class SubItemsCollection : CollectionBase
	{
		private readonly BaseItem _owner;

		public event ItemAdded ItemAdded;
		public event ItemRemoved ItemRemoved;

		public SubItemsCollection(BaseItem owner)
		{
			_owner = owner;
		}

		public BaseItem this[int index]
		{
			get { return (BaseItem)List[index]; }
		}

		/// <summary>The first item with this name, or null.</summary>
		public BaseItem this[string name]
		{
			get
			{
				int index = IndexOf(name);
				return index < 0 ? null : this[index];
			}
		}

		public int Add(BaseItem item)
		{
			return List.Add(item);
		}

		public void Insert(int index, BaseItem item)
		{
			List.Insert(index, item);
		}

		public void Remove(BaseItem item)
		{
			List.Remove(item);
		}

		public void Remove(string name)
		{
			int index = IndexOf(name);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		public bool Contains(BaseItem item)
		{
			return List.Contains(item);
		}

		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		public int IndexOf(BaseItem item)
		{
			return List.IndexOf(item);
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is BaseItem))
			{
				throw new ArgumentException("Only items can be added.", "value");
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			BaseItem item = (BaseItem)value;
			item.SetParent(_owner);
			_owner.ItemAddedInternal(item);
			if (ItemAdded != null)
			{
				ItemAdded(item);
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			ItemRemovedInternal((BaseItem)value);
		}

		protected override void OnClear()
		{
			// The items are kept aside so that each one is detached and reported after the clear.
			_cleared = new ArrayList(InnerList);
			base.OnClear();
		}

		private ArrayList _cleared;

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			ArrayList cleared = _cleared;
			_cleared = null;
			if (cleared != null)
			{
				foreach (BaseItem item in cleared)
				{
					ItemRemovedInternal(item);
				}
			}
		}

		private void ItemRemovedInternal(BaseItem item)
		{
			if (item.Parent == _owner)
			{
				item.SetParent(null);
			}
			_owner.ItemRemovedInternal(item);
			if (ItemRemoved != null)
			{
				ItemRemoved(item);
			}
		}
	}

	/// <summary>The shortcut keys of an item; the first one is shown next to its text.</summary>
	public class ShortcutsCollection : CollectionBase
	{
		private readonly BaseItem _owner;

		public ShortcutsCollection(BaseItem owner)
		{
			_owner = owner;
		}

		public Keys this[int index]
		{
			get { return (Keys)List[index]; }
		}

		public int Add(Keys key)
		{
			return List.Add(key);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			_owner.Refresh();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			_owner.Refresh();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			_owner.Refresh();
		}
	}

	/// <summary>The bars of a manager: adding one gives it the manager as owner and docks it.</summary>
	public class Bars : CollectionBase
	{
		private readonly DotNetBarManager _owner;

		public Bars(DotNetBarManager owner)
		{
			_owner = owner;
		}

		public Bar this[int index]
		{
			get { return (Bar)List[index]; }
		}

		public Bar this[string name]
		{
			get
			{
				foreach (Bar bar in List)
				{
					if (bar.Name == name)
					{
						return bar;
					}
				}
				return null;
			}
		}

		public int Add(Bar bar)
		{
			return List.Add(bar);
		}

		public void Remove(Bar bar)
		{
			List.Remove(bar);
		}

		public bool Contains(Bar bar)
		{
			return List.Contains(bar);
		}

		public int IndexOf(Bar bar)
		{
			return List.IndexOf(bar);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			_owner.BarAdded((Bar)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			_owner.BarRemoved((Bar)value);
		}

		protected override void OnClear()
		{
			foreach (Bar bar in new ArrayList(InnerList))
			{
				_owner.BarRemoved(bar);
			}
			base.OnClear();
		}
	}

	/// <summary>
	/// Items kept by a manager under their names: the customize palette and the context menus.
	/// </summary>
	public class ManagerItemsCollection : CollectionBase
	{
		public BaseItem this[int index]
		{
			get { return (BaseItem)List[index]; }
		}

		public BaseItem this[string name]
		{
			get
			{
				foreach (BaseItem item in List)
				{
					if (item.Name == name)
					{
						return item;
					}
				}
				return null;
			}
		}

		public int Add(BaseItem item)
		{
			return List.Add(item);
		}

		public void Remove(BaseItem item)
		{
			List.Remove(item);
		}

		public bool Contains(BaseItem item)
		{
			return List.Contains(item);
		}

		public bool Contains(string name)
		{
			return this[name] != null;
		}
	}
}
