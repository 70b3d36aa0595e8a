/*
 * Builds and keeps current the numbered window entries of the window menu. Create subscribes to
 * tool-window, document-window, desktop-start and layout-parameter events, reads the configured
 * entry count, and then builds a desktop object pool. That pool holds an external group with a
 * separator and a customizable slot, plus an internal group of 16 fixed actions that fills that
 * slot. Every subscribed event calls UpdateWindowList, which copies the windows in the
 * focused-windows order into those actions, but only after the desktop has started. Clicking an
 * entry opens or activates the window stored on its action.
 */
#region

using System;
using System.Reflection;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

#endregion

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	/// <summary>
	/// Maintains the window list entries of the window menu
	/// </summary>
	public class ENGWindowListManager
	{
		#region member vars

		/// <summary>
		/// The slot item in the external group gets this GUID, and the internal group references
		/// the same GUID, which is what places the 16 entries inside the slot.
		/// </summary>
		private const string SlotItemGUID = "{3DE68BDC-FD59-450a-846B-8B5748C62637}";

		/// <summary>
		/// Used as the slot's display-text resource token and as the UserObjects key under which
		/// each entry action keeps its window.
		/// </summary>
		private const string UserObjetKey = "WindowList";

		/// <summary>
		/// Number of entries shown at once; ReadWindowListData keeps it between 4 and 16, never
		/// above the 16 actions created.
		/// </summary>
		private int _numWindows = 10;

		private DesktopObjectPool _desktopObjectPool;
		/// <summary>
		/// Stays false until DesktopStarted fires, so UpdateWindowList returns early while the
		/// layout that decides the list size is not yet loaded.
		/// </summary>
		private bool _doUpdate;
		private ActionGroup _externalGroup;
		private ActionGroup _internalGroup;
		private AssemblyResourceDescription _resourceDescription;
		private ResourceString _untitledString;
		private ENGWindowManager _windowManager;
		private IPersistenceManager _persistenceManager;

		#endregion

		/// <summary>
		/// Creates the class
		/// </summary>
		public void Create()
		{
			IToolWindowManager toolWindowManager =
							ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as
							IToolWindowManager;
			if (toolWindowManager == null)
			{
				throw new DDPApplicationException("ToolWindowManagerService not available !");
			}

			toolWindowManager.Events.ToolWindowClosedFromMDITabstrip += ToolWindowClosedEventHandler;
			toolWindowManager.Events.ToolWindowStateChanged += ToolWindowStateChangedEventHandler;

			IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID)
				as IDocumentWindowManager;
			if (documentWindowManager == null)
			{
				throw new DDPApplicationException("DocumentWindowManagerService not available !");
			}

			documentWindowManager.Events.ActiveDocumentWindowChanged += DocumentWindowActiveChangedEventHandler;
			documentWindowManager.Events.DocumentWindowClosed += DocumentWindowClosedEventHandler;
			documentWindowManager.Events.DocumentWindowOpened += DocumentWindowOpenedEventHandler;

			_windowManager = ServiceManager.GetInstance().QueryService(Callalor.DDP.DesktopServices.WindowManager.WindowManagerService.GUID) as
							 ENGWindowManager;
			IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (desktopFrameManager == null)
			{
				throw new DDPApplicationException("DesktopFrameManagerService not available !");
			}

			desktopFrameManager.Events.DesktopStarted += HandleDesktopStarted;
			//only now the layout is loaded from the configuration file, so wait until then as this information is needed
			//to determine the size of the DocWindow window list

			_persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (_persistenceManager == null)
			{
				throw new DDPApplicationException("PersistenceManagerService not available !");
			}

			// The count is read before the change handler is registered, so a value is in place
			// even if no layout save ever happens.
			ReadWindowListData();
			_persistenceManager.AddEventHandler("DocWindowList", "DisplayedWindowsInMenu",
												LayoutParamEventHandler);

			CreateActions(toolWindowManager as ENGWindowManager);
		}

		private void ReadWindowListData()
		{
			// 10 is passed as the default; a stored 2 becomes 4 and a stored 20 becomes 16 through
			// the two checks below.
			_numWindows = _persistenceManager.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10);
			if (_numWindows < 4)
			{
				_numWindows = 4;
			}
			if (_numWindows > 16)
			{
				_numWindows = 16;
			}
		}

		/// <summary>
		/// Runs when the DocWindowList layout parameter is saved, so a new count takes effect in
		/// the menu at once.
		/// </summary>
		private void LayoutParamEventHandler(object sender, LayoutParamSavedEventArgs args)
		{
			ReadWindowListData();
			UpdateWindowList();
		}

		/// <summary>
		/// The flag must be set before the call, otherwise UpdateWindowList would return without
		/// filling the menu.
		/// </summary>
		private void HandleDesktopStarted(object sender, EventArgs e)
		{
			_doUpdate = true;
			UpdateWindowList();
		}

		/// <summary>
		/// Destroys the class
		/// </summary>
		public void Destroy()
		{
			var toolWindowManager =
							ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as
							IToolWindowManager;
			if (toolWindowManager == null)
			{
				throw new DDPApplicationException("ToolWindowManagerService not available !");
			}

			toolWindowManager.Events.ToolWindowClosedFromMDITabstrip -= ToolWindowClosedEventHandler;
			toolWindowManager.Events.ToolWindowStateChanged -= ToolWindowStateChangedEventHandler;

			var documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID)
				as IDocumentWindowManager;
			if (documentWindowManager == null)
			{
				throw new DDPApplicationException("DocumentWindowManagerService not available !");
			}

			documentWindowManager.Events.ActiveDocumentWindowChanged -= DocumentWindowActiveChangedEventHandler;
			documentWindowManager.Events.DocumentWindowClosed -= DocumentWindowClosedEventHandler;
			documentWindowManager.Events.DocumentWindowOpened -= DocumentWindowOpenedEventHandler;
		}

		/// <summary>
		/// Builds every menu object in a new pool and registers that pool with the pool manager
		/// only at the end, after all groups and actions are attached.
		/// </summary>
		private void CreateActions(ENGWindowManager manager)
		{
			_windowManager = manager;

			_desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
			_desktopObjectPool.GUID = "{F463EDBA-E4C2-4267-995F-779750925706}";

			_resourceDescription = _desktopObjectPool.NewAssemblyResourceDescription();
			_resourceDescription.BaseName = "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources";
			_resourceDescription.Assembly = Assembly.GetExecutingAssembly().GetName().Name;
			_desktopObjectPool.ResourceDescriptions.Add(_resourceDescription);

			_untitledString = _resourceDescription.CreateString("DefaultDocWinTitle");
			_untitledString.ResourceDescription.SetByObject(_resourceDescription);

			// the external/"documentwindow"-versions of the ActionGroup
			_externalGroup = _desktopObjectPool.NewActionGroup();
			_externalGroup.Name = "WindowList.ExternalGroup";
			// Binding the external group to the document window list slot inserts the separator
			// and the inner slot into that menu location.
			_externalGroup.ActionGroupSlotItemReference.SetByGUID(DocumentWindowManagerGUIDs.DocumentWindowListSlotGUID);
			_desktopObjectPool.ActionGroups.Add(_externalGroup);

			ActionSeparatorItem separator = _desktopObjectPool.NewActionSeparatorItem();
			separator.Name = "WindowList.Separator";
			_externalGroup.SubItems.Add(separator);

			ActionGroupSlotItem slot = _desktopObjectPool.NewActionGroupSlotItem();
			slot.IsCustomizable = true;
			slot.DisplayText.ResourceDescription.SetByObject(_resourceDescription);
			slot.DisplayText.Token = UserObjetKey;
			slot.Name = "WindowList.Slot";
			slot.GUID = SlotItemGUID;
			_externalGroup.SubItems.Add(slot);

			// create the "internal"/"toolwindow"-version of the ActionGroup
			_internalGroup = _desktopObjectPool.NewActionGroup();
			_internalGroup.Name = "WindowList.InternalGroup";
			_internalGroup.ActionGroupSlotItemReference.SetByGUID(SlotItemGUID);
			_desktopObjectPool.ActionGroups.Add(_internalGroup);

			// All 16 actions are always created, the upper bound of the count, so a larger
			// configured count needs no new objects; unused entries are only hidden.
			for (int i = 0; i < 16; ++i)
			{
				Action action;

				// Entry 0 is a toggle shown as checked that ignores clicks, so it never gets
				// HandleClick; entries 1 to 15 are command actions routed to HandleClick.
				if (i == 0)
				{
					action = _desktopObjectPool.NewToggleStateAction();
					(action as ToggleStateAction).CurrentState = true;
					(action as ToggleStateActionImpl).IgnoreClick = true;
				}
				else
				{
					action = _desktopObjectPool.NewCommandAction();
					action.Click += HandleClick;
				}

				action.IsCustomizable = false;
				// The "d2" format gives names WindowList.Entry_00 to WindowList.Entry_15, and each
				// view item takes the same name.
				action.Name = String.Format("WindowList.Entry_{0}", i.ToString("d2"));
				_desktopObjectPool.Actions.Add(action);

				ActionViewItem viewItem = _desktopObjectPool.NewActionViewItem();
				viewItem.Name = action.Name;
				viewItem.ActionReference.SetByObject(action);
				_internalGroup.SubItems.Add(viewItem);
			}

			var poolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;

			if (poolManager == null)
			{
				throw new DDPApplicationException("DesktopObjectManagerService not available !");
			}

			poolManager.CreateDesktopObjectPool(_desktopObjectPool);
		}

		/// <summary>
		/// Looks up the window stored under the key; if none is stored or it is neither a
		/// DocumentWindow nor a ToolWindow, the click does nothing.
		/// </summary>
		private static void HandleClick(object sender, EventArgs e)
		{
			Action action = sender as Action;
			Window window = action.UserObjects[UserObjetKey] as Window;

			if (window is DocumentWindow)
			{
				((DocumentWindow)window).Open();
			}
			else if (window is ToolWindow)
			{
				((ToolWindow)window).Activate();
			}
		}

		/// <summary>
		/// Refills the internal group's actions from the ordered window list, up to the configured
		/// count, and hides the rest; every event handler below calls it.
		/// </summary>
		internal void UpdateWindowList()
		{
			if (!_doUpdate)
			{
				return;
			}

			var list = _windowManager.WindowCollection.FocusedWindowsList;

			int curIndex = 0;
			Window[] order = list.GetOrderedWindowList();
			if (order != null)
			{
				// Stops when either the ordered list ends or the configured count of entries has
				// been filled.
				for (int i = 0; i < order.Length && curIndex < _numWindows; ++i)
				{
					Window window = order[i];

					// A tool window is listed only when its creator shows it as a document window;
					// a skipped window does not use up an entry number.
					if (window is ToolWindow)
					{
						ENGToolWindowCreator creator = _windowManager.WindowCreatorManager.GetToolWindowCreator(window as ToolWindow);
						if (creator == null || creator.DisplayedAsDocumentWindow == false)
						{
							continue;
						}
					}

					// curIndex still advances if the sub item is not an ActionViewItem, so that
					// entry is left as it was.
					ActionViewItem cur = _internalGroup.SubItems.Get(curIndex) as ActionViewItem;
					if (cur != null)
					{
						Action action = cur.ActionReference.Reference;
						if (!String.IsNullOrEmpty(window.Title.Text))
						{
							// The number gives a mnemonic: the first filled entry with title
							// "Plan" reads "&1 Plan" and the tenth reads "&10 …"; an empty title
							// shows the untitled resource string without a number.
							action.Text.ConstantText = String.Format("&{0} {1}", curIndex + 1, window.Title.Text);
						}
						else
						{
							action.Text.ConstantText = _untitledString.Text;
						}
						// Removing before adding replaces any window stored by an earlier update
						// under the same key.
						action.UserObjects.Remove(UserObjetKey);
						action.UserObjects.Add(UserObjetKey, window);
						action.Visible = true;
					}
					++curIndex;
				}
			}

			// Entries from curIndex up to 16 get empty text, are hidden and drop their window, so
			// a shrinking list leaves no stale entries that can be clicked.
			while (curIndex < 16)
			{
				ActionViewItem cur = _internalGroup.SubItems.Get(curIndex) as ActionViewItem;
				if (cur != null)
				{
					Action action = cur.ActionReference.Reference;
					action.Text.ConstantText = String.Empty;
					action.Visible = false;
					action.UserObjects.Remove(UserObjetKey);
				}
				++curIndex;
			}
		}

		/// <summary>
		/// Each window event only triggers a full rebuild of the entries; no event arguments are
		/// used.
		/// </summary>
		private void ToolWindowClosedEventHandler(object sender, ToolWindowManagerEventArgs args)
		{
			UpdateWindowList();
		}

		private void ToolWindowStateChangedEventHandler(object sender, ToolWindowManagerEventArgs args)
		{
			UpdateWindowList();
		}

		private void DocumentWindowActiveChangedEventHandler(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args)
		{
			UpdateWindowList();
		}

		private void DocumentWindowClosedEventHandler(object sender, DocumentWindowManagerEventArgs args)
		{
			UpdateWindowList();
		}

		private void DocumentWindowOpenedEventHandler(object sender, DocumentWindowManagerEventArgs args)
		{
			UpdateWindowList();
		}
	}
}
