// Stand-in for the Syncfusion Windows Forms tools (not served): tabbed MDI, written from the DDP
// callers. Each MDI child of the attached form gets a tab in a tab group (a TabHost strip above
// the MDI client area); choosing a tab activates its child, and children show maximized as
// documents. New groups get their own strip and part of the area (rows, or columns side by side
// with their strips in one row); documents move between groups.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>Shows the MDI children of a form as tabs, in one or more tab groups.</summary>
	public class TabbedMDIManager : Component
	{
		private readonly List<TabHost> _tabHosts = new List<TabHost>();
		private readonly Dictionary<Form, TabPageAdv> _pages = new Dictionary<Form, TabPageAdv>();
		private Form _mdiContainer;
		private int _lockCount;

		public TabbedMDIManager()
		{
			Horizontal = true;
		}

		public TabbedMDIManager(IContainer container)
			: this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		/// <summary>The form whose MDI children are shown as tabs.</summary>
		public Form MdiParent
		{
			get { return _mdiContainer; }
		}

		/// <summary>The tab groups, first to last.</summary>
		public TabHost[] TabGroupHosts
		{
			get { return _tabHosts.ToArray(); }
		}

		/// <summary>True when the tab groups are laid out one above the other.</summary>
		public bool Horizontal { get; set; }

		/// <summary>The size of the area the documents are shown in.</summary>
		public Size MDIContainerSize
		{
			get
			{
				MdiClient client = FindMdiClient();
				return client == null ? Size.Empty : client.ClientSize;
			}
		}

		/// <summary>Starts showing the form's MDI children as tabs.</summary>
		public void AttachToMdiContainer(Form form)
		{
			if (_mdiContainer == form)
			{
				return;
			}
			DetachFromMdiContainer(_mdiContainer, false);
			_mdiContainer = form;
			form.IsMdiContainer = true;
			form.MdiChildActivate += HandleMdiChildActivate;
			form.Resize += HandleContainerResize;
			foreach (Form child in form.MdiChildren)
			{
				AddPage(child);
			}
		}

		/// <summary>Stops showing tabs; the children stay where they are unless closeChildren is set.</summary>
		public void DetachFromMdiContainer(Form form, bool closeChildren)
		{
			if (form == null || form != _mdiContainer)
			{
				return;
			}
			form.MdiChildActivate -= HandleMdiChildActivate;
			form.Resize -= HandleContainerResize;
			foreach (Form child in new List<Form>(_pages.Keys))
			{
				RemovePage(child);
				if (closeChildren)
				{
					child.Close();
				}
			}
			foreach (TabHost host in _tabHosts)
			{
				form.Controls.Remove(host);
				host.Dispose();
			}
			_tabHosts.Clear();
			_mdiContainer = null;
		}

		/// <summary>The tab page of the form, or null.</summary>
		public TabPageAdv GetTabPage(Form form)
		{
			TabPageAdv page;
			return form != null && _pages.TryGetValue(form, out page) ? page : null;
		}

		/// <summary>The tab group that holds the form, or null.</summary>
		public TabHost GetTabHost(Form form)
		{
			TabPageAdv page = GetTabPage(form);
			return page == null ? null : page.Host;
		}

		/// <summary>The index of the form's tab group, or -1.</summary>
		public int GetTabGroupIndex(Form form)
		{
			return _tabHosts.IndexOf(GetTabHost(form));
		}

		/// <summary>The index of the form's tab within its group, or -1.</summary>
		public int GetTabIndex(Form form)
		{
			TabPageAdv page = GetTabPage(form);
			return page == null ? -1 : page.Host.MDITabPanel.TabPages.IndexOf(page);
		}

		/// <summary>Moves the form's tab into the given group.</summary>
		public void MoveDocTo(Form form, TabHost target)
		{
			TabPageAdv page = GetTabPage(form);
			if (page == null || target == null || page.Host == target || !_tabHosts.Contains(target))
			{
				return;
			}
			TabHost source = page.Host;
			source.MDITabPanel.TabPages.Remove(page);
			page.Host = target;
			target.MDITabPanel.TabPages.Add(page);
			target.MDITabPanel.SelectedTab = page;
			RemoveEmptyGroup(source);
			LayoutGroups();
		}

		/// <summary>Moves the form into a new group laid out below the others.</summary>
		public void CreateNewHorizontalGroup(Form form)
		{
			Horizontal = true;
			MoveDocTo(form, AddTabHost());
		}

		/// <summary>Moves the form into a new group laid out beside the others.</summary>
		public void CreateNewVerticalGroup(Form form)
		{
			Horizontal = false;
			MoveDocTo(form, AddTabHost());
		}

		/// <summary>Selects the tab of the active MDI child.</summary>
		public void UpdateActiveTabHost()
		{
			if (_mdiContainer == null)
			{
				return;
			}
			TabPageAdv page = GetTabPage(_mdiContainer.ActiveMdiChild);
			if (page != null && page.Host.MDITabPanel.SelectedTab != page)
			{
				page.Host.MDITabPanel.SelectedTab = page;
			}
		}

		/// <summary>Stops laying out the MDI area until UnlockMDIClientUpdate; false when there is none.</summary>
		public bool LockMDIClientUpdate()
		{
			if (_mdiContainer == null)
			{
				return false;
			}
			_mdiContainer.SuspendLayout();
			_lockCount++;
			return true;
		}

		public void UnlockMDIClientUpdate()
		{
			if (_lockCount == 0 || _mdiContainer == null)
			{
				return;
			}
			_lockCount--;
			_mdiContainer.ResumeLayout(true);
		}

		/// <summary>Saves the group and tab index of each document under its form's name.</summary>
		public bool SaveTabGroupStates(AppStateSerializer serializer)
		{
			serializer.RemovePrefix("TabbedMDI.");
			serializer.SerializeObject("TabbedMDI.Horizontal", Horizontal);
			serializer.SerializeObject("TabbedMDI.GroupCount", _tabHosts.Count);
			foreach (KeyValuePair<Form, TabPageAdv> pair in _pages)
			{
				string prefix = "TabbedMDI.Doc." + pair.Key.Name + ".";
				serializer.SerializeObject(prefix + "Group", _tabHosts.IndexOf(pair.Value.Host));
				serializer.SerializeObject(prefix + "Index", GetTabIndex(pair.Key));
			}
			return _pages.Count > 0;
		}

		/// <summary>Moves the open documents into the groups saved for them; false when nothing was saved.</summary>
		public bool LoadTabGroupStates(AppStateSerializer serializer)
		{
			object groupCount = serializer.DeserializeObject("TabbedMDI.GroupCount");
			if (groupCount == null)
			{
				return false;
			}
			Horizontal = bool.Parse((string)serializer.DeserializeObject("TabbedMDI.Horizontal"));
			int count = int.Parse((string)groupCount, CultureInfo.InvariantCulture);
			while (_tabHosts.Count < count && _pages.Count > 0)
			{
				AddTabHost();
			}
			foreach (Form form in new List<Form>(_pages.Keys))
			{
				object group = serializer.DeserializeObject("TabbedMDI.Doc." + form.Name + ".Group");
				if (group == null)
				{
					continue;
				}
				int index = int.Parse((string)group, CultureInfo.InvariantCulture);
				if (index >= 0 && index < _tabHosts.Count)
				{
					MoveDocTo(form, _tabHosts[index]);
				}
			}
			foreach (TabHost host in new List<TabHost>(_tabHosts))
			{
				RemoveEmptyGroup(host);
			}
			return true;
		}

		private void HandleMdiChildActivate(object sender, EventArgs e)
		{
			Form child = _mdiContainer.ActiveMdiChild;
			if (child == null)
			{
				return;
			}
			if (!_pages.ContainsKey(child))
			{
				AddPage(child);
			}
			if (_tabHosts.Count == 1 && child.WindowState != FormWindowState.Maximized)
			{
				child.WindowState = FormWindowState.Maximized;
			}
			UpdateActiveTabHost();
		}

		private void AddPage(Form child)
		{
			TabHost host = _tabHosts.Count > 0 ? _tabHosts[0] : AddTabHost();
			TabPageAdv page = new TabPageAdv(child, host);
			page.Text = child.Text;
			_pages.Add(child, page);
			host.MDITabPanel.TabPages.Add(page);
			child.TextChanged += HandleChildTextChanged;
			child.FormClosed += HandleChildFormClosed;
			child.VisibleChanged += HandleChildVisibleChanged;
			child.Disposed += HandleChildDisposed;
		}

		private void RemovePage(Form child)
		{
			TabPageAdv page = GetTabPage(child);
			if (page == null)
			{
				return;
			}
			child.TextChanged -= HandleChildTextChanged;
			child.FormClosed -= HandleChildFormClosed;
			child.VisibleChanged -= HandleChildVisibleChanged;
			child.Disposed -= HandleChildDisposed;
			_pages.Remove(child);
			TabHost host = page.Host;
			host.MDITabPanel.TabPages.Remove(page);
			page.Dispose();
			RemoveEmptyGroup(host);
		}

		private void HandleChildTextChanged(object sender, EventArgs e)
		{
			TabPageAdv page = GetTabPage((Form)sender);
			if (page != null)
			{
				page.Text = ((Form)sender).Text;
			}
		}

		private void HandleChildFormClosed(object sender, FormClosedEventArgs e)
		{
			RemovePage((Form)sender);
		}

		private void HandleChildDisposed(object sender, EventArgs e)
		{
			RemovePage((Form)sender);
		}

		/// <summary>A hidden child keeps no tab; shown again, it gets one.</summary>
		private void HandleChildVisibleChanged(object sender, EventArgs e)
		{
			Form child = (Form)sender;
			TabPageAdv page = GetTabPage(child);
			if (page == null)
			{
				return;
			}
			TabControl tabs = page.Host.MDITabPanel;
			if (child.Visible && !tabs.TabPages.Contains(page))
			{
				tabs.TabPages.Add(page);
			}
			else if (!child.Visible && tabs.TabPages.Contains(page))
			{
				tabs.TabPages.Remove(page);
			}
		}

		private TabHost AddTabHost()
		{
			TabHost host = new TabHost(this);
			_tabHosts.Add(host);
			if (_mdiContainer != null)
			{
				_mdiContainer.Controls.Add(host);
				host.BringToFront();
				MdiClient client = FindMdiClient();
				if (client != null)
				{
					client.BringToFront();
				}
			}
			return host;
		}

		/// <summary>An empty group other than the first one goes away.</summary>
		private void RemoveEmptyGroup(TabHost host)
		{
			if (host.MDITabPanel.TabPages.Count > 0 || _tabHosts.Count <= 1 || HasPages(host))
			{
				return;
			}
			_tabHosts.Remove(host);
			if (host.Parent != null)
			{
				host.Parent.Controls.Remove(host);
			}
			host.Dispose();
			LayoutGroups();
		}

		private bool HasPages(TabHost host)
		{
			foreach (TabPageAdv page in _pages.Values)
			{
				if (page.Host == host)
				{
					return true;
				}
			}
			return false;
		}

		private void HandleContainerResize(object sender, EventArgs e)
		{
			LayoutGroups();
		}

		/// <summary>
		/// One group's documents fill the area. More groups share it: rows under the stacked strips,
		/// or columns (Horizontal false) with the strips side by side in the first strip's row.
		/// </summary>
		private void LayoutGroups()
		{
			MdiClient client = FindMdiClient();
			if (client == null || _tabHosts.Count == 0)
			{
				return;
			}
			int count = _tabHosts.Count;
			Size area = client.ClientSize;
			// All documents leave or take the maximised state first: MDI children share it.
			foreach (Form form in _pages.Keys)
			{
				form.WindowState = count == 1 ? FormWindowState.Maximized : FormWindowState.Normal;
			}
			TabHost first = _tabHosts[0];
			first.Dock = DockStyle.Top;
			first.Padding = new Padding(0, 0, Horizontal ? 0 : first.Width - first.Width / count, 0);
			for (int i = 0; i < count; i++)
			{
				TabHost host = _tabHosts[i];
				Rectangle part = Horizontal
					? new Rectangle(0, area.Height * i / count, area.Width, area.Height / count)
					: new Rectangle(area.Width * i / count, 0, area.Width / count, area.Height);
				if (i > 0)
				{
					host.Dock = Horizontal ? DockStyle.Top : DockStyle.None;
					if (!Horizontal)
					{
						host.Bounds = new Rectangle(first.Left + first.Width * i / count, first.Top, first.Width / count, first.Height);
						host.BringToFront();
					}
				}
				foreach (TabPageAdv page in host.MDITabPanel.TabPages)
				{
					if (count > 1)
					{
						page.Form.Bounds = part;
					}
				}
			}
			client.BringToFront();
		}

		internal void ActivatePage(TabPageAdv page)
		{
			if (page != null && page.Form != null && !page.Form.IsDisposed && _mdiContainer != null && _mdiContainer.ActiveMdiChild != page.Form)
			{
				page.Form.Activate();
			}
		}

		private MdiClient FindMdiClient()
		{
			if (_mdiContainer == null)
			{
				return null;
			}
			foreach (Control control in _mdiContainer.Controls)
			{
				MdiClient client = control as MdiClient;
				if (client != null)
				{
					return client;
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachFromMdiContainer(_mdiContainer, false);
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>A tab group: the tab strip above the documents of the group.</summary>
	public class TabHost : Panel
	{
		private readonly TabbedMDIManager _manager;
		private readonly TabControl _tabPanel = new TabControl();

		internal TabHost(TabbedMDIManager manager)
		{
			_manager = manager;
			Dock = DockStyle.Top;
			_tabPanel.Dock = DockStyle.Fill;
			_tabPanel.ShowToolTips = true;
			_tabPanel.SelectedIndexChanged += HandleSelectedIndexChanged;
			Controls.Add(_tabPanel);
			Height = Font.Height + 14;
		}

		/// <summary>The tab strip; its pages are the group's documents.</summary>
		public TabControl MDITabPanel
		{
			get { return _tabPanel; }
		}

		private void HandleSelectedIndexChanged(object sender, EventArgs e)
		{
			_manager.ActivatePage(_tabPanel.SelectedTab as TabPageAdv);
		}
	}

	/// <summary>The tab of one document.</summary>
	public class TabPageAdv : TabPage
	{
		internal TabPageAdv(Form form, TabHost host)
		{
			Form = form;
			Host = host;
		}

		/// <summary>The document the tab stands for.</summary>
		public Form Form { get; private set; }

		internal TabHost Host { get; set; }
	}
}
