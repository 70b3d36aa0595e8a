// Stand-in for the Syncfusion Windows Forms tools (not served): the docking manager, written from
// the DDP callers. A docked control sits in a DockHost (caption bar and control) docked at an edge
// of the host form with a splitter, or as a page of a tab group beside other controls; it can
// float in a FloatingForm, auto-hide behind a button strip at its edge, or be shown as an MDI
// child in a DockingWrapperForm. Its dock state can be saved to and read from an AppStateSerializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>Docks, floats, tabs and auto-hides the controls of a host form.</summary>
	public class DockingManager : Component, IMessageFilter
	{
		/// <summary>Set by a subclass that runs inside the engineering desktop.</summary>
		protected bool _usedInDDP;

		private readonly Dictionary<Control, DockState> _states = new Dictionary<Control, DockState>();
		private readonly List<Control> _order = new List<Control>();
		private readonly Dictionary<DockingStyle, AutoHideStrip> _autoHideStrips = new Dictionary<DockingStyle, AutoHideStrip>();
		private Control _hostControl;
		private DockState _slidOut;
		private Timer _slideInTimer;
		private int _operationDepth;
		private int _lockCount;
		private string _autoHideButtonToolTip = "Auto Hide";
		private string _closeButtonToolTip = "Close";
		private string _menuButtonToolTip = "Menu";

		public event DockContextMenuEventHandler DockContextMenu;
		public event DockVisibilityChangingEventHandler DockVisibilityChanging;
		public event DockVisibilityChangedEventHandler DockVisibilityChanged;
		public event DockActivationChangedEventHandler DockControlActivated;
		public event DockStateChangeEventHandler DockStateChanging;
		public event DockStateChangeEventHandler DockStateChanged;

		public DockingManager()
		{
		}

		public DockingManager(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		#region Properties

		/// <summary>The control (normally the main form) the controls dock to.</summary>
		public Control HostControl
		{
			get { return _hostControl; }
			set
			{
				if (_hostControl == null && value != null)
				{
					Application.AddMessageFilter(this);
				}
				_hostControl = value;
			}
		}

		/// <summary>The form of the host control.</summary>
		public Form HostForm
		{
			get { return _hostControl == null ? null : (_hostControl as Form ?? _hostControl.FindForm()); }
		}

		/// <summary>The docking-enabled controls, in the order docking was enabled.</summary>
		public IEnumerator Controls
		{
			get { return new List<Control>(_order).GetEnumerator(); }
		}

		/// <summary>The docked control activated last.</summary>
		public Control ActiveControl { get; private set; }

		#endregion

		#region Enabling

		public bool GetEnableDocking(Control control)
		{
			return control != null && _states.ContainsKey(control);
		}

		/// <summary>Enabling gives the control its host and docks it at the left edge; disabling releases it.</summary>
		public void SetEnableDocking(Control control, bool enable)
		{
			if (enable == GetEnableDocking(control))
			{
				return;
			}
			if (enable)
			{
				DockState state = new DockState(control);
				state.Host = new DockHost(this, control);
				state.Label = control.Text;
				state.Size = control.Width > 0 ? control.Width : 150;
				_states.Add(control, state);
				_order.Add(control);
				UpdateCaption(state);
				if (_hostControl != null)
				{
					DockControl(control, _hostControl, DockingStyle.Left, state.Size);
				}
			}
			else
			{
				DockState state = _states[control];
				Detach(state);
				state.Host.Controls.Remove(control);
				state.Host.Dispose();
				_states.Remove(control);
				_order.Remove(control);
				if (ActiveControl == control)
				{
					ActiveControl = null;
				}
			}
		}

		#endregion

		#region Docking, floating, tabs, MDI

		/// <summary>
		/// Docks the control at an edge of the host (parent is the host control) or beside a docked
		/// control: as a tab with Tabbed, else at that control's edge. Size is its width or height.
		/// </summary>
		public void DockControl(Control control, Control parent, DockingStyle style, int size)
		{
			// Docking a control enables docking for it.
			if (control != null && !_states.ContainsKey(control))
			{
				SetEnableDocking(control, true);
			}
			DockState state = GetState(control);
			BeginOperation(state);
			try
			{
				Detach(state);
				DockState target = parent != null && parent != _hostControl && _states.ContainsKey(parent) ? _states[parent] : null;
				if (style == DockingStyle.Tabbed && target != null && target.IsDocked)
				{
					JoinTabGroup(state, target);
				}
				else
				{
					DockingStyle edge = style;
					if (edge != DockingStyle.Left && edge != DockingStyle.Right && edge != DockingStyle.Top && edge != DockingStyle.Bottom)
					{
						edge = target != null && target.IsDocked ? target.Edge : DockingStyle.Left;
					}
					state.Edge = edge;
					state.Style = edge;
					if (size > 0)
					{
						state.Size = size;
					}
					PlaceAtEdge(state.Host, state, edge, state.Size);
				}
				state.Floating = false;
				UpdateController(state);
			}
			finally
			{
				EndOperation(state);
			}
		}

		/// <summary>Floats the control in its own tool window with the given screen bounds.</summary>
		public void FloatControl(Control control, Rectangle screenBounds)
		{
			// Floating a control enables docking for it.
			if (control != null && !_states.ContainsKey(control))
			{
				SetEnableDocking(control, true);
			}
			DockState state = GetState(control);
			BeginOperation(state);
			try
			{
				Detach(state);
				FloatingForm form = new FloatingForm(this, state.Host);
				form.Text = state.Label;
				if (state.Icon != null)
				{
					form.Icon = state.Icon;
				}
				form.Owner = HostForm;
				form.Bounds = screenBounds;
				state.FloatForm = form;
				state.FloatBounds = screenBounds;
				state.Floating = true;
				state.Host.CaptionBar.Visible = false;
				UpdateController(state);
				if (state.Visible)
				{
					form.Show();
				}
			}
			finally
			{
				EndOperation(state);
			}
		}

		/// <summary>Docks a floating control back at its last edge, or floats a docked one where it is.</summary>
		internal void ToggleFloating(Control control)
		{
			DockState state = GetState(control);
			if (state.Floating)
			{
				if (!state.FloatOnly)
				{
					DockControl(control, _hostControl, state.Edge, state.Size);
				}
			}
			else
			{
				Rectangle bounds = state.Host.Parent != null ? state.Host.RectangleToScreen(state.Host.ClientRectangle) : new Rectangle(100, 100, 300, 300);
				FloatControl(control, bounds);
			}
		}

		/// <summary>A control that docking is not enabled for does not float.</summary>
		public bool IsFloating(Control control)
		{
			return GetEnableDocking(control) && GetState(control).Floating;
		}

		/// <summary>
		/// A float-only control floats (where it is) and cannot be docked until this is reset; a
		/// control that docking is not enabled for is not float-only.
		/// </summary>
		public bool GetFloatOnly(Control control)
		{
			return GetEnableDocking(control) && GetState(control).FloatOnly;
		}

		public void SetFloatOnly(Control control, bool floatOnly)
		{
			DockState state = GetState(control);
			state.FloatOnly = floatOnly;
			if (floatOnly && !state.Floating && !state.Mdi)
			{
				ToggleFloating(control);
			}
		}

		/// <summary>A control that docking is not enabled for is in no tab group.</summary>
		public bool IsTabbed(Control control)
		{
			return GetEnableDocking(control) && GetState(control).TabGroup != null;
		}

		/// <summary>The dock style: the edge, Tabbed for a tab, None while floating.</summary>
		public DockingStyle GetDockStyle(Control control)
		{
			DockState state = GetState(control);
			return state.Floating ? DockingStyle.None : state.Style;
		}

		public DockHostController GetDockHostController(Control control)
		{
			DockState state;
			return control != null && _states.TryGetValue(control, out state) ? (DockHostController)state.Host.InternalController : null;
		}

		/// <summary>The index of the control's tab in its tab group, or -1.</summary>
		public int GetTabPosition(Control control)
		{
			DockState state = GetState(control);
			return state.TabGroup == null ? -1 : state.TabGroup.TabControl.TabPages.IndexOf(state.TabPage);
		}

		public void SetTabPosition(Control control, int position)
		{
			DockState state = GetState(control);
			if (state.TabGroup == null || state.TabPage.Parent == null)
			{
				return;
			}
			TabControl.TabPageCollection pages = state.TabGroup.TabControl.TabPages;
			position = Math.Max(0, Math.Min(position, pages.Count - 1));
			pages.Remove(state.TabPage);
			pages.Insert(position, state.TabPage);
		}

		public bool IsMDIMode(Control control)
		{
			return GetState(control).Mdi;
		}

		/// <summary>Shows the control as an MDI child of the host form, or docks it back at its edge.</summary>
		public virtual void SetAsMDIChild(Control control, bool mdiChild)
		{
			DockState state = GetState(control);
			if (state.Mdi == mdiChild)
			{
				return;
			}
			BeginOperation(state);
			try
			{
				if (mdiChild)
				{
					Detach(state);
					state.Host.Controls.Remove(control);
					DockingWrapperForm wrapper = new DockingWrapperForm(this, control);
					wrapper.Text = state.Label;
					if (state.Icon != null)
					{
						wrapper.Icon = state.Icon;
					}
					Form hostForm = HostForm;
					if (hostForm != null && hostForm.IsMdiContainer)
					{
						wrapper.MdiParent = hostForm;
					}
					wrapper.FormClosing += HandleWrapperFormClosing;
					state.Wrapper = wrapper;
					state.Mdi = true;
					state.Floating = false;
					UpdateController(state);
					if (state.Visible)
					{
						wrapper.Show();
					}
				}
				else
				{
					ReleaseWrapper(state);
					PlaceAtEdge(state.Host, state, state.Edge, state.Size);
					state.Style = state.Edge;
					UpdateController(state);
				}
			}
			finally
			{
				EndOperation(state);
			}
		}

		private void HandleWrapperFormClosing(object sender, FormClosingEventArgs e)
		{
			DockingWrapperForm wrapper = (DockingWrapperForm)sender;
			DockState state;
			if (e.CloseReason == CloseReason.UserClosing && _states.TryGetValue(wrapper.Client, out state) && state.Wrapper == wrapper)
			{
				e.Cancel = true;
				SetDockVisibility(wrapper.Client, false);
			}
		}

		#endregion

		#region Visibility, auto-hide, activation

		/// <summary>A control that docking is not enabled for is not shown by the docking manager.</summary>
		public bool GetDockVisibility(Control control)
		{
			return GetEnableDocking(control) && GetState(control).Visible;
		}

		/// <summary>Shows or hides the control where it is docked, floats or is shown as a document.</summary>
		public void SetDockVisibility(Control control, bool visible)
		{
			DockState state = GetState(control);
			if (state.Visible == visible)
			{
				return;
			}
			DockVisibilityChangingEventArgs changing = new DockVisibilityChangingEventArgs(control);
			if (DockVisibilityChanging != null)
			{
				DockVisibilityChanging(this, changing);
			}
			if (changing.Cancel)
			{
				return;
			}
			DockHostController controller = (DockHostController)state.Host.InternalController;
			controller._isClosing = !visible;
			try
			{
				state.Visible = visible;
				// A hidden control is no longer the active one.
				if (!visible && ActiveControl == control)
				{
					ActiveControl = null;
				}
				ApplyVisibility(state);
				if (DockVisibilityChanged != null)
				{
					DockVisibilityChanged(this, new DockVisibilityChangedEventArgs(control));
				}
			}
			finally
			{
				controller._isClosing = false;
			}
		}

		public bool GetAutoHideMode(Control control)
		{
			return GetState(control).AutoHide;
		}

		/// <summary>
		/// An auto-hidden control leaves its edge to a button in the edge's strip; the button slides
		/// it out over the form until it loses the focus.
		/// </summary>
		public void SetAutoHideMode(Control control, bool autoHide)
		{
			DockState state = GetState(control);
			if (state.AutoHide == autoHide || !state.IsDocked || state.TabGroup != null)
			{
				return;
			}
			BeginOperation(state);
			try
			{
				state.AutoHide = autoHide;
				AutoHideStrip strip = GetAutoHideStrip(state.Edge);
				if (autoHide)
				{
					state.Host.Dock = DockStyle.None;
					state.Host.Visible = false;
					state.Splitter.Visible = false;
					strip.AddButton(state);
				}
				else
				{
					strip.RemoveButton(state);
					state.Host.Dock = ToDockStyle(state.Edge);
					SetPlacementSize(state.Host, state.Edge, state.Size);
					ApplyVisibility(state);
					OrderDockedControls();
				}
			}
			finally
			{
				EndOperation(state);
			}
		}

		/// <summary>Slides an auto-hidden control out at its edge, over the form.</summary>
		internal void SlideOut(DockState state)
		{
			Control parent = _hostControl;
			Rectangle area = parent.ClientRectangle;
			AutoHideStrip strip = GetAutoHideStrip(state.Edge);
			Rectangle bounds;
			switch (state.Edge)
			{
				case DockingStyle.Right:
					bounds = new Rectangle(strip.Left - state.Size, strip.Top, state.Size, strip.Height);
					break;
				case DockingStyle.Top:
					bounds = new Rectangle(strip.Left, strip.Bottom, strip.Width, state.Size);
					break;
				case DockingStyle.Bottom:
					bounds = new Rectangle(strip.Left, strip.Top - state.Size, strip.Width, state.Size);
					break;
				default:
					bounds = new Rectangle(strip.Right, strip.Top, state.Size, strip.Height);
					break;
			}
			state.Host.Bounds = Rectangle.Intersect(bounds, area);
			state.Host.Visible = true;
			state.Host.BringToFront();
			_slidOut = state;
			if (_slideInTimer == null)
			{
				_slideInTimer = new Timer { Interval = 250 };
				_slideInTimer.Tick += HandleSlideInTimerTick;
			}
			_slideInTimer.Start();
		}

		/// <summary>Slides the control back in once neither the focus nor the pointer is on it or its strip.</summary>
		private void HandleSlideInTimerTick(object sender, EventArgs e)
		{
			DockState state = _slidOut;
			if (_hostControl.IsDisposed || !state.AutoHide || !state.Host.Visible)
			{
				_slideInTimer.Stop();
				return;
			}
			Point pointer = _hostControl.PointToClient(Control.MousePosition);
			if (!state.Host.ContainsFocus && !state.Host.Bounds.Contains(pointer) && !GetAutoHideStrip(state.Edge).Bounds.Contains(pointer))
			{
				state.Host.Visible = false;
				_slideInTimer.Stop();
			}
		}

		/// <summary>Shows the control's tab or window and gives it the focus.</summary>
		public void ActivateControl(Control control)
		{
			DockState state = GetState(control);
			if (state.TabGroup != null && state.TabPage.Parent != null)
			{
				state.TabGroup.TabControl.SelectedTab = state.TabPage;
			}
			if (state.Floating && state.FloatForm != null && state.Visible)
			{
				state.FloatForm.Activate();
			}
			if (state.Mdi && state.Wrapper != null && state.Visible)
			{
				state.Wrapper.Activate();
			}
			if (state.AutoHide && state.Visible)
			{
				SlideOut(state);
			}
			control.Focus();
			OnControlActivated(control);
		}

		internal void OnControlActivated(Control control)
		{
			ActiveControl = control;
			if (DockControlActivated != null)
			{
				DockControlActivated(this, new DockActivationChangedEventArgs(control));
			}
		}

		/// <summary>A mouse press into a docked control that does not hold the focus activates it.</summary>
		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			// WM_LBUTTONDOWN, WM_RBUTTONDOWN, WM_MBUTTONDOWN
			if (m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x207)
			{
				for (Control control = Control.FromHandle(m.HWnd); control != null; control = control.Parent)
				{
					DockHost host = control as DockHost;
					if (host != null && host.Manager == this)
					{
						if (!host.ContainsFocus)
						{
							ActivateControl(host.Client);
						}
						break;
					}
				}
			}
			return false;
		}

		/// <summary>Whether the host form is active; subclasses may know better.</summary>
		protected virtual bool IsHostFormActive()
		{
			Form form = HostForm;
			return form != null && Form.ActiveForm == form;
		}

		/// <summary>True while the manager is changing a dock state.</summary>
		public bool IsSyncfusionRunning()
		{
			return _operationDepth > 0;
		}

		#endregion

		#region Labels, icons, sizes, tooltips

		public void SetDockLabel(Control control, string text)
		{
			DockState state = GetState(control);
			state.Label = text;
			UpdateCaption(state);
		}

		public void SetDockIcon(Control control, Icon icon)
		{
			DockState state = GetState(control);
			state.Icon = icon;
			if (state.Wrapper != null && icon != null)
			{
				state.Wrapper.Icon = icon;
			}
		}

		/// <summary>Gives the floating windows the icons of their controls.</summary>
		public void UpdateFloatingFormsImages()
		{
			foreach (DockState state in _states.Values)
			{
				if (state.FloatForm != null && state.Icon != null)
				{
					state.FloatForm.Icon = state.Icon;
				}
			}
		}

		/// <summary>Sets the width (left, right) or height (top, bottom) of a docked control, or a floating window's size.</summary>
		public void SetControlSize(Control control, Size size)
		{
			DockState state = GetState(control);
			if (state.Floating && state.FloatForm != null)
			{
				state.FloatForm.ClientSize = size;
				return;
			}
			state.Size = state.Edge == DockingStyle.Top || state.Edge == DockingStyle.Bottom ? size.Height : size.Width;
			Control placement = state.TabGroup != null ? (Control)state.TabGroup.Panel : state.Host;
			if (state.IsDocked && !state.AutoHide)
			{
				SetPlacementSize(placement, state.Edge, state.Size);
			}
		}

		public void SetAutoHideButtonToolTip(string text)
		{
			_autoHideButtonToolTip = text;
			UpdateAllCaptions();
		}

		public void SetCloseButtonToolTip(string text)
		{
			_closeButtonToolTip = text;
			UpdateAllCaptions();
		}

		public void SetMenuButtonToolTip(string text)
		{
			_menuButtonToolTip = text;
			UpdateAllCaptions();
		}

		#endregion

		#region Host form updates

		public void LockHostFormUpdate()
		{
			if (_hostControl != null)
			{
				_hostControl.SuspendLayout();
			}
			_lockCount++;
		}

		public void UnlockHostFormUpdate()
		{
			if (_lockCount == 0)
			{
				return;
			}
			_lockCount--;
			if (_hostControl != null)
			{
				_hostControl.ResumeLayout(true);
			}
		}

		#endregion

		#region Context menu

		/// <summary>
		/// Offers the dock commands of the control (dockable, floating, auto-hide, MDI child, hide);
		/// DockContextMenu handlers may change or drop the menu before it shows.
		/// </summary>
		internal void ShowContextMenu(Control control, Point screenPoint)
		{
			DockState state = GetState(control);
			PopupMenu menu = new PopupMenu();
			AddMenuItem(menu, "Doc&kable", !state.FloatOnly, delegate { if (GetEnableDocking(control)) SetFloatOnly(control, false); });
			AddMenuItem(menu, "&Floating", state.Floating, delegate { if (GetEnableDocking(control)) ToggleFloating(control); });
			AddMenuItem(menu, "&Auto-Hide", state.AutoHide, delegate { if (GetEnableDocking(control)) SetAutoHideMode(control, !GetAutoHideMode(control)); });
			AddMenuItem(menu, "&MDI Child", state.Mdi, delegate { if (GetEnableDocking(control)) SetAsMDIChild(control, !IsMDIMode(control)); });
			AddMenuItem(menu, "&Hide", false, delegate { if (GetEnableDocking(control)) SetDockVisibility(control, false); });
			DockContextMenuEventArgs args = new DockContextMenuEventArgs(control, menu);
			if (DockContextMenu != null)
			{
				DockContextMenu(this, args);
			}
			if (args.ContextMenu != null)
			{
				args.ContextMenu.ShowPopup(screenPoint);
			}
		}

		private static void AddMenuItem(PopupMenu menu, string text, bool isChecked, EventHandler click)
		{
			BarItem item = new BarItem(text);
			item.Checked = isChecked;
			item.Click += click;
			menu.ParentBarItem.Items.Add(item);
		}

		#endregion

		#region Saving and loading

		/// <summary>Saves the dock state of every control; false when there is none.</summary>
		public bool SaveDockState(AppStateSerializer serializer)
		{
			bool saved = false;
			foreach (Control control in _order)
			{
				SaveDockState(serializer, control);
				saved = true;
			}
			return saved;
		}

		/// <summary>Saves the dock state of the control under its name.</summary>
		public void SaveDockState(AppStateSerializer serializer, Control control)
		{
			DockState state = GetState(control);
			string prefix = KeyPrefix(control);
			serializer.RemovePrefix(prefix);
			serializer.SerializeObject(prefix + "Style", state.Style);
			serializer.SerializeObject(prefix + "Edge", state.Edge);
			serializer.SerializeObject(prefix + "Size", state.Size);
			serializer.SerializeObject(prefix + "Floating", state.Floating);
			Rectangle floatBounds = state.FloatForm != null ? state.FloatForm.Bounds : state.FloatBounds;
			serializer.SerializeObject(prefix + "FloatBounds", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", floatBounds.X, floatBounds.Y, floatBounds.Width, floatBounds.Height));
			serializer.SerializeObject(prefix + "FloatOnly", state.FloatOnly);
			serializer.SerializeObject(prefix + "Visible", state.Visible);
			serializer.SerializeObject(prefix + "AutoHide", state.AutoHide);
			serializer.SerializeObject(prefix + "Mdi", state.Mdi);
			if (state.TabGroup != null)
			{
				foreach (DockState other in state.TabGroup.Members)
				{
					if (other != state)
					{
						serializer.SerializeObject(prefix + "TabbedWith", other.Client.Name);
						break;
					}
				}
				serializer.SerializeObject(prefix + "TabPosition", GetTabPosition(control));
			}
		}

		/// <summary>Restores the dock state of every control that has one saved; false when none had.</summary>
		public bool LoadDockState(AppStateSerializer serializer)
		{
			bool loaded = false;
			foreach (Control control in new List<Control>(_order))
			{
				loaded |= LoadDockState(serializer, control);
			}
			return loaded;
		}

		/// <summary>Restores the control's saved dock state; false when none is saved.</summary>
		public bool LoadDockState(AppStateSerializer serializer, Control control)
		{
			string prefix = KeyPrefix(control);
			if (serializer == null || !serializer.Contains(prefix + "Style"))
			{
				return false;
			}
			DockState state = GetState(control);
			DockingStyle style = (DockingStyle)Enum.Parse(typeof(DockingStyle), (string)serializer.DeserializeObject(prefix + "Style"));
			DockingStyle edge = (DockingStyle)Enum.Parse(typeof(DockingStyle), (string)serializer.DeserializeObject(prefix + "Edge"));
			int size = int.Parse((string)serializer.DeserializeObject(prefix + "Size"), CultureInfo.InvariantCulture);
			bool floating = bool.Parse((string)serializer.DeserializeObject(prefix + "Floating"));
			string[] bounds = ((string)serializer.DeserializeObject(prefix + "FloatBounds")).Split(',');
			Rectangle floatBounds = new Rectangle(
				int.Parse(bounds[0], CultureInfo.InvariantCulture), int.Parse(bounds[1], CultureInfo.InvariantCulture),
				int.Parse(bounds[2], CultureInfo.InvariantCulture), int.Parse(bounds[3], CultureInfo.InvariantCulture));
			bool floatOnly = bool.Parse((string)serializer.DeserializeObject(prefix + "FloatOnly"));
			bool visible = bool.Parse((string)serializer.DeserializeObject(prefix + "Visible"));
			bool autoHide = bool.Parse((string)serializer.DeserializeObject(prefix + "AutoHide"));
			bool mdi = bool.Parse((string)serializer.DeserializeObject(prefix + "Mdi"));

			if (state.AutoHide)
			{
				SetAutoHideMode(control, false);
			}
			state.Edge = edge;
			state.Size = size;
			state.FloatBounds = floatBounds;
			if (mdi)
			{
				SetAsMDIChild(control, true);
			}
			else
			{
				SetAsMDIChild(control, false);
				if (floating)
				{
					FloatControl(control, floatBounds);
				}
				else
				{
					Control tabbedWith = FindControl((string)serializer.DeserializeObject(prefix + "TabbedWith"));
					if (style == DockingStyle.Tabbed && tabbedWith != null && _states[tabbedWith].IsDocked)
					{
						DockControl(control, tabbedWith, DockingStyle.Tabbed, size);
						object position = serializer.DeserializeObject(prefix + "TabPosition");
						if (position != null)
						{
							SetTabPosition(control, int.Parse((string)position, CultureInfo.InvariantCulture));
						}
					}
					else
					{
						DockControl(control, _hostControl, edge, size);
					}
				}
			}
			state.FloatOnly = floatOnly;
			if (autoHide)
			{
				SetAutoHideMode(control, true);
			}
			SetDockVisibility(control, visible);
			return true;
		}

		private static string KeyPrefix(Control control)
		{
			return "DockState." + control.Name + ".";
		}

		private Control FindControl(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			foreach (Control control in _order)
			{
				if (control.Name == name)
				{
					return control;
				}
			}
			return null;
		}

		#endregion

		#region Placement

		private DockState GetState(Control control)
		{
			DockState state;
			if (control == null || !_states.TryGetValue(control, out state))
			{
				throw new ArgumentException("Docking is not enabled for this control.", "control");
			}
			return state;
		}

		private void BeginOperation(DockState state)
		{
			_operationDepth++;
			if (DockStateChanging != null)
			{
				DockStateChanging(this, new DockStateChangeEventArgs(new[] { state.Client }));
			}
		}

		private void EndOperation(DockState state)
		{
			_operationDepth--;
			if (DockStateChanged != null)
			{
				DockStateChanged(this, new DockStateChangeEventArgs(new[] { state.Client }));
			}
		}

		/// <summary>Takes the control's host out of wherever it sits (edge, tab group, floating window, auto-hide strip).</summary>
		private void Detach(DockState state)
		{
			if (state.AutoHide)
			{
				GetAutoHideStrip(state.Edge).RemoveButton(state);
				state.AutoHide = false;
			}
			if (state.TabGroup != null)
			{
				LeaveTabGroup(state);
			}
			if (state.FloatForm != null)
			{
				state.FloatBounds = state.FloatForm.Bounds;
				state.FloatForm.Controls.Remove(state.Host);
				state.FloatForm.Dispose();
				state.FloatForm = null;
				state.Host.CaptionBar.Visible = true;
			}
			if (state.Wrapper != null)
			{
				ReleaseWrapper(state);
			}
			if (state.Host.Parent != null)
			{
				state.Host.Parent.Controls.Remove(state.Host);
			}
			if (state.Splitter != null && state.Splitter.Parent != null)
			{
				state.Splitter.Parent.Controls.Remove(state.Splitter);
			}
			state.Host.Dock = DockStyle.None;
		}

		private void ReleaseWrapper(DockState state)
		{
			DockingWrapperForm wrapper = state.Wrapper;
			state.Wrapper = null;
			state.Mdi = false;
			wrapper.FormClosing -= HandleWrapperFormClosing;
			wrapper.Controls.Remove(state.Client);
			state.Client.Dock = DockStyle.Fill;
			state.Host.Controls.Add(state.Client);
			state.Client.BringToFront();
			wrapper.Dispose();
		}

		/// <summary>Docks a placement (a host or a tab group's panel) at the edge, with its splitter inside it.</summary>
		private void PlaceAtEdge(Control placement, DockState state, DockingStyle edge, int size)
		{
			if (_hostControl == null)
			{
				return;
			}
			placement.Dock = ToDockStyle(edge);
			SetPlacementSize(placement, edge, size);
			_hostControl.Controls.Add(placement);
			if (state.Splitter == null)
			{
				state.Splitter = new Splitter();
				state.Splitter.SplitterMoved += delegate { state.Size = edge == DockingStyle.Top || edge == DockingStyle.Bottom ? placement.Height : placement.Width; };
			}
			state.Splitter.Dock = placement.Dock;
			_hostControl.Controls.Add(state.Splitter);
			placement.BringToFront();
			state.Splitter.BringToFront();
			ApplyVisibility(state);
			OrderDockedControls();
		}

		/// <summary>Keeps fill controls (the MDI client) innermost, after the docked panels.</summary>
		private void OrderDockedControls()
		{
			foreach (Control control in _hostControl.Controls)
			{
				if (control.Dock == DockStyle.Fill)
				{
					control.BringToFront();
					break;
				}
			}
		}

		private static void SetPlacementSize(Control placement, DockingStyle edge, int size)
		{
			if (edge == DockingStyle.Top || edge == DockingStyle.Bottom)
			{
				placement.Height = size;
			}
			else
			{
				placement.Width = size;
			}
		}

		private static DockStyle ToDockStyle(DockingStyle edge)
		{
			switch (edge)
			{
				case DockingStyle.Top:
					return DockStyle.Top;
				case DockingStyle.Bottom:
					return DockStyle.Bottom;
				case DockingStyle.Right:
					return DockStyle.Right;
				default:
					return DockStyle.Left;
			}
		}

		/// <summary>Puts the control into the tab group of the target (which gets one if it has none).</summary>
		private void JoinTabGroup(DockState state, DockState target)
		{
			TabGroup group = target.TabGroup;
			if (group == null)
			{
				group = new TabGroup(new DockTabController(new DockTabControl()));
				Control targetParent = target.Host.Parent;
				int index = targetParent.Controls.GetChildIndex(target.Host);
				group.Panel.Dock = target.Host.Dock;
				group.Panel.Size = target.Host.Size;
				targetParent.Controls.Remove(target.Host);
				targetParent.Controls.Add(group.Panel);
				targetParent.Controls.SetChildIndex(group.Panel, index);
				AddToTabGroup(target, group);
				target.Style = DockingStyle.Tabbed;
				UpdateController(target);
			}
			state.Edge = target.Edge;
			state.Style = DockingStyle.Tabbed;
			AddToTabGroup(state, group);
			group.TabControl.SelectedTab = state.TabPage;
		}

		private void AddToTabGroup(DockState state, TabGroup group)
		{
			DockHostController controller = (DockHostController)state.Host.InternalController;
			state.TabPage = new DockTabPage(controller);
			state.TabPage.Text = state.Label;
			state.Host.Dock = DockStyle.Fill;
			state.TabPage.Controls.Add(state.Host);
			state.TabGroup = group;
			group.Members.Add(state);
			group.Controller.ChildControllers.Add(controller);
			controller.ParentController = group.Controller;
			if (state.Visible)
			{
				group.TabControl.TabPages.Add(state.TabPage);
			}
			group.Panel.Visible = group.TabControl.TabPages.Count > 0;
		}

		/// <summary>Takes the control out of its tab group; the last member left takes the group's place.</summary>
		private void LeaveTabGroup(DockState state)
		{
			TabGroup group = state.TabGroup;
			DockHostController controller = (DockHostController)state.Host.InternalController;
			group.TabControl.TabPages.Remove(state.TabPage);
			state.TabPage.Controls.Remove(state.Host);
			state.TabPage.Dispose();
			state.TabPage = null;
			state.TabGroup = null;
			group.Members.Remove(state);
			group.Controller.ChildControllers.Remove(controller);
			controller.ParentController = null;
			state.Style = state.Edge;
			if (group.Members.Count == 1)
			{
				DockState last = group.Members[0];
				Control parent = group.Panel.Parent;
				group.TabControl.TabPages.Remove(last.TabPage);
				last.TabPage.Controls.Remove(last.Host);
				last.TabPage.Dispose();
				last.TabPage = null;
				last.TabGroup = null;
				last.Style = last.Edge;
				((DockHostController)last.Host.InternalController).ParentController = null;
				if (parent != null)
				{
					int index = parent.Controls.GetChildIndex(group.Panel);
					last.Host.Dock = group.Panel.Dock;
					last.Host.Size = group.Panel.Size;
					parent.Controls.Remove(group.Panel);
					parent.Controls.Add(last.Host);
					parent.Controls.SetChildIndex(last.Host, index);
				}
				group.Panel.Dispose();
				UpdateController(last);
				ApplyVisibility(last);
			}
			else
			{
				group.Panel.Visible = group.TabControl.TabPages.Count > 0;
			}
		}

		private void ApplyVisibility(DockState state)
		{
			bool visible = state.Visible;
			if (state.TabGroup != null)
			{
				TabControl tabs = state.TabGroup.TabControl;
				if (visible && !tabs.TabPages.Contains(state.TabPage))
				{
					tabs.TabPages.Add(state.TabPage);
				}
				else if (!visible && tabs.TabPages.Contains(state.TabPage))
				{
					tabs.TabPages.Remove(state.TabPage);
				}
				state.TabGroup.Panel.Visible = tabs.TabPages.Count > 0;
				foreach (DockState member in state.TabGroup.Members)
				{
					if (member.Splitter != null)
					{
						member.Splitter.Visible = state.TabGroup.Panel.Visible;
					}
				}
				return;
			}
			if (state.FloatForm != null)
			{
				state.FloatForm.Visible = visible;
				return;
			}
			if (state.Wrapper != null)
			{
				state.Wrapper.Visible = visible;
				return;
			}
			if (state.AutoHide)
			{
				GetAutoHideStrip(state.Edge).UpdateButton(state);
				state.Host.Visible = false;
				return;
			}
			state.Host.Visible = visible;
			if (state.Splitter != null)
			{
				state.Splitter.Visible = visible;
			}
		}

		private void UpdateController(DockState state)
		{
			DockHostController controller = (DockHostController)state.Host.InternalController;
			DockInfo previous = controller.DICurrent;
			DockInfo current = new DockInfo();
			current.dStyle = state.Floating ? DockingStyle.None : state.Style;
			current.rcDockArea = state.Host.Parent != null ? state.Host.Bounds : Rectangle.Empty;
			controller.DICurrent = current;
			controller.DINew = current;
			controller.DCRCurrent = state.Floating || state.Mdi ? previous : null;
			if (state.TabGroup != null)
			{
				state.TabGroup.Controller.DICurrent = new DockInfo { dStyle = state.Edge, rcDockArea = state.TabGroup.Panel.Bounds };
			}
		}

		private void UpdateCaption(DockState state)
		{
			state.Host.UpdateCaption(state.Label, _autoHideButtonToolTip, _closeButtonToolTip);
			if (state.FloatForm != null)
			{
				state.FloatForm.Text = state.Label;
			}
			if (state.Wrapper != null)
			{
				state.Wrapper.Text = state.Label;
			}
			if (state.TabPage != null)
			{
				state.TabPage.Text = state.Label;
			}
			if (state.AutoHide)
			{
				GetAutoHideStrip(state.Edge).UpdateButton(state);
			}
		}

		private void UpdateAllCaptions()
		{
			foreach (DockState state in _states.Values)
			{
				UpdateCaption(state);
			}
		}

		private AutoHideStrip GetAutoHideStrip(DockingStyle edge)
		{
			AutoHideStrip strip;
			if (!_autoHideStrips.TryGetValue(edge, out strip))
			{
				strip = new AutoHideStrip(this, edge);
				_autoHideStrips.Add(edge, strip);
			}
			if (strip.Parent == null && _hostControl != null)
			{
				// Inside the form's bars, at the edge of the docked windows' area.
				_hostControl.Controls.Add(strip);
				strip.BringToFront();
				OrderDockedControls();
			}
			return strip;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.RemoveMessageFilter(this);
				if (_slideInTimer != null)
				{
					_slideInTimer.Dispose();
				}
				foreach (DockState state in _states.Values)
				{
					if (state.FloatForm != null)
					{
						state.FloatForm.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>What the manager knows of one docking-enabled control.</summary>
	internal class DockState
	{
		internal DockState(Control client)
		{
			Client = client;
			Visible = true;
			Edge = DockingStyle.Left;
			Style = DockingStyle.Left;
			FloatBounds = new Rectangle(100, 100, 300, 300);
		}

		internal Control Client { get; private set; }
		internal DockHost Host { get; set; }
		internal Splitter Splitter { get; set; }
		internal DockingStyle Edge { get; set; }
		internal DockingStyle Style { get; set; }
		internal int Size { get; set; }
		internal bool Visible { get; set; }
		internal bool Floating { get; set; }
		internal bool FloatOnly { get; set; }
		internal Rectangle FloatBounds { get; set; }
		internal FloatingForm FloatForm { get; set; }
		internal bool AutoHide { get; set; }
		internal bool Mdi { get; set; }
		internal DockingWrapperForm Wrapper { get; set; }
		internal TabGroup TabGroup { get; set; }
		internal DockTabPage TabPage { get; set; }
		internal string Label { get; set; }
		internal Icon Icon { get; set; }

		internal bool IsDocked
		{
			get { return !Floating && !Mdi; }
		}
	}

	/// <summary>Controls tabbed together: their panel at the edge and the tab control in it.</summary>
	internal class TabGroup
	{
		internal TabGroup(DockTabController controller)
		{
			Controller = controller;
			Panel = new Panel();
			controller.TabControl.Dock = DockStyle.Fill;
			Panel.Controls.Add(controller.TabControl);
			Members = new List<DockState>();
		}

		internal DockTabController Controller { get; private set; }
		internal DockTabControl TabControl { get { return Controller.TabControl; } }
		internal Panel Panel { get; private set; }
		internal List<DockState> Members { get; private set; }
	}

	/// <summary>The strip along an edge with a button for each control auto-hidden there.</summary>
	internal class AutoHideStrip : FlowLayoutPanel
	{
		private readonly DockingManager _manager;
		private readonly Dictionary<DockState, Button> _buttons = new Dictionary<DockState, Button>();

		internal AutoHideStrip(DockingManager manager, DockingStyle edge)
		{
			_manager = manager;
			switch (edge)
			{
				case DockingStyle.Top:
					Dock = DockStyle.Top;
					break;
				case DockingStyle.Bottom:
					Dock = DockStyle.Bottom;
					break;
				case DockingStyle.Right:
					Dock = DockStyle.Right;
					break;
				default:
					Dock = DockStyle.Left;
					break;
			}
			bool horizontal = Dock == DockStyle.Top || Dock == DockStyle.Bottom;
			FlowDirection = horizontal ? FlowDirection.LeftToRight : FlowDirection.TopDown;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Visible = false;
		}

		internal void AddButton(DockState state)
		{
			Button button = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, Text = state.Label };
			button.Click += delegate { _manager.SlideOut(state); state.Client.Focus(); };
			button.MouseEnter += delegate { _manager.SlideOut(state); };
			_buttons[state] = button;
			Controls.Add(button);
			UpdateButton(state);
		}

		internal void RemoveButton(DockState state)
		{
			Button button;
			if (_buttons.TryGetValue(state, out button))
			{
				_buttons.Remove(state);
				Controls.Remove(button);
				button.Dispose();
			}
			UpdateStripVisibility();
		}

		internal void UpdateButton(DockState state)
		{
			Button button;
			if (_buttons.TryGetValue(state, out button))
			{
				button.Text = state.Label;
				button.Visible = state.Visible;
			}
			UpdateStripVisibility();
		}

		private void UpdateStripVisibility()
		{
			// A button's Visible reads false while the strip is hidden: the states tell what is shown.
			bool any = false;
			foreach (DockState state in _buttons.Keys)
			{
				any |= state.Visible;
			}
			Visible = any;
		}
	}
}
