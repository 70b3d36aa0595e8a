// Stand-in for the Syncfusion Windows Forms tools (not served): the menu items of the docking
// manager's context menu, written from the DDP callers. A popup menu is shown as a WinForms
// ContextMenuStrip; clicking an entry raises its item's Click.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
	/// <summary>A menu entry.</summary>
	public class BarItem
	{
		public event EventHandler Click;

		public BarItem()
		{
			Enabled = true;
			Visible = true;
		}

		public BarItem(string text)
			: this()
		{
			Text = text;
		}

		public string Text { get; set; }

		public bool Enabled { get; set; }

		public bool Visible { get; set; }

		public bool Checked { get; set; }

		/// <summary>Acts as if the user chose the entry.</summary>
		public void PerformClick()
		{
			if (Click != null)
			{
				Click(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>The entries of a menu.</summary>
	public class BarItems : CollectionBase
	{
		public BarItem this[int index]
		{
			get { return (BarItem)List[index]; }
		}

		public int Add(BarItem item)
		{
			return List.Add(item);
		}
	}

	/// <summary>An entry that holds further entries.</summary>
	public class ParentBarItem : BarItem
	{
		private readonly BarItems _items = new BarItems();

		public BarItems Items
		{
			get { return _items; }
		}
	}

	/// <summary>A popup menu made of the entries of its parent item.</summary>
	public class PopupMenu
	{
		public PopupMenu()
		{
			ParentBarItem = new ParentBarItem();
		}

		public ParentBarItem ParentBarItem { get; set; }

		/// <summary>Shows the visible entries at the screen point.</summary>
		public void ShowPopup(Point screenPoint)
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			foreach (BarItem item in ParentBarItem.Items)
			{
				if (!item.Visible)
				{
					continue;
				}
				BarItem target = item;
				ToolStripMenuItem entry = new ToolStripMenuItem(item.Text);
				entry.Enabled = item.Enabled;
				entry.Checked = item.Checked;
				entry.Click += delegate { target.PerformClick(); };
				strip.Items.Add(entry);
			}
			strip.Closed += delegate { strip.BeginInvoke((MethodInvoker)strip.Dispose); };
			strip.Show(screenPoint);
		}
	}
}
