// Stand-in for the DevComponents DotNetBar library (not served): the base of all bar and menu
// items, written from the DDP callers. An item is shown as a WinForms ToolStripItem (its view)
// on the bar or in the popup that holds it; a click on the view reaches OnClick and Click.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>An item of a bar, a menu or a popup, with its sub items.</summary>
	public class BaseItem : Component
	{
		private string _name = string.Empty;
		private string _text = string.Empty;
		private bool _visible = true;
		private bool _enabled = true;
		private bool _beginGroup;
		private bool _expanded;
		private BaseItem _parent;
		private readonly SubItemsCollection _subItems;
		private readonly ShortcutsCollection _shortcuts;
		private ToolStripItem _view;
		private ToolStripItem _separatorView;

		/// <summary>The bounds of the item where it is shown (its view), in its container.</summary>
		protected Rectangle m_Rect;

		/// <summary>Set on the root item of a bar or a popup: the control that shows the items.</summary>
		internal object ExplicitContainer;

		public event EventHandler Click;
		public event EventHandler ExpandChange;
		public event EventHandler TextChanged;
		public event MouseEventHandler MouseDown;
		public event MouseEventHandler MouseUp;
		public event MouseEventHandler MouseMove;
		public event EventHandler MouseEnter;
		public event EventHandler MouseLeave;
		public event EventHandler MouseHover;

		public BaseItem()
		{
			_subItems = new SubItemsCollection(this);
			_shortcuts = new ShortcutsCollection(this);
			Style = eDotNetBarStyle.OfficeXP;
			CanCustomize = true;
			AutoCollapseOnClick = true;
		}

		public BaseItem(string name)
			: this()
		{
			_name = name ?? string.Empty;
		}

		public BaseItem(string name, string text)
			: this(name)
		{
			_text = text ?? string.Empty;
		}

		#region Properties

		public string Name
		{
			get { return _name; }
			set { _name = value ?? string.Empty; }
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				value = value ?? string.Empty;
				if (_text == value)
				{
					return;
				}
				_text = value;
				OnTextChanged();
				Refresh();
			}
		}

		public virtual bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
				{
					return;
				}
				_visible = value;
				Refresh();
				if (_parent != null)
				{
					_parent.SubItemSizeChanged(this);
				}
			}
		}

		public virtual bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				Refresh();
			}
		}

		/// <summary>True when a separator is drawn before the item.</summary>
		public virtual bool BeginGroup
		{
			get { return _beginGroup; }
			set
			{
				if (_beginGroup == value)
				{
					return;
				}
				_beginGroup = value;
				Refresh();
			}
		}

		/// <summary>Whether BeginGroup was set to stand for a separator item before this one.</summary>
		public bool SeparatorSet { get; set; }

		/// <summary>The item's own BeginGroup value, kept while SeparatorSet overrides it.</summary>
		public bool SeparatorBeginGroup { get; set; }

		public object Tag { get; set; }

		public string Tooltip { get; set; }

		public string Description { get; set; }

		public string Category { get; set; }

		public bool CanCustomize { get; set; }

		public bool AutoCollapseOnClick { get; set; }

		public eDotNetBarStyle Style { get; set; }

		public bool ThemeAware { get; set; }

		/// <summary>While true, changes to the sub items are not laid out.</summary>
		public bool SuspendLayout { get; set; }

		public BaseItem Parent
		{
			get { return _parent; }
		}

		public SubItemsCollection SubItems
		{
			get { return _subItems; }
		}

		public ShortcutsCollection Shortcuts
		{
			get { return _shortcuts; }
		}

		/// <summary>
		/// The control that shows the item: its bar when it sits on a bar, the open popup of its
		/// parent when it sits in a menu, else whatever shows its parent.
		/// </summary>
		public object ContainerControl
		{
			get
			{
				if (ExplicitContainer != null)
				{
					return ExplicitContainer;
				}
				if (_parent == null)
				{
					return null;
				}
				if (_parent.ExplicitContainer == null && _parent.Expanded && _parent.OpenPopup != null)
				{
					return _parent.OpenPopup;
				}
				return _parent.ContainerControl;
			}
		}

		/// <summary>True when the item sits directly on a bar.</summary>
		public bool IsOnBar
		{
			get { return _parent != null && _parent.ExplicitContainer is Bar; }
		}

		/// <summary>True while the item's popup is open.</summary>
		public virtual bool Expanded
		{
			get { return _expanded; }
			set
			{
				if (_expanded == value)
				{
					return;
				}
				if (value)
				{
					OnBeforeExpandChange();
				}
				_expanded = value;
				ApplyExpanded(value);
				OnExpandChange();
			}
		}

		/// <summary>The popup that shows the sub items while the item is expanded.</summary>
		internal virtual Control OpenPopup
		{
			get { return null; }
		}

		/// <summary>The WinForms item that shows this item, or null while it is not shown.</summary>
		internal ToolStripItem View
		{
			get { return _view; }
		}

		#endregion

		#region Overridables

		/// <summary>Makes a new item of the same kind with the same properties.</summary>
		public virtual BaseItem Copy()
		{
			BaseItem copy = (BaseItem)Activator.CreateInstance(GetType());
			CopyToItem(copy);
			return copy;
		}

		protected virtual void CopyToItem(BaseItem copy)
		{
			copy.Name = Name;
			copy.Text = Text;
			copy.Visible = Visible;
			copy.Enabled = Enabled;
			copy.BeginGroup = BeginGroup;
			copy.Tooltip = Tooltip;
			copy.Description = Description;
			copy.Category = Category;
			copy.Style = Style;
			foreach (Keys key in Shortcuts)
			{
				copy.Shortcuts.Add(key);
			}
			foreach (BaseItem child in SubItems)
			{
				copy.SubItems.Add(child.Copy());
			}
		}

		/// <summary>Sets the parent; called by the sub items collection that takes the item.</summary>
		public virtual void SetParent(BaseItem parent)
		{
			_parent = parent;
		}

		/// <summary>Raises Click; called when the user clicks the item's view.</summary>
		protected virtual void OnClick()
		{
			if (Click != null)
			{
				Click(this, EventArgs.Empty);
			}
		}

		protected virtual void OnTextChanged()
		{
			if (TextChanged != null)
			{
				TextChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Called before the item expands, so the sub items can be filled.</summary>
		protected virtual void OnBeforeExpandChange()
		{
		}

		protected virtual void OnExpandChange()
		{
			if (ExpandChange != null)
			{
				ExpandChange(this, EventArgs.Empty);
			}
		}

		protected virtual void OnItemAdded(BaseItem item)
		{
		}

		protected virtual void OnAfterItemRemoved(BaseItem item)
		{
		}

		/// <summary>Called when a sub item changed its size or visibility.</summary>
		public virtual void SubItemSizeChanged(BaseItem objChildItem)
		{
			RefreshChildViews();
		}

		public virtual void InternalMouseDown(MouseEventArgs objArg)
		{
			if (MouseDown != null)
			{
				MouseDown(this, objArg);
			}
		}

		public virtual void InternalMouseUp(MouseEventArgs objArg)
		{
			if (MouseUp != null)
			{
				MouseUp(this, objArg);
			}
		}

		public virtual void InternalMouseMove(MouseEventArgs objArg)
		{
			if (MouseMove != null)
			{
				MouseMove(this, objArg);
			}
		}

		public virtual void InternalMouseEnter()
		{
			if (MouseEnter != null)
			{
				MouseEnter(this, EventArgs.Empty);
			}
		}

		public virtual void InternalMouseLeave()
		{
			if (_view != null)
			{
				_view.ToolTipText = null;
			}
			if (MouseLeave != null)
			{
				MouseLeave(this, EventArgs.Empty);
			}
		}

		public virtual void InternalMouseHover()
		{
			if (MouseHover != null)
			{
				MouseHover(this, EventArgs.Empty);
			}
			ShowToolTip();
		}

		/// <summary>Shows the item's tooltip on its view.</summary>
		public virtual void ShowToolTip()
		{
			if (_view == null || string.IsNullOrEmpty(Tooltip))
			{
				return;
			}
			DotNetBarManager manager = FindManager();
			if (manager != null && !manager.ShowToolTips)
			{
				return;
			}
			string text = Tooltip;
			if (manager != null && manager.ShowShortcutKeysInToolTips && Shortcuts.Count > 0)
			{
				text += " (" + new KeysConverter().ConvertToString(Shortcuts[0]) + ")";
			}
			_view.ToolTipText = text;
		}

		/// <summary>Updates the item's view after a property change.</summary>
		public virtual void Refresh()
		{
			if (_view != null)
			{
				UpdateView(_view);
				if (_view.Owner != null)
				{
					_view.Owner.Invalidate();
				}
			}
			if (_separatorView != null)
			{
				_separatorView.Available = _visible && _beginGroup;
			}
			UpdateRect();
		}

		/// <summary>Lays the item out again.</summary>
		public virtual void RecalcSize()
		{
			if (_view != null && _view.Owner != null)
			{
				_view.Owner.PerformLayout();
			}
			UpdateRect();
		}

		#endregion

		#region Click and expansion from outside

		/// <summary>Acts as if the user clicked the item.</summary>
		public void RaiseClick()
		{
			DotNetBarManager manager = FindManager();
			if (manager != null)
			{
				manager.CountUsage(this);
			}
			OnClick();
		}

		/// <summary>Opens or closes the item's view to match the Expanded state.</summary>
		internal virtual void ApplyExpanded(bool expanded)
		{
		}

		/// <summary>Sets the expanded state when the view opened or closed by itself.</summary>
		internal void SetExpandedFromView(bool expanded)
		{
			if (_expanded == expanded)
			{
				return;
			}
			if (expanded)
			{
				OnBeforeExpandChange();
			}
			_expanded = expanded;
			OnExpandChange();
		}

		#endregion

		#region Internals used by the collections, bars and popups

		internal void ItemAddedInternal(BaseItem item)
		{
			OnItemAdded(item);
			if (!SuspendLayout)
			{
				RefreshChildViews();
			}
		}

		internal void ItemRemovedInternal(BaseItem item)
		{
			item.DetachView();
			OnAfterItemRemoved(item);
			if (!SuspendLayout)
			{
				RefreshChildViews();
			}
		}

		/// <summary>Rebuilds whatever shows the sub items (a bar or an open popup).</summary>
		internal virtual void RefreshChildViews()
		{
			Bar bar = ExplicitContainer as Bar;
			if (bar != null)
			{
				bar.InvalidateItems();
			}
		}

		internal DotNetBarManager FindManager()
		{
			BaseItem item = this;
			while (item._parent != null)
			{
				item = item._parent;
			}
			Bar bar = item.ExplicitContainer as Bar;
			if (bar != null)
			{
				return bar.Owner as DotNetBarManager;
			}
			return item.ExplicitContainer as DotNetBarManager;
		}

		/// <summary>
		/// Creates the view of the item: a menu entry inside menus and on a menu bar, else a
		/// button (a drop-down button when it has sub items).
		/// </summary>
		internal virtual ToolStripItem CreateView(bool inMenu)
		{
			if (inMenu)
			{
				return new ToolStripMenuItem();
			}
			return new ToolStripButton();
		}

		/// <summary>Copies the item's properties onto its view.</summary>
		internal virtual void UpdateView(ToolStripItem view)
		{
			view.Text = _text;
			view.Available = _visible;
			view.Enabled = _enabled;
			ToolStripMenuItem menuItem = view as ToolStripMenuItem;
			if (menuItem != null && _shortcuts.Count > 0)
			{
				menuItem.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(_shortcuts[0]);
			}
		}

		/// <summary>Builds the item's view (and the separator before it) into the given list.</summary>
		internal void BuildView(ToolStripItemCollection target, bool inMenu, bool firstShown)
		{
			DetachView();
			_separatorView = new ToolStripSeparator();
			_separatorView.Available = _visible && _beginGroup && !firstShown;
			target.Add(_separatorView);

			ToolStripItem view = CreateView(inMenu);
			view.Tag = this;
			view.Click += HandleViewClick;
			view.MouseDown += HandleViewMouseDown;
			view.MouseUp += HandleViewMouseUp;
			view.MouseMove += HandleViewMouseMove;
			view.MouseEnter += HandleViewMouseEnter;
			view.MouseLeave += HandleViewMouseLeave;
			view.MouseHover += HandleViewMouseHover;
			_view = view;
			UpdateView(view);
			target.Add(view);
			ViewCreated(view);
			UpdateRect();
		}

		/// <summary>Lets an item fill its new view (sub items, hosted controls).</summary>
		internal virtual void ViewCreated(ToolStripItem view)
		{
		}

		internal virtual void DetachView()
		{
			if (_view != null)
			{
				_view.Click -= HandleViewClick;
				_view.MouseDown -= HandleViewMouseDown;
				_view.MouseUp -= HandleViewMouseUp;
				_view.MouseMove -= HandleViewMouseMove;
				_view.MouseEnter -= HandleViewMouseEnter;
				_view.MouseLeave -= HandleViewMouseLeave;
				_view.MouseHover -= HandleViewMouseHover;
				if (_view.Owner != null)
				{
					_view.Owner.Items.Remove(_view);
				}
				_view.Tag = null;
				_view = null;
			}
			if (_separatorView != null)
			{
				if (_separatorView.Owner != null)
				{
					_separatorView.Owner.Items.Remove(_separatorView);
				}
				_separatorView = null;
			}
		}

		/// <summary>Fills a menu with the views of the sub items.</summary>
		internal void BuildChildViews(ToolStripItemCollection target)
		{
			bool first = true;
			foreach (BaseItem child in _subItems)
			{
				child.BuildView(target, true, first);
				if (child.Visible)
				{
					first = false;
				}
			}
		}

		private void UpdateRect()
		{
			m_Rect = _view != null ? _view.Bounds : Rectangle.Empty;
		}

		private void HandleViewClick(object sender, EventArgs e)
		{
			RaiseClick();
		}

		private void HandleViewMouseDown(object sender, MouseEventArgs e)
		{
			InternalMouseDown(e);
		}

		private void HandleViewMouseUp(object sender, MouseEventArgs e)
		{
			InternalMouseUp(e);
		}

		private void HandleViewMouseMove(object sender, MouseEventArgs e)
		{
			InternalMouseMove(e);
		}

		private void HandleViewMouseEnter(object sender, EventArgs e)
		{
			InternalMouseEnter();
		}

		private void HandleViewMouseLeave(object sender, EventArgs e)
		{
			InternalMouseLeave();
		}

		private void HandleViewMouseHover(object sender, EventArgs e)
		{
			InternalMouseHover();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachView();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The invisible root item of a bar or a popup, whose sub items are shown there.</summary>
	internal class GenericItemContainer : BaseItem
	{
		internal GenericItemContainer(object container)
		{
			ExplicitContainer = container;
		}
	}
}
