// Stand-in for the DevComponents DotNetBar library (not served): a bar (toolbar or menu bar),
// written from the DDP callers. A bar is a WinForms control that shows its items on a ToolStrip
// (a MenuStrip for a menu bar); docked it sits in a DockSite of its manager, floating it sits in
// a small tool window of its own.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>A toolbar or menu bar.</summary>
	public class Bar : Control
	{
		private readonly GenericItemContainer _rootItem;
		private ToolStrip _strip;
		private bool _menuBar;
		private bool _itemsDirty = true;
		private bool _rebuildPosted;
		private eDockSide _dockSide = eDockSide.Top;
		private int _dockLine;
		private int _dockOffset;
		private eGrabHandleStyle _grabHandleStyle;
		private eDotNetBarStyle _style = eDotNetBarStyle.OfficeXP;
		private bool _wrapItemsDock;
		private FloatingBarForm _floatingForm;
		private bool _visible = true;
		private bool _canCustomize = true;

		/// <summary>Raised when the end user shows or hides the bar (not when code does).</summary>
		public event EventHandler UserVisibleChanged;

		public Bar()
		{
			_rootItem = new GenericItemContainer(this);
			// A bar does not take the keyboard focus from the form's controls.
			SetStyle(ControlStyles.Selectable, false);
			CanHide = true;
			CanCustomize = true;
			CanDockTop = true;
			InitalFloatLocation = new Point(100, 100);
			CreateStrip();
		}

		public Bar(string text)
			: this()
		{
			Text = text;
		}

		#region Properties

		/// <summary>
		/// Whether the bar is to be shown, as last set; unlike Control.Visible it stays true while
		/// the form or floating window that holds the bar is hidden.
		/// </summary>
		public new bool Visible
		{
			get { return _visible; }
			set { base.Visible = value; }
		}

		/// <summary>The items shown on the bar.</summary>
		public SubItemsCollection Items
		{
			get { return _rootItem.SubItems; }
		}

		/// <summary>The manager that owns the bar.</summary>
		public object Owner { get; internal set; }

		/// <summary>A menu bar shows its items as menus that open on click.</summary>
		public bool MenuBar
		{
			get { return _menuBar; }
			set
			{
				if (_menuBar == value)
				{
					return;
				}
				_menuBar = value;
				CreateStrip();
			}
		}

		/// <summary>The bar takes the whole width of its dock line.</summary>
		public bool Stretch { get; set; }

		public bool ThemeAware { get; set; }

		public bool CanHide { get; set; }

		/// <summary>Whether the bar offers its customize item.</summary>
		public bool CanCustomize
		{
			get { return _canCustomize; }
			set
			{
				_canCustomize = value;
				foreach (BaseItem item in Items)
				{
					if (item is CustomizeItem)
					{
						item.Refresh();
					}
				}
			}
		}

		public bool CanDockTop { get; set; }

		/// <summary>True for bars the end user created.</summary>
		public bool CustomBar { get; set; }

		public eLayoutType LayoutType { get; set; }

		/// <summary>Where the bar floats when it is first undocked (screen coordinates).</summary>
		public Point InitalFloatLocation { get; set; }

		public eDotNetBarStyle Style
		{
			get { return _style; }
			set
			{
				_style = value;
				foreach (BaseItem item in Items)
				{
					item.Style = value;
				}
				_strip.RenderMode = value == eDotNetBarStyle.Office2000 ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
			}
		}

		public eGrabHandleStyle GrabHandleStyle
		{
			get { return _grabHandleStyle; }
			set
			{
				_grabHandleStyle = value;
				_strip.GripStyle = value == eGrabHandleStyle.None ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
			}
		}

		/// <summary>Docked bars wrap their items onto more lines instead of hiding them.</summary>
		public bool WrapItemsDock
		{
			get { return _wrapItemsDock; }
			set
			{
				_wrapItemsDock = value;
				if (_dockSide == eDockSide.Top || _dockSide == eDockSide.Bottom)
				{
					_strip.LayoutStyle = value ? ToolStripLayoutStyle.Flow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
				}
				RecalcLayout();
			}
		}

		/// <summary>The side the bar is docked to; None floats it.</summary>
		public eDockSide DockSide
		{
			get { return _dockSide; }
			set
			{
				DockSite currentSite = Parent as DockSite;
				bool placed = value == eDockSide.None
					? _floatingForm != null && Parent == _floatingForm
					: currentSite != null && currentSite.Side == value;
				if (_dockSide == value && placed)
				{
					return;
				}
				_dockSide = value;
				_strip.LayoutStyle = (value == eDockSide.Left || value == eDockSide.Right)
					? ToolStripLayoutStyle.VerticalStackWithOverflow
					: (_wrapItemsDock ? ToolStripLayoutStyle.Flow : ToolStripLayoutStyle.HorizontalStackWithOverflow);
				DotNetBarManager manager = Owner as DotNetBarManager;
				if (manager != null)
				{
					manager.PlaceBar(this);
				}
			}
		}

		/// <summary>True while the bar sits in a dock site.</summary>
		public bool Docked
		{
			get { return _dockSide != eDockSide.None; }
		}

		/// <summary>The line of its dock site the bar sits on, counted from the form's edge.</summary>
		public int DockLine
		{
			get { return _dockLine; }
			set
			{
				_dockLine = value;
				RelayoutSite();
			}
		}

		/// <summary>The bar's offset along its dock line.</summary>
		public int DockOffset
		{
			get { return _dockOffset; }
			set
			{
				_dockOffset = value;
				RelayoutSite();
			}
		}

		/// <summary>
		/// The bar's layout as text: name, dock side, line, offset and the floating window's
		/// bounds (fpos="x,y,width,height").
		/// </summary>
		public string LayoutDefinition
		{
			get
			{
				Rectangle floating = _floatingForm != null
					? new Rectangle(_floatingForm.Location, ClientSize)
					: new Rectangle(InitalFloatLocation, Size);
				return string.Format(
					CultureInfo.InvariantCulture,
					"<bar name=\"{0}\" dockside=\"{1}\" dockline=\"{2}\" dockoffset=\"{3}\" visible=\"{4}\" fpos=\"{5},{6},{7},{8}\" />",
					Name, _dockSide, _dockLine, _dockOffset, Visible, floating.X, floating.Y, floating.Width, floating.Height);
			}
		}

		/// <summary>The ToolStrip that shows the items.</summary>
		internal ToolStrip Strip
		{
			get { return _strip; }
		}

		internal FloatingBarForm FloatingForm
		{
			get { return _floatingForm; }
			set { _floatingForm = value; }
		}

		#endregion

		#region Layout

		/// <summary>Builds the item views again (when needed) and lays the bar and its site out.</summary>
		public void RecalcLayout()
		{
			if (_itemsDirty)
			{
				RebuildItems();
			}
			RecalcSize();
			RelayoutSite();
		}

		/// <summary>Sizes the bar to its items.</summary>
		public void RecalcSize()
		{
			if (_itemsDirty)
			{
				RebuildItems();
			}
			Size preferred = _strip.GetPreferredSize(Size.Empty);
			Size size;
			switch (_dockSide)
			{
				case eDockSide.Left:
				case eDockSide.Right:
					size = new Size(preferred.Width, Stretch && Parent != null ? Parent.Height : preferred.Height);
					break;
				case eDockSide.None:
					size = Size;
					if (size.Width < preferred.Width && !_wrapItemsDock)
					{
						size.Width = preferred.Width;
					}
					size.Height = Math.Max(size.Height, preferred.Height);
					break;
				default:
					int width = Stretch && Parent is DockSite ? Parent.Width : preferred.Width;
					if (_wrapItemsDock && Parent is DockSite)
					{
						width = Math.Min(preferred.Width, Parent.Width);
						preferred = _strip.GetPreferredSize(new Size(width, 0));
					}
					size = new Size(width, preferred.Height);
					break;
			}
			if (Size != size)
			{
				Size = size;
			}
		}

		/// <summary>Sets the bar's size.</summary>
		public void SetSize(Size size)
		{
			Size = size;
		}

		/// <summary>Marks the item views out of date; they are built again when the UI is idle.</summary>
		internal void InvalidateItems()
		{
			_itemsDirty = true;
			if (!_rebuildPosted)
			{
				_rebuildPosted = true;
				Application.Idle += HandleIdleRebuild;
			}
		}

		private void HandleIdleRebuild(object sender, EventArgs e)
		{
			Application.Idle -= HandleIdleRebuild;
			_rebuildPosted = false;
			if (_itemsDirty && !IsDisposed)
			{
				RecalcLayout();
			}
		}

		private void RebuildItems()
		{
			_itemsDirty = false;
			_strip.SuspendLayout();
			try
			{
				foreach (BaseItem item in Items)
				{
					item.DetachView();
				}
				_strip.Items.Clear();
				bool first = true;
				foreach (BaseItem item in Items)
				{
					item.BuildView(_strip.Items, _menuBar, first);
					if (item.Visible)
					{
						first = false;
					}
				}
			}
			finally
			{
				_strip.ResumeLayout();
			}
		}

		private void RelayoutSite()
		{
			DockSite site = Parent as DockSite;
			if (site != null)
			{
				site.RecalcLayout();
			}
		}

		private void CreateStrip()
		{
			ToolStrip old = _strip;
			_strip = _menuBar ? new MenuStrip() : new ToolStrip();
			_strip.Dock = DockStyle.Fill;
			_strip.ShowItemToolTips = true;
			_strip.CanOverflow = !_menuBar;
			_strip.GripStyle = _grabHandleStyle == eGrabHandleStyle.None ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
			_strip.MouseUp += HandleStripMouseUp;
			if (old != null)
			{
				old.MouseUp -= HandleStripMouseUp;
				foreach (BaseItem item in Items)
				{
					item.DetachView();
				}
				Controls.Remove(old);
				old.Dispose();
			}
			Controls.Add(_strip);
			_itemsDirty = true;
		}

		/// <summary>A right click on the bar shows the manager's bar list, when it has one.</summary>
		private void HandleStripMouseUp(object sender, MouseEventArgs e)
		{
			DotNetBarManager manager = Owner as DotNetBarManager;
			if (e.Button == MouseButtons.Right && manager != null)
			{
				manager.ShowBarsContextMenu(_strip.PointToScreen(e.Location));
			}
		}

		#endregion

		#region End user visibility

		/// <summary>Shows or hides the bar for the end user and raises UserVisibleChanged.</summary>
		internal void SetVisibleByUser(bool visible)
		{
			if (Visible == visible)
			{
				return;
			}
			Visible = visible;
			if (UserVisibleChanged != null)
			{
				UserVisibleChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Control overrides

		protected override void SetVisibleCore(bool value)
		{
			_visible = value;
			base.SetVisibleCore(value);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (_floatingForm != null && Parent == _floatingForm && _floatingForm.Visible != Visible)
			{
				if (Visible)
				{
					_floatingForm.Show();
				}
				else
				{
					_floatingForm.Hide();
				}
			}
			RelayoutSite();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (_floatingForm != null)
			{
				_floatingForm.Text = Text;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (_itemsDirty)
			{
				RecalcLayout();
			}
		}

		/// <summary>
		/// A floating bar sits at 0,0 of its tool window: a new location moves that window and a
		/// new size sizes its client area.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (_floatingForm != null && Parent == _floatingForm)
			{
				if ((specified & BoundsSpecified.Location) != 0 && (x != 0 || y != 0))
				{
					_floatingForm.Location = new Point(x, y);
				}
				if ((specified & BoundsSpecified.Size) != 0 && _floatingForm.ClientSize != new Size(width, height))
				{
					_floatingForm.ClientSize = new Size(width, height);
				}
				x = 0;
				y = 0;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_rebuildPosted)
				{
					Application.Idle -= HandleIdleRebuild;
					_rebuildPosted = false;
				}
				foreach (BaseItem item in Items)
				{
					item.DetachView();
				}
				if (_floatingForm != null)
				{
					_floatingForm.Controls.Remove(this);
					_floatingForm.Dispose();
					_floatingForm = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>The tool window a floating bar sits in; closing it hides the bar.</summary>
	internal class FloatingBarForm : Form
	{
		private readonly Bar _bar;

		internal FloatingBarForm(Bar bar)
		{
			_bar = bar;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = bar.Text;
			ControlBox = bar.CanHide;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				_bar.SetVisibleByUser(false);
			}
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			if (_bar.Parent == this && _bar.Size != ClientSize)
			{
				_bar.Size = ClientSize;
			}
		}
	}
}
