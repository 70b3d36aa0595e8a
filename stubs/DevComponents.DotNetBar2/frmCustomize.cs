// Stand-in for the DevComponents DotNetBar library (not served): the customize dialog, written
// from the DDP callers. It lists the bars (shown or hidden by their check boxes), creates and
// deletes custom bars, resets a bar's items, and puts copies of palette items onto a bar; each
// change reaches the manager's EndUserCustomize and ResetDefinition events.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>The dialog the end user customizes the bars of a manager with.</summary>
	public class frmCustomize : Form
	{
		private readonly DotNetBarManager _manager;
		private readonly CheckedListBox _barList = new CheckedListBox();
		private readonly ListBox _commandList = new ListBox();
		private bool _filling;

		public frmCustomize(DotNetBarManager manager)
		{
			_manager = manager;
			Text = BarFunctionsAccessor.GetString("CustomizeTitle");
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(520, 320);

			Label barsLabel = new Label { Text = BarFunctionsAccessor.GetString("CustomizeBars"), Location = new Point(8, 8), AutoSize = true };
			_barList.Location = new Point(8, 28);
			_barList.Size = new Size(200, 240);
			_barList.CheckOnClick = true;
			_barList.ItemCheck += HandleBarItemCheck;

			Label commandsLabel = new Label { Text = BarFunctionsAccessor.GetString("CustomizeCommands"), Location = new Point(312, 8), AutoSize = true };
			_commandList.Location = new Point(312, 28);
			_commandList.Size = new Size(200, 240);

			Button newButton = CreateButton("CustomizeNew", new Point(216, 28), HandleNewBar);
			Button deleteButton = CreateButton("CustomizeDelete", new Point(216, 60), HandleDeleteBar);
			Button resetButton = CreateButton("CustomizeReset", new Point(216, 92), HandleResetBar);
			Button addButton = CreateButton("CustomizeAdd", new Point(216, 124), HandleAddItem);
			Button closeButton = CreateButton("CustomizeClose", new Point(432, 284), delegate { Close(); });

			Controls.AddRange(new Control[] { barsLabel, _barList, commandsLabel, _commandList, newButton, deleteButton, resetButton, addButton, closeButton });
			CancelButton = closeButton;
			FillLists();
		}

		private static Button CreateButton(string textKey, Point location, EventHandler handler)
		{
			Button button = new Button { Text = BarFunctionsAccessor.GetString(textKey), Location = location, Size = new Size(88, 26) };
			button.Click += handler;
			return button;
		}

		private void FillLists()
		{
			_filling = true;
			_barList.Items.Clear();
			foreach (Bar bar in _manager.Bars)
			{
				_barList.Items.Add(new BarEntry(bar), bar.Visible);
			}
			_filling = false;

			_commandList.Items.Clear();
			foreach (BaseItem item in _manager.Items)
			{
				_commandList.Items.Add(new ItemEntry(item));
			}
		}

		private Bar SelectedBar
		{
			get
			{
				BarEntry entry = _barList.SelectedItem as BarEntry;
				return entry == null ? null : entry.Bar;
			}
		}

		private void HandleBarItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (_filling)
			{
				return;
			}
			Bar bar = ((BarEntry)_barList.Items[e.Index]).Bar;
			bar.SetVisibleByUser(e.NewValue == CheckState.Checked);
		}

		private void HandleNewBar(object sender, EventArgs e)
		{
			Bar bar = _manager.CreateToolBar(BarFunctionsAccessor.GetString("CustomizeNewBarName"));
			bar.CustomBar = true;
			bar.DockLine = _manager.Bars.Count;
			_manager.Bars.Add(bar);
			bar.DockSide = eDockSide.Top;
			bar.Visible = true;
			_manager.RaiseEndUserCustomize(bar, eEndUserCustomizeAction.NewBarCreated);
			FillLists();
		}

		private void HandleDeleteBar(object sender, EventArgs e)
		{
			Bar bar = SelectedBar;
			if (bar == null || !bar.CustomBar)
			{
				return;
			}
			_manager.RaiseEndUserCustomize(bar, eEndUserCustomizeAction.BarUserDeleted);
			_manager.Bars.Remove(bar);
			bar.Dispose();
			FillLists();
		}

		private void HandleResetBar(object sender, EventArgs e)
		{
			Bar bar = SelectedBar;
			if (bar == null)
			{
				return;
			}
			foreach (BaseItem item in bar.Items)
			{
				_manager.RaiseResetDefinition(item);
			}
			bar.RecalcLayout();
		}

		/// <summary>A copy of the chosen palette item goes to the end of the chosen bar.</summary>
		private void HandleAddItem(object sender, EventArgs e)
		{
			Bar bar = SelectedBar;
			ItemEntry entry = _commandList.SelectedItem as ItemEntry;
			if (bar == null || entry == null)
			{
				return;
			}
			BaseItem copy = entry.Item.Copy();
			copy.Visible = true;
			copy.Enabled = true;
			int index = bar.Items.Count;
			// The customize item stays the last one on the bar.
			if (index > 0 && bar.Items[index - 1] is CustomizeItem)
			{
				index--;
			}
			bar.Items.Insert(index, copy);
			_manager.RaiseEndUserCustomize(copy, eEndUserCustomizeAction.ItemInserted);
			bar.RecalcLayout();
		}

		private sealed class BarEntry
		{
			internal BarEntry(Bar bar)
			{
				Bar = bar;
			}

			internal Bar Bar { get; private set; }

			public override string ToString()
			{
				return string.IsNullOrEmpty(Bar.Text) ? Bar.Name : Bar.Text;
			}
		}

		private sealed class ItemEntry
		{
			internal ItemEntry(BaseItem item)
			{
				Item = item;
			}

			internal BaseItem Item { get; private set; }

			public override string ToString()
			{
				string text = Item.Text.Replace("&", string.Empty);
				return string.IsNullOrEmpty(Item.Category) ? text : Item.Category + ": " + text;
			}
		}
	}
}
