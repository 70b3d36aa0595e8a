// Stand-in for the Syncfusion Windows Forms tools (not served): the windows, controllers and
// event arguments of the docking manager, written from the DDP callers.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>Where a control docks: at an edge, filling, or as a tab beside another control.</summary>
	public enum DockingStyle
	{
		None,
		Top,
		Bottom,
		Left,
		Right,
		Fill,
		Tabbed,
		Chief
	}

	/// <summary>A dock state: the dock style and the area the control takes.</summary>
	public class DockInfo
	{
		public DockingStyle dStyle;
		public Rectangle rcDockArea;
	}

	/// <summary>A node of the docking layout, with its parent and children.</summary>
	public class DockControllerBase
	{
		private readonly ArrayList _childControllers = new ArrayList();

		public DockControllerBase ParentController { get; internal set; }

		public ArrayList ChildControllers
		{
			get { return _childControllers; }
		}

		public DockInfo DICurrent { get; internal set; }
	}

	/// <summary>The layout node of one docked control (its DockHost).</summary>
	public class DockHostController : DockControllerBase
	{
		/// <summary>True while the control is being hidden (closed).</summary>
		public bool _isClosing;

		internal DockHostController(DockHost host)
		{
			Host = host;
			DICurrent = new DockInfo();
			DINew = DICurrent;
		}

		public DockHost Host { get; private set; }

		/// <summary>The dock state the control is changing to (the current one when no change runs).</summary>
		public DockInfo DINew { get; internal set; }

		/// <summary>The state before the last change, while the control sits in another state.</summary>
		public DockInfo DCRCurrent { get; internal set; }

		/// <summary>The edge the control is docked to (Tabbed when it is a tab).</summary>
		public DockingStyle DockEdge
		{
			get { return DICurrent.dStyle; }
		}

		/// <summary>The area of the control's host within the host form.</summary>
		public Rectangle LayoutRect
		{
			get
			{
				if (Host.Parent == null)
				{
					return Rectangle.Empty;
				}
				Form form = Host.FindForm();
				return form == null ? Host.Bounds : form.RectangleToClient(Host.RectangleToScreen(Host.ClientRectangle));
			}
		}

		/// <summary>True when the control is the shown page of its tab group.</summary>
		public bool IsSelectedTabPage
		{
			get
			{
				DockTabController tabs = ParentController as DockTabController;
				return tabs != null && tabs.TabControl.SelectedTab is DockTabPage && ((DockTabPage)tabs.TabControl.SelectedTab).dhcClient == this;
			}
		}

		/// <summary>Whether hiding and showing the control again brings back its former layout node.</summary>
		public bool WillShowPrevController()
		{
			return !_isClosing;
		}
	}

	/// <summary>The layout node of a group of tabbed controls.</summary>
	public class DockTabController : DockControllerBase
	{
		internal DockTabController(DockTabControl tabControl)
		{
			TabControl = tabControl;
			DICurrent = new DockInfo();
		}

		public DockTabControl TabControl { get; private set; }
	}

	/// <summary>The panel a docked control sits in, with its caption bar.</summary>
	public class DockHost : Panel
	{
		private readonly Label _caption = new Label();
		private readonly Button _autoHideButton = new Button();
		private readonly Button _closeButton = new Button();
		private readonly ToolTip _toolTip = new ToolTip();

		internal DockHost(DockingManager manager, Control client)
		{
			Manager = manager;
			Client = client;
			InternalController = new DockHostController(this);

			Panel captionBar = new Panel { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.ActiveCaption };
			_caption.Dock = DockStyle.Fill;
			_caption.ForeColor = SystemColors.ActiveCaptionText;
			_caption.TextAlign = ContentAlignment.MiddleLeft;
			_closeButton.Text = "x";
			_closeButton.Dock = DockStyle.Right;
			_closeButton.Width = 20;
			_closeButton.FlatStyle = FlatStyle.Flat;
			_closeButton.BackColor = SystemColors.Control;
			_closeButton.ForeColor = SystemColors.ControlText;
			_autoHideButton.Text = "-";
			_autoHideButton.Dock = DockStyle.Right;
			_autoHideButton.Width = 20;
			_autoHideButton.FlatStyle = FlatStyle.Flat;
			_autoHideButton.BackColor = SystemColors.Control;
			_autoHideButton.ForeColor = SystemColors.ControlText;
			captionBar.Controls.Add(_caption);
			captionBar.Controls.Add(_autoHideButton);
			captionBar.Controls.Add(_closeButton);
			CaptionBar = captionBar;

			_closeButton.Click += delegate { Manager.SetDockVisibility(Client, false); };
			_autoHideButton.Click += delegate { Manager.SetAutoHideMode(Client, !Manager.GetAutoHideMode(Client)); };
			_caption.MouseUp += HandleCaptionMouseUp;
			_caption.DoubleClick += delegate { Manager.ToggleFloating(Client); };

			client.Dock = DockStyle.Fill;
			Controls.Add(client);
			Controls.Add(captionBar);
		}

		internal DockingManager Manager { get; private set; }

		internal Control Client { get; private set; }

		internal Panel CaptionBar { get; private set; }

		/// <summary>The layout node of the hosted control.</summary>
		public DockControllerBase InternalController { get; private set; }

		internal void UpdateCaption(string text, string autoHideTip, string closeTip)
		{
			_caption.Text = text;
			_toolTip.SetToolTip(_autoHideButton, autoHideTip);
			_toolTip.SetToolTip(_closeButton, closeTip);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Manager.OnControlActivated(Client);
		}

		private void HandleCaptionMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Manager.ShowContextMenu(Client, _caption.PointToScreen(e.Location));
			}
		}
	}

	/// <summary>The tab control of a group of tabbed docked controls.</summary>
	public class DockTabControl : TabControl
	{
		public DockTabControl()
		{
			Alignment = TabAlignment.Bottom;
			ShowToolTips = true;
		}
	}

	/// <summary>A tab of a tab group; dhcClient is the layout node of the control it shows.</summary>
	public class DockTabPage : TabPage
	{
		public DockHostController dhcClient;

		internal DockTabPage(DockHostController client)
		{
			dhcClient = client;
		}
	}

	/// <summary>The tool window a floating docked control sits in.</summary>
	public class FloatingForm : Form
	{
		internal FloatingForm(DockingManager manager, DockHost host)
		{
			Manager = manager;
			Host = host;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			host.Dock = DockStyle.Fill;
			Controls.Add(host);
		}

		internal DockingManager Manager { get; private set; }

		internal DockHost Host { get; private set; }

		/// <summary>Closing the window hides the control; it stays floating for the next show.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Manager.SetDockVisibility(Host.Client, false);
			}
		}
	}

	/// <summary>The MDI child form a docked control sits in while it is shown as a document.</summary>
	public class DockingWrapperForm : Form
	{
		internal DockingWrapperForm(DockingManager manager, Control client)
		{
			Manager = manager;
			Client = client;
			ShowInTaskbar = false;
			client.Dock = DockStyle.Fill;
			Controls.Add(client);
		}

		internal DockingManager Manager { get; private set; }

		internal Control Client { get; private set; }

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right)
			{
				Manager.ShowContextMenu(Client, PointToScreen(e.Location));
			}
		}
	}

	/// <summary>Names the control whose dock state is about to change or has changed.</summary>
	public class DockStateChangeEventArgs : EventArgs
	{
		public DockStateChangeEventArgs(Control[] controls)
		{
			Controls = controls;
		}

		public Control[] Controls { get; private set; }
	}

	public delegate void DockStateChangeEventHandler(object sender, DockStateChangeEventArgs arg);

	/// <summary>Names the control that is about to be shown or hidden.</summary>
	public class DockVisibilityChangingEventArgs : EventArgs
	{
		public DockVisibilityChangingEventArgs(Control control)
		{
			Control = control;
		}

		public Control Control { get; private set; }

		public bool Cancel { get; set; }
	}

	public delegate void DockVisibilityChangingEventHandler(object sender, DockVisibilityChangingEventArgs arg);

	/// <summary>Names the control that was shown or hidden.</summary>
	public class DockVisibilityChangedEventArgs : EventArgs
	{
		public DockVisibilityChangedEventArgs(Control control)
		{
			Control = control;
		}

		public Control Control { get; private set; }
	}

	public delegate void DockVisibilityChangedEventHandler(object sender, DockVisibilityChangedEventArgs arg);

	/// <summary>Names the control that became active.</summary>
	public class DockActivationChangedEventArgs : EventArgs
	{
		public DockActivationChangedEventArgs(Control control)
		{
			Control = control;
		}

		public Control Control { get; private set; }
	}

	public delegate void DockActivationChangedEventHandler(object sender, DockActivationChangedEventArgs arg);

	/// <summary>The context menu about to be shown for a docked control; a null ContextMenu shows none.</summary>
	public class DockContextMenuEventArgs : EventArgs
	{
		public DockContextMenuEventArgs(Control owner, PopupMenu contextMenu)
		{
			Owner = owner;
			ContextMenu = contextMenu;
		}

		public Control Owner { get; private set; }

		public PopupMenu ContextMenu { get; set; }
	}

	public delegate void DockContextMenuEventHandler(object sender, DockContextMenuEventArgs arg);
}
