// Stand-in for the DevComponents DotNetBar library (not served): the manager of a form's bars,
// written from the DDP callers. It keeps its bars, docks them into its four dock sites or floats
// them, keeps the customize palette and the context menus, and runs the customize dialog.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>Keeps the bars of a form and their dock sites.</summary>
	public class DotNetBarManager : Component
	{
		private readonly Bars _bars;
		private readonly ManagerItemsCollection _items = new ManagerItemsCollection();
		private readonly ManagerItemsCollection _contextMenus = new ManagerItemsCollection();
		private readonly Dictionary<BaseItem, int> _usage = new Dictionary<BaseItem, int>();
		private Form _parentForm;
		private DockSite _topDockSite;
		private DockSite _bottomDockSite;
		private DockSite _leftDockSite;
		private DockSite _rightDockSite;
		private eDotNetBarStyle _style = eDotNetBarStyle.OfficeXP;
		private bool _showToolTips = true;
		private frmCustomize _customizeForm;

		public event EndUserCustomizeEventHandler EndUserCustomize;
		public event EventHandler EnterCustomize;
		public event EventHandler ExitCustomize;

		/// <summary>Raised for each item whose customization the end user reset; the sender is the item.</summary>
		public event EventHandler ResetDefinition;

		public DotNetBarManager()
		{
			_bars = new Bars(this);
			AllowUserBarCustomize = true;
			ShowCustomizeContextMenu = true;
			ShowShortcutKeysInToolTips = true;
			PopupAnimation = ePopupAnimation.SystemDefault;
		}

		public DotNetBarManager(IContainer container)
			: this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		#region Properties

		public Bars Bars
		{
			get { return _bars; }
		}

		/// <summary>The customize palette: the items the end user can put onto bars.</summary>
		public ManagerItemsCollection Items
		{
			get { return _items; }
		}

		/// <summary>The popup menus, each a ButtonItem whose sub items make the menu.</summary>
		public ManagerItemsCollection ContextMenus
		{
			get { return _contextMenus; }
		}

		/// <summary>
		/// The form the bars belong to. A form without dock sites gets four new ones at its edges.
		/// </summary>
		public Form ParentForm
		{
			get { return _parentForm; }
			set
			{
				_parentForm = value;
				if (value == null)
				{
					return;
				}
				if (_topDockSite == null && _bottomDockSite == null && _leftDockSite == null && _rightDockSite == null)
				{
					LeftDockSite = new DockSite { Dock = DockStyle.Left };
					RightDockSite = new DockSite { Dock = DockStyle.Right };
					BottomDockSite = new DockSite { Dock = DockStyle.Bottom };
					TopDockSite = new DockSite { Dock = DockStyle.Top };
					// The sites go behind the form's other docked controls so they take the outer edges.
					foreach (DockSite site in new[] { _leftDockSite, _rightDockSite, _bottomDockSite, _topDockSite })
					{
						site.Size = Size.Empty;
						value.Controls.Add(site);
						site.SendToBack();
					}
				}
				foreach (Bar bar in _bars)
				{
					PlaceBar(bar);
				}
			}
		}

		public DockSite TopDockSite
		{
			get { return _topDockSite; }
			set { SetSite(ref _topDockSite, value); }
		}

		public DockSite BottomDockSite
		{
			get { return _bottomDockSite; }
			set { SetSite(ref _bottomDockSite, value); }
		}

		public DockSite LeftDockSite
		{
			get { return _leftDockSite; }
			set { SetSite(ref _leftDockSite, value); }
		}

		public DockSite RightDockSite
		{
			get { return _rightDockSite; }
			set { SetSite(ref _rightDockSite, value); }
		}

		public eDotNetBarStyle Style
		{
			get { return _style; }
			set
			{
				_style = value;
				foreach (Bar bar in _bars)
				{
					bar.Style = value;
				}
			}
		}

		public bool ThemeAware { get; set; }

		public ePopupAnimation PopupAnimation { get; set; }

		public bool AlwaysShowFullMenus { get; set; }

		public bool ShowFullMenusOnHover { get; set; }

		public bool ShowShortcutKeysInToolTips { get; set; }

		public bool ShowToolTips
		{
			get { return _showToolTips; }
			set
			{
				_showToolTips = value;
				foreach (Bar bar in _bars)
				{
					bar.Strip.ShowItemToolTips = value;
				}
			}
		}

		/// <summary>A right click on a bar or dock site shows the list of bars to show or hide.</summary>
		public bool ShowCustomizeContextMenu { get; set; }

		/// <summary>Whether the end user may open the customize dialog.</summary>
		public bool AllowUserBarCustomize { get; set; }

		public bool MdiSystemItemVisible { get; set; }

		/// <summary>While true, bars are not laid out when their items change.</summary>
		public bool SuspendLayout { get; set; }

		public ImageList Images { get; set; }

		public ImageList ImagesMedium { get; set; }

		public ImageList ImagesLarge { get; set; }

		/// <summary>The bar that holds the keyboard focus, or null.</summary>
		public Bar GetFocusedBar
		{
			get
			{
				foreach (Bar bar in _bars)
				{
					if (bar.ContainsFocus)
					{
						return bar;
					}
				}
				return null;
			}
		}

		#endregion

		#region Bars

		/// <summary>Creates the bar the end user asked for in the customize dialog.</summary>
		public virtual Bar CreateToolBar(string title)
		{
			return new Bar(title);
		}

		internal void BarAdded(Bar bar)
		{
			bar.Owner = this;
			bar.Style = _style;
			bar.Strip.ShowItemToolTips = _showToolTips;
			PlaceBar(bar);
		}

		internal void BarRemoved(Bar bar)
		{
			if (bar.Owner == this)
			{
				bar.Owner = null;
			}
			Control parent = bar.Parent;
			if (parent != null)
			{
				parent.Controls.Remove(bar);
			}
			if (bar.FloatingForm != null)
			{
				bar.FloatingForm.Dispose();
				bar.FloatingForm = null;
			}
			DockSite site = parent as DockSite;
			if (site != null)
			{
				site.RecalcLayout();
			}
		}

		/// <summary>Moves the bar to the dock site of its side, or into its own floating window.</summary>
		internal void PlaceBar(Bar bar)
		{
			if (bar.DockSide == eDockSide.None)
			{
				if (bar.FloatingForm == null)
				{
					bar.FloatingForm = new FloatingBarForm(bar);
					bar.FloatingForm.Location = bar.InitalFloatLocation;
				}
				FloatingBarForm form = bar.FloatingForm;
				if (_parentForm != null && form.Owner != _parentForm)
				{
					form.Owner = _parentForm;
				}
				if (bar.Parent != form)
				{
					DockSite oldSite = bar.Parent as DockSite;
					Size size = bar.Size;
					form.Controls.Add(bar);
					form.ClientSize = size;
					bar.Location = Point.Empty;
					if (oldSite != null)
					{
						oldSite.RecalcLayout();
					}
				}
				bar.RecalcSize();
				if (bar.Visible && (_parentForm == null || _parentForm.Visible))
				{
					form.Show();
				}
				return;
			}

			DockSite site = GetSite(bar.DockSide);
			// A docked menu bar is the form's menu: it takes the keyboard (Alt) and the system
			// menu and buttons of a maximised MDI child.
			if (bar.MenuBar && _parentForm != null && site != null)
			{
				_parentForm.MainMenuStrip = (MenuStrip)bar.Strip;
			}
			if (site == null || bar.Parent == site)
			{
				if (site != null)
				{
					site.RecalcLayout();
				}
				return;
			}
			FloatingBarForm floatingForm = bar.Parent as FloatingBarForm;
			DockSite previousSite = bar.Parent as DockSite;
			site.Controls.Add(bar);
			if (floatingForm != null)
			{
				floatingForm.Hide();
			}
			if (previousSite != null)
			{
				previousSite.RecalcLayout();
			}
			bar.RecalcLayout();
		}

		private DockSite GetSite(eDockSide side)
		{
			switch (side)
			{
				case eDockSide.Top:
					return _topDockSite;
				case eDockSide.Bottom:
					return _bottomDockSite;
				case eDockSide.Left:
					return _leftDockSite;
				case eDockSide.Right:
					return _rightDockSite;
				default:
					return null;
			}
		}

		private void SetSite(ref DockSite field, DockSite value)
		{
			if (field == value)
			{
				return;
			}
			if (field != null && field.Owner == this)
			{
				field.Owner = null;
			}
			field = value;
			if (value != null)
			{
				value.Owner = this;
			}
		}

		/// <summary>Shows the list of bars, each checked while it is visible; a click shows or hides it.</summary>
		internal void ShowBarsContextMenu(Point screenPoint)
		{
			if (!ShowCustomizeContextMenu)
			{
				return;
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (Bar bar in _bars)
			{
				if (!bar.CanHide || bar.MenuBar || string.IsNullOrEmpty(bar.Text))
				{
					continue;
				}
				Bar target = bar;
				ToolStripMenuItem entry = new ToolStripMenuItem(bar.Text);
				entry.Checked = bar.Visible;
				entry.Click += delegate { target.SetVisibleByUser(!target.Visible); };
				menu.Items.Add(entry);
			}
			if (AllowUserBarCustomize)
			{
				if (menu.Items.Count > 0)
				{
					menu.Items.Add(new ToolStripSeparator());
				}
				ToolStripMenuItem customize = new ToolStripMenuItem(BarFunctionsAccessor.GetString("CustomizeEntry"));
				customize.Click += delegate { Customize(); };
				menu.Items.Add(customize);
			}
			if (menu.Items.Count == 0)
			{
				menu.Dispose();
				return;
			}
			menu.Closed += delegate { menu.BeginInvoke((MethodInvoker)menu.Dispose); };
			menu.Show(screenPoint);
		}

		/// <summary>Lays the bars out again after an MDI child closed.</summary>
		public void HandleMdiChildHasClosed(Form mdiChild)
		{
			foreach (Bar bar in _bars)
			{
				if (bar.MenuBar)
				{
					bar.RecalcLayout();
				}
			}
		}

		#endregion

		#region Usage data

		internal void CountUsage(BaseItem item)
		{
			int count;
			_usage.TryGetValue(item, out count);
			_usage[item] = count + 1;
		}

		/// <summary>Forgets how often the end user used each item.</summary>
		public void ResetUsageData()
		{
			_usage.Clear();
		}

		#endregion

		#region Customize

		/// <summary>Opens the customize dialog: EnterCustomize now, ExitCustomize when it closes.</summary>
		public void Customize()
		{
			if (!AllowUserBarCustomize || _customizeForm != null)
			{
				return;
			}
			if (EnterCustomize != null)
			{
				EnterCustomize(this, EventArgs.Empty);
			}
			_customizeForm = new frmCustomize(this);
			_customizeForm.FormClosed += HandleCustomizeFormClosed;
			if (_parentForm != null)
			{
				_customizeForm.Show(_parentForm);
			}
			else
			{
				_customizeForm.Show();
			}
		}

		private void HandleCustomizeFormClosed(object sender, FormClosedEventArgs e)
		{
			_customizeForm.FormClosed -= HandleCustomizeFormClosed;
			_customizeForm = null;
			if (ExitCustomize != null)
			{
				ExitCustomize(this, EventArgs.Empty);
			}
		}

		internal void RaiseEndUserCustomize(object sender, eEndUserCustomizeAction action)
		{
			if (EndUserCustomize != null)
			{
				EndUserCustomize(sender, new EndUserCustomizeEventArgs(action));
			}
		}

		internal void RaiseResetDefinition(BaseItem item)
		{
			if (ResetDefinition != null)
			{
				ResetDefinition(item, EventArgs.Empty);
			}
			foreach (BaseItem child in item.SubItems)
			{
				RaiseResetDefinition(child);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_customizeForm != null)
				{
					_customizeForm.Close();
				}
				foreach (Bar bar in _bars)
				{
					if (bar.FloatingForm != null)
					{
						bar.FloatingForm.Dispose();
						bar.FloatingForm = null;
					}
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The library's own texts (the customize entries), in English. ResetResourceManager forgets
	/// the texts handed out, so the next reads take them anew.
	/// </summary>
	public static class BarFunctionsAccessor
	{
		private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
		{
			{ "CustomizeEntry", "Customize..." },
			{ "CustomizeTooltip", "Toolbar Options" },
			{ "CustomizeTitle", "Customize" },
			{ "CustomizeBars", "Toolbars" },
			{ "CustomizeCommands", "Commands" },
			{ "CustomizeNew", "New..." },
			{ "CustomizeDelete", "Delete" },
			{ "CustomizeReset", "Reset" },
			{ "CustomizeAdd", "Add to toolbar" },
			{ "CustomizeClose", "Close" },
			{ "CustomizeNewBarName", "Custom" }
		};

		private static Dictionary<string, string> _cache = new Dictionary<string, string>();

		/// <summary>The text under the key.</summary>
		public static string GetString(string key)
		{
			string text;
			if (!_cache.TryGetValue(key, out text))
			{
				text = Defaults.ContainsKey(key) ? Defaults[key] : key;
				_cache[key] = text;
			}
			return text;
		}

		/// <summary>Forgets the texts read so far, so they follow a new UI culture.</summary>
		public static void ResetResourceManager()
		{
			_cache = new Dictionary<string, string>();
		}
	}
}
