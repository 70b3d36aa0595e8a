/*
 * Keeps a name-keyed registry of bar GUI items, runs DotNetBar's customise mode, and mirrors
 * end-user toolbar edits into the structured action layer. The constructor hooks the library's
 * customize events, and a frame-window instance publishes itself in StaticObjectsPool so
 * GetInstance can find it. Entering customise mode fills Items with palette entries for
 * customizable actions plus a new-menu template, notifies bars and registered items, and then
 * raises EnterCustomiseMode; exiting clears Items and notifies them again. Inserts, moves, deletes
 * and new bars made in that mode are turned into StructuredLayerInserter and
 * StructuredLayerRemover calls. Context-menu and toolbar creation are delegated to
 * ActionsGUICreator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Callalor.DDP.BarInterface;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.CustomiseManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.BarImplementation.APILayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	public class BarGUIManager : DotNetBarManager, IBarGUIManager, IActionCreator, ICustomiseManager
	{
		/// <summary>
		/// An inserted item whose Name starts with this prefix is treated as newly added from the
		/// palette; any other inserted item is treated as moved.
		/// </summary>
		public static readonly string TEMP_ITEM_ID = "$TEMP$";

		private bool _isCustomizing;
		private bool _popupMenuActive;

		private BarResourceManager _resourceManager;
		protected ActionsGUICreator _actionGUICreator;
		/// <summary>
		/// Keyed by each item's Name at registration time; RegisterItem lets one instance hold a
		/// name and rejects a second instance under it.
		/// </summary>
		private readonly Dictionary<string, BaseItem> _registeredItems = new Dictionary<string, BaseItem>(300);

		public event SynchronizeBarVisibilityHandler SynchronizeBarVisibility;
		public event EnterCustomiseModeEventHandler EnterCustomiseMode;
		public event ExitCustomiseModeEventHandler ExitCustomiseMode;

		public BarResourceManager ResourceManager
		{
			get { return _resourceManager; }
		}

		/// <summary>
		/// Lets BarGUI instances raise SynchronizeBarVisibility through their manager; with no
		/// subscribers it does nothing.
		/// </summary>
		internal void OnSynchronizeBarVisibility(BarGUI bar, bool visibility)
		{
			if (SynchronizeBarVisibility != null)
			{
                SynchronizeBarVisibility(this, new SynchronizeBarVisibilityEventArgs(bar, visibility));
			}
		}

		/// <summary>
		/// resourceAssemblyName is checked before any event is hooked, even when resources is empty
		/// and the assembly would not be loaded.
		/// </summary>
		public BarGUIManager(IContainer components, string resources, AssemblyName resourceAssemblyName, bool isFrameWindowInstance)
			: base(components)
		{
			if (resourceAssemblyName == null)
			{
				throw new ArgumentNullException("resourceAssemblyName");
			}

			EndUserCustomize += HandleEndUserCustomize;
			EnterCustomize += HandleEnterCustomize;
			ExitCustomize += HandleExitCustomize;
			MdiSystemItemVisible = true;
			ResetDefinition += HandleResetDefinition;

			// Only the first frame-window instance is published, so GetInstance keeps returning
			// that one even after others are constructed.
			if (isFrameWindowInstance && !StaticObjectsPool.IsVariableRegistered(typeof(BarGUIManager).FullName))
			{
				StaticObjectsPool.RegisterStaticObject(typeof(BarGUIManager).FullName, this);
			}

			// A null or empty resources value leaves _resourceManager null, and
			// HandleEnterCustomize then uses literal English text.
			if (!string.IsNullOrEmpty(resources))
			{
				_resourceManager = new BarResourceManager(resources, Assembly.Load(resourceAssemblyName));
			}

			_actionGUICreator = new ActionsGUICreator(this);
		}

		/// <summary>
		/// The four dock sites are recalculated first, floating bars (DockSide None) then get their
		/// own size, layout and repaint pass, and every BarGUI finally resynchronises its
		/// visibility.
		/// </summary>
		public void RefreshDockSites()
		{
			foreach (var site in GetDockSites())
				if (site != null) site.RecalcLayout();

			foreach (Bar bar in Bars)
			{
				if (bar.DockSide == eDockSide.None)
				{
					bar.RecalcSize();
					bar.RecalcLayout();
					bar.Refresh();
				}

				BarGUI barGUI = bar as BarGUI;
				if (barGUI != null)
				{
					barGUI.SynchronizeVisibility();
				}
			}
		}

		private DockSite[] GetDockSites()
		{
			return new[] { TopDockSite, LeftDockSite, RightDockSite, BottomDockSite };
		}

		/// <summary>
		/// Removes the four handlers attached in the constructor and drops the creator, which
		/// Create and the other delegating members need.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_actionGUICreator = null;
				_resourceManager = null;

				EndUserCustomize -= HandleEndUserCustomize;
				EnterCustomize -= HandleEnterCustomize;
				ExitCustomize -= HandleExitCustomize;
				ResetDefinition -= HandleResetDefinition;
			}
			base.Dispose(disposing);
		}

		#region Public methods and properties

		/// <summary>
		/// New bars come out as empty ToolbarGUI instances; HandleNewBarCreated depends on this
		/// when it casts the created bar to ToolbarGUI.
		/// </summary>
		public override Bar CreateToolBar(string title)
		{
			ToolbarGUI toolbar = new ToolbarGUI();
			toolbar.Text = title;
			toolbar.Items.Clear();

			return toolbar;
		}

		/// <summary>
		/// Returns null when no frame-window instance has been registered or the pooled value is
		/// not a BarGUIManager.
		/// </summary>
		public static BarGUIManager GetInstance()
		{
			return StaticObjectsPool.GetValue(typeof(BarGUIManager).FullName) as BarGUIManager;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Bars are notified first, then the palette entries built by HandleEnterCustomize are
		/// cleared, and only after that are registered items notified and the event raised.
		/// </summary>
		private void HandleExitCustomize(object sender, EventArgs e)
		{
			foreach (Bar bar in Bars)
			{
				IGuiContainer container = bar as IGuiContainer;
				if (container != null)
					container.OnExitCustomize();
			}

			Items.Clear();
			_isCustomizing = false;

			foreach (BaseItem item in _registeredItems.Values)
			{
				IGuiItem gui = item as IGuiItem;
				if (gui != null)
					gui.OnExitCustomize();
			}

			if (ExitCustomiseMode != null)
				ExitCustomiseMode(this, new CustomiseManagerEventArgs());
		}

		private void HandleEnterCustomize(object sender, EventArgs e)
		{
			foreach (Bar bar in Bars)
			{
				IGuiContainer container = bar as IGuiContainer;
				if (container != null)
					container.OnEnterCustomize();
			}

			// Counts only the actions that produce an item; for example, three qualifying actions
			// whose items are named "Cmd" become "Cmd0", "Cmd1" and "Cmd2".
			int i = 0;
			foreach (Callalor.DDP.DesktopObjects.Actions.Action action in RegisteredActions.GetInstance().Actions.Values)
			{
				if (action.IsCustomizable)
				{
					BaseItem item = null;
					// These checks are independent ifs, so for an action matching several types
					// the last matching check decides; an action matching none produces no item
					// and uses no index.
					if (typeof(CommandActionImpl).IsInstanceOfType(action))
					{
						item = new CommandActionGUI(this, action as CommandActionImpl);
					}

					if (typeof(ToggleStateActionImpl).IsInstanceOfType(action))
					{
						item = new ToggleStateActionGUI(this, action as ToggleStateActionImpl);
					}

					if (typeof(EnterTextActionImpl).IsInstanceOfType(action))
					{
						item = new EnterTextActionGUI(this, action as EnterTextActionImpl);
					}

					if (typeof(DynamicSubListActionImpl).IsInstanceOfType(action))
					{
						item = new DynamicSubListActionGUI(this, action as DynamicSubListActionImpl);
					}

					if (typeof(SelectFromListActionImpl).IsInstanceOfType(action))
					{
						item = new SelectFromListActionGUI(this, action as SelectFromListActionImpl);
					}

					if (typeof(HostControlActionImpl).IsInstanceOfType(action))
					{
						item = new HostControlActionGUI(this, action as HostControlActionImpl);
					}

					if (item != null)
					{
						item.Name = item.Name + i++;
						item.Visible = true;
						item.Enabled = true;
						Items.Add(item);
					}
				}
			}

			// A template entry for creating a new menu; its caption and category come from the
			// "NewMenuItem" resource when a resource manager exists.
			SublistGUI newMenuItem = new SublistGUI(this, true);
			if (_resourceManager != null)
			{
				newMenuItem.Text = _resourceManager.GetString("NewMenuItem");
				newMenuItem.Category = _resourceManager.GetString("NewMenuItem");
			}
			else
			{
				newMenuItem.Text = "New Menu";
				newMenuItem.Category = "New Menu";
			}
			newMenuItem.PopupType = ePopupType.Menu;
			Items.Add(newMenuItem);

			foreach (BaseItem item in _registeredItems.Values)
			{
				IGuiItem gui = item as IGuiItem;
				if (gui != null)
					gui.OnEnterCustomize();
			}

			// The flag is set only after every registered item has been notified, so IsCustomizing
			// still reads false inside their OnEnterCustomize callbacks.
			_isCustomizing = true;

			if (EnterCustomiseMode != null)
				EnterCustomiseMode(this, new CustomiseManagerEventArgs());
		}

		/// <summary>
		/// The sender is the item being reset; senders that are not IGuiItem are ignored.
		/// </summary>
		private static void HandleResetDefinition(object sender, EventArgs e)
		{
			IGuiItem gui = sender as IGuiItem;
			if (gui != null)
				gui.ResetCustomData();
		}

		public bool IsCustomizing
		{
			get { return _isCustomizing; }
		}

		#endregion

		public void HideAllToolbars()
		{
			foreach (Bar bar in Bars)
			{
				var toolbar = bar as ToolbarGUI;
				if (toolbar != null)
					toolbar.Visible = false;
			}
		}

		/// <summary>
		/// Returns the first bar whose Name matches key under a case-sensitive, culture-aware
		/// comparison; it returns null if there is no match or the bar is not a T.
		/// </summary>
		internal T FindBar<T>(string key) where T : class
		{
			Bar bar = null;

			foreach (Bar b in Bars)
			{
				if (string.Compare(b.Name, key) == 0)
				{
					bar = b;
					break;
				}
			}

			return bar as T;
		}

		/// <summary>
		/// Registering the same instance again is a no-op. A different instance under an existing
		/// name throws ArgumentException, and a null Name makes the dictionary throw.
		/// </summary>
		internal void RegisterItem(BaseItem item)
		{
			if (_registeredItems.ContainsKey(item.Name))
			{
				if (_registeredItems[item.Name] == item)
					return;
				else
					throw new ArgumentException("A different item with the same key already exists in the dictionary.", "Key = " + item.Name);
			}

			_registeredItems.Add(item.Name, item);
		}

		/// <summary>
		/// Removes whatever is stored under the item's current Name, and does nothing when that
		/// name is absent.
		/// </summary>
		internal void UnregisterItem(BaseItem item)
		{
			_registeredItems.Remove(item.Name);
		}

		/// <summary>
		/// GetAllItemsWithTag and GetAllBarsWithTag later match this tag with ==, which on object
		/// is reference equality, so a boxed value type passed twice will not match itself.
		/// </summary>
		internal void TagAllItems(object tag)
		{
			foreach (BaseItem item in _registeredItems.Values)
				item.Tag = tag;

			foreach (Bar bar in Bars)
				bar.Tag = tag;
		}

		public void TagContextMenus(object tag)
		{
			foreach (BaseItem item in ContextMenus)
			{
				TagContextMenu(item, tag);
			}
		}

		/// <summary>
		/// Recurses through SubItems so every nested menu entry gets the tag, not just the
		/// top-level context menus.
		/// </summary>
		private static void TagContextMenu(BaseItem item, object tag)
		{
			item.Tag = tag;
			foreach(BaseItem subItem in item.SubItems)
			{
				TagContextMenu(subItem,tag);	
			}
		}

		/// <summary>
		/// Returns null instead of an empty array when no registered item carries the tag.
		/// </summary>
		internal BaseItem[] GetAllItemsWithTag(object tag)
		{
			List<BaseItem> items = new List<BaseItem>(_registeredItems.Count);
			foreach (BaseItem item in _registeredItems.Values)
			{
				if (item.Tag == tag)
					items.Add(item);
			}

			if (items.Count == 0)
				return null;

			return items.ToArray();
		}

		internal Bar[] GetAllBarsWithTag(object tag)
		{
			List<Bar> items = new List<Bar>(Bars.Count);
			foreach (Bar bar in Bars)
			{
				if (bar.Tag == tag)
					items.Add(bar);
			}

			if (items.Count == 0)
				return null;

			return items.ToArray();
		}

		/// <summary>
		/// Returns null both for an unknown key and for an item that is not a T.
		/// </summary>
		public T FindItem<T>(string key) where T : class
		{
			if (!_registeredItems.ContainsKey(key))
				return null;

			return _registeredItems[key] as T;
		}

		/// <summary>
		/// Goes through each ToolbarGUI's API object, unlike HideAllToolbars, which sets Visible on
		/// the bar directly.
		/// </summary>
		public void SetToolbarVisibility(bool visible)
		{
			foreach (Bar bar in Bars)
			{
				ToolbarGUI toolbar = bar as ToolbarGUI;
				if(toolbar != null)  toolbar.SetAPIObjectVisibility(visible);
			}
		}

		#region Nachtraegliches Erzeugen der StructuredLayer-Connections

		/// <summary>
		/// Only these four customise actions are mirrored into the structured layer; any other
		/// action is ignored.
		/// </summary>
		private void HandleEndUserCustomize(object sender, EndUserCustomizeEventArgs e)
		{
			switch (e.Action)
			{
				case eEndUserCustomizeAction.ItemInserted:
					BaseItem item = sender as BaseItem;
					if (item.Name.StartsWith(TEMP_ITEM_ID))
						HandleItemInserted(sender);
					else
						HandleItemMoved(sender);
					break;

				case eEndUserCustomizeAction.ItemDeleted:
					HandleItemDeleted(sender);
					break;

				case eEndUserCustomizeAction.NewBarCreated:
					HandleNewBarCreated(sender);
					break;

				case eEndUserCustomizeAction.BarUserDeleted:
					HandleBarDeleted(sender);
					break;
			}
		}

		/// <summary>
		/// Removes the structured container keyed by the bar's Name, then releases references held
		/// by every item tree and finally by the bar itself.
		/// </summary>
		private static void HandleBarDeleted(object sender)
		{
			BarGUI bar = sender as BarGUI;

			StructuredLayerRemover remover = new StructuredLayerRemover(StructuredLayerRoot.GetInstance());
			remover.DeleteContainer(bar.Name);

			foreach (BaseItem item in bar.Items)
				ReleaseItem(item);

			((IGuiContainer)bar).ReleaseRefs();
		}

		// recursive
		private static void ReleaseItem(BaseItem item)
		{
			// Children are released before their parent, so a whole submenu tree is released
			// bottom-up.
			foreach (BaseItem child in item.SubItems)
				ReleaseItem(child);

			IGuiItem gui = item as IGuiItem;
			if (gui != null)
				gui.ReleaseRefs();
		}

		/// <summary>
		/// The manager is attached before naming and connecting the bar. The "B" format yields a
		/// braced GUID, so the container key CustomToolbarID + "." + name is unique and the
		/// ActionContainers.Add call does not hit a duplicate key.
		/// </summary>
		private void HandleNewBarCreated(object sender)
		{
			ToolbarGUI toolBar = sender as ToolbarGUI;

			toolBar.SetBarManager(this);

			toolBar.Name = Guid.NewGuid().ToString("B");
			string containerKey = StructuredActionContainer.CustomToolbarID + '.' + toolBar.Name;

			StructuredActionContainer container = new StructuredActionContainer(containerKey, null);
			StructuredLayerRoot.GetInstance().ActionContainers.Add(containerKey, container);

			toolBar.ConnectToStructuredLayer(container);
			toolBar.InitializeToolbarLayoutInfo();
		}

		/// <summary>
		/// Removes the deleted GUI item's structured counterpart from the layer.
		/// </summary>
		private static void HandleItemDeleted(object sender)
		{
			IGuiItem item = sender as IGuiItem;

			StructuredLayerRemover remover = new StructuredLayerRemover(StructuredLayerRoot.GetInstance());
			remover.DeleteItem(item.GroupItem, true);
		}

		/// <summary>
		/// Sublists get a CustomizedSublistItem; every other item gets a CustomizedGroupItem under
		/// a unique key derived from its action name. The item is connected before being inserted
		/// after its preceding sibling.
		/// </summary>
		private static void HandleItemInserted(object sender)
		{
			BaseItem dotNetItem = sender as BaseItem;
			IGuiItem guiItem = sender as IGuiItem;
			IGuiParent guiParent = guiItem.Parent;
			StructuredItemParent parent = guiParent.GroupItemParent;
			string sequenceName = guiItem.CustomizedItemForAction;

			ActionGroupItem child;
			if (typeof(SublistGUI).IsInstanceOfType(dotNetItem))
				child = new CustomizedSublistItem();
			else
			{
				sequenceName = CustomizedGroupItem.GetUniqueKeyForCustomizedItem(sequenceName);
				child = new CustomizedGroupItem(sequenceName);
			}

			StructuredItem groupChild = new StructuredItem(child, parent);
			guiItem.ConnectToStructuredLayer(groupChild);

			StructuredItem preItem = null;
            // The anchor is the previous sibling's structured item; for example, at index 2 it is
            // SubItems[1].GroupItem, and at index 0 or when the item is not found the anchor is
            // null.
            int idx = dotNetItem.Parent.SubItems.IndexOf(dotNetItem);
            if (idx > 0)
            {
                IGuiItem pre = dotNetItem.Parent.SubItems[idx - 1] as IGuiItem;
                preItem = pre.GroupItem;
            }

			StructuredLayerInserter layerInserter = new StructuredLayerInserter(StructuredLayerRoot.GetInstance());
			layerInserter.InsertItem(groupChild, parent, preItem, true);
		}

		/// <summary>
		/// Reinserts the item's existing structured counterpart under its new parent, after its new
		/// preceding sibling, without creating a new one.
		/// </summary>
		private static void HandleItemMoved(object sender)
		{
			BaseItem dotNetItem = sender as BaseItem;
			IGuiItem guiItem = sender as IGuiItem;
			StructuredItem groupChild = guiItem.GroupItem;

			IGuiParent guiParent = guiItem.Parent;
			StructuredItemParent parent = guiParent.GroupItemParent;

			StructuredItem preItem = null;
            int idx = dotNetItem.Parent.SubItems.IndexOf(dotNetItem);
            if (idx > 0)
            {
                IGuiItem pre = dotNetItem.Parent.SubItems[idx - 1] as IGuiItem;
                preItem = pre.GroupItem;
            }

			StructuredLayerInserter layerInserter = new StructuredLayerInserter(StructuredLayerRoot.GetInstance());
			layerInserter.InsertItem(groupChild, parent, preItem, true);

			// Slot items get an extra notification, and only after the structured layer reflects
			// the move.
			if (dotNetItem as CustomizableSlotItemGUI != null)
				(dotNetItem as CustomizableSlotItemGUI).HandleSlotItemMoved();
		}

		#endregion

		/// <summary>
		/// Resets BarFunctionsAccessor's resource manager; this manager's own _resourceManager is
		/// left unchanged.
		/// </summary>
		public void ResetResourceManager()
		{
			BarFunctionsAccessor.ResetResourceManager();
		}

		/// <summary>
		/// Unmapped frame styles keep the current Style, and only Bfc2008 turns ThemeAware on. Both
		/// properties are assigned only when the value changes, and the dock sites are then
		/// repainted.
		/// </summary>
		public void ApplyBarStyle(DesktopFrameStyle frameStyle)
		{
			eDotNetBarStyle barStyle;
			switch (frameStyle)
			{
				case DesktopFrameStyle.BfcWindowsXP:
					barStyle = eDotNetBarStyle.OfficeXP;
					break;

				case DesktopFrameStyle.HmiWindowsXP:
					barStyle = eDotNetBarStyle.Office2000;
					break;

				case DesktopFrameStyle.HmiWindowsVista:
					barStyle = eDotNetBarStyle.Office2003;
					break;

				case DesktopFrameStyle.HmiSepIX5:
					barStyle = eDotNetBarStyle.VS2005;
					break;

				case DesktopFrameStyle.Bfc2008:
					barStyle = eDotNetBarStyle.Office2000;
					break;

				default:
					barStyle = Style;
					break;
			}

			if (Style != barStyle)
			{
				Style = barStyle;
			}

			bool themeAware = frameStyle == DesktopFrameStyle.Bfc2008;
			if (ThemeAware != themeAware)
			{
				ThemeAware = themeAware;
			}

			if (TopDockSite != null) TopDockSite.Refresh();
			if (BottomDockSite != null) BottomDockSite.Refresh();
			if (LeftDockSite != null) LeftDockSite.Refresh();
			if (RightDockSite != null) RightDockSite.Refresh();
        }

        public bool HasFocusedBar()
        {
            return GetFocusedBar != null;
        }

        /// <summary>
        /// True only for DotNetBar's own customize dialog; null or any other form gives false.
        /// </summary>
        public bool IsCustomizedForm(Form frm)
        {
            frmCustomize custFrm = frm as frmCustomize;

            if (custFrm != null)
                return true;

            return false;
        }

		#region IBarGUIManager Members

        /// <summary>
        /// Resets the flag and then enumerates top-level windows synchronously; the callback sets
        /// the flag and stops enumeration once one of them is a popup container.
        /// </summary>
        bool IBarGUIManager.IsPopupMenuActive
        {
            get 
            {
                _popupMenuActive = false;
                NativeAPI.EnumWindowsProc callBack = this.EvalPopupMenuWindow;
                NativeAPI.EnumWindows(callBack, 0); 

                return _popupMenuActive; 
            }
        }

        //helper for enum all windows
        private bool EvalPopupMenuWindow(int hWnd, int lParam)
        {
            
            // FromHandle yields null for windows that are not WinForms controls of this process,
            // and those are skipped.
            Control control = Control.FromHandle(new IntPtr(hWnd));
            if (control != null)
            {
                // This is an exact type check, so subclasses of PopupContainer are not counted.
                if (control.GetType() == typeof(DevComponents.DotNetBar.PopupContainer))
                {
                    _popupMenuActive = true;
                    return false;
                } 
            }
            return true;
        }

        public void Create(bool delayed, GUICreatorFlags behavior)
		{
			_actionGUICreator.Create(delayed, behavior);
		}

		public void DeleteContextMenu(string key)
		{
			_actionGUICreator.DeleteContextMenu(key);
		}

		public void ShowContextMenu(Callalor.DDP.DesktopObjects.DesktopObject menu, Point where)
		{
			_actionGUICreator.ShowContextMenu(menu,where);
		}

		public void CreateToolWindowToolbar(Callalor.DDP.DesktopObjects.DesktopObject toolbar)
		{
			_actionGUICreator.CreateToolWindowToolbar(toolbar);
		}

		/// <summary>
		/// Unlike Create and the other delegating members, this tolerates a missing creator: it
		/// reads false and ignores assignments.
		/// </summary>
		public bool Freeze
		{
			get
			{
				return _actionGUICreator != null && _actionGUICreator.Freeze;
			}
			set
			{
				if (_actionGUICreator != null)
				{
					_actionGUICreator.Freeze = value;
				}
			}
		}

		/// <summary>
		/// Explicit interface member that forwards to the base manager's SuspendLayout property.
		/// </summary>
		bool IBarGUIManager.SuspendLayout
		{
			get { return SuspendLayout; }
			set { SuspendLayout = value; }
		}

		#endregion

		#region ICustomiseManager Members

		bool ICustomiseManager.IsInCustomiseMode
		{
			get { return _isCustomizing; }
		}

		void ICustomiseManager.OpenCustomiseDialog()
		{
			Customize();
		}

		#endregion
	}

    /// <summary>
    /// Carries the bar and the visibility requested for it when SynchronizeBarVisibility is raised.
    /// </summary>
    public class SynchronizeBarVisibilityEventArgs
    {
        private readonly Bar _bar;
        private readonly bool _visibility;

        public Bar Bar
        {
            get { return _bar; }
        }

        public bool Visibility
        {
            get { return _visibility; }
        }

        public SynchronizeBarVisibilityEventArgs(Bar bar, bool visibility)
        {
            _bar = bar;
            _visibility = visibility;
        }
    }
}
