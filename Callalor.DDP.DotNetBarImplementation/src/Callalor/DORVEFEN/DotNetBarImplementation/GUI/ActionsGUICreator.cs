/*
 * Rebuilds the menubars, toolbars, tool-window toolbars and context menus of a bar GUI manager so
 * that they match the structured action layer. Existing GUI items are reused by key and anything
 * left over is removed. A rebuild pass first tags every existing item with a private marker
 * object. It then walks each structured container and its sub-items recursively, finding or
 * creating one GUI item per structured item, clearing that item's tag and inserting it after the
 * item created before it. Items that still carry the marker at the end are removed and their
 * references released. Requests run at once or are merged through a short timer, and they
 * accumulate behavior flags until a pass applies and clears them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// Holds the state shared by all rebuild passes for one bar manager: the pending behavior
    /// flags, the reentrancy and freeze flags, and the marker that separates reused items from
    /// stale ones.
    /// </summary>
    public class ActionsGUICreator
    {
        /// <summary>
        /// Manager whose bars, items and context menus the main pass rebuilds; tool-window toolbars
        /// are built against their own managers instead.
        /// </summary>
        private readonly BarGUIManager _barManager;
        /// <summary>
        /// Debounce timer with a 30 ms interval. Every delayed Create restarts it, so a burst of
        /// delayed requests arriving less than 30 ms apart ends in a single pass.
        /// </summary>
        private readonly Timer _delayTimer;
        /// <summary>
        /// Flags ORed together from every request since the last completed pass, including requests
        /// made while frozen. InternalCreate resets them to None only at the end of a pass that
        /// does not throw.
        /// </summary>
        private GUICreatorFlags _behavior;
        /// <summary>
        /// Found on the first Create and cached for later calls.
        /// </summary>
        private DFLDesktopFrameManager _desktopFrameManager;
        /// <summary>
        /// Set for the length of InternalCreate. While it is set, Create returns at once, so
        /// requests made during a pass are dropped rather than queued.
        /// </summary>
        private bool _isCreating;
        private bool _frozen;
        /// <summary>
        /// Records that at least one Create arrived while frozen, so that unfreezing runs one
        /// immediate pass.
        /// </summary>
        private bool _needsUpdateOnUnfreeze;
        /// <summary>
        /// Compared by reference. Because this is a fresh private object, no tag set by other code
        /// can equal it. An item that still holds it after a pass was not matched to any structured
        /// item.
        /// </summary>
        private readonly object _unrestoredTag = new object();

        #region Initialization | Constructors | Destructors

        internal ActionsGUICreator(BarGUIManager barManager)
        {
            _barManager = barManager;
            // Starts disabled; it only runs after StartDelayTimer.
            _delayTimer = new Timer { Enabled = false, Interval = 30 };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes the handler and then starts the timer. Create always calls StopDelayTimer
        /// first, which unsubscribes, so the handler is never attached twice.
        /// </summary>
        private void StartDelayTimer()
        {
            _delayTimer.Tick += HandleDelayTimerTick;
            _delayTimer.Start();
        }

        /// <summary>
        /// Throws NullReferenceException when the service is missing or is not a
        /// DFLDesktopFrameManager. Create lets that exception propagate to its caller.
        /// </summary>
        private void GetDesktopFrameManager()
        {
            if (_desktopFrameManager == null)
            {
                _desktopFrameManager =
                    ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
                if (_desktopFrameManager == null)
                {
                    throw new NullReferenceException("The Desktop frame manager service is null.");
                }
            }
        }

        private void StopDelayTimer()
        {
            // Removing a handler that is not attached has no effect on a C# event, so this may
            // also be called when no delayed pass is pending.
            _delayTimer.Tick -= HandleDelayTimerTick;
            _delayTimer.Stop();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Stops and unsubscribes before building, so each delayed request produces one pass
        /// instead of a pass every 30 ms.
        /// </summary>
        private void HandleDelayTimerTick(object sender, EventArgs e)
        {
            StopDelayTimer();
            InternalCreate();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Setting true only raises the flag, and setting false while already unfrozen does
        /// nothing. Going from true to false clears the flag and, if a request arrived in the
        /// meantime, runs one immediate pass. The pending mark is cleared after Create returns,
        /// even when Create exits early because a pass is running or shutdown has begun.
        /// </summary>
        public bool Freeze
        {
            get { return _frozen; }
            set
            {
                if (_frozen && !value)
                {
                    _frozen = false;
                    if (_needsUpdateOnUnfreeze)
                    {
                        // Passes the accumulated flags. Create ORs them into the same field, so
                        // the value of _behavior does not change.
                        Create(false, _behavior);
                        _needsUpdateOnUnfreeze = false;
                    }
                }
                else
                {
                    _frozen = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks run in a fixed order: a pass already running, then the frame manager lookup
        /// (which may throw), then shutdown, then freeze. Example: Create(true, Layout) followed by
        /// Create(true, DockingSites) within 30 ms leaves _behavior equal to Layout|DockingSites
        /// and restarts the timer, so a single pass performs both the layout and the dock-site
        /// refresh.
        /// </summary>
        public void Create(bool delayed, GUICreatorFlags behavior)
        {
            if (_isCreating)
            {
                return;
            }

            GetDesktopFrameManager();

            // Once shutdown has begun, the request is discarded, including its flags.
            if (_desktopFrameManager.FrameWindow.IsInShutDownSequence)
            {
                return;
            }

            // Freezing only records that an update is pending and merges the behavior flags. The
            // GUI is created when the creator is unfrozen.
            if (_frozen)
            {
                _needsUpdateOnUnfreeze = true;
                _behavior |= behavior;
                return;
            }

            _behavior |= behavior;

            if (delayed)
            {
                // Stopping before starting resets the countdown, so the pass runs 30 ms after the
                // latest delayed request.
                StopDelayTimer();
                StartDelayTimer();
            }
            else
            {
                // Cancels any pending delayed pass, since this immediate pass uses the same
                // accumulated flags.
                StopDelayTimer();
                InternalCreate();
            }
        }

        /// <summary>
        /// The order matters. All items are tagged before any container is processed, and the sweep
        /// runs only after menubars, toolbars, custom toolbars and tool-window toolbars have all
        /// been processed, so that an item reused by any of them has its tag cleared before removal
        /// is decided. The finally block always clears _isCreating, even on an exception, but in
        /// that case _behavior is kept for the next request.
        /// </summary>
        private void InternalCreate()
        {
            try
            {
                _isCreating = true;

                StructuredLayerRoot containers = StructuredLayerRoot.GetInstance();

                // Update navigation bar
                if (ActionImplSettings.SupportToolbars)
                {
                    // Saves the root's HandleChanges setting, turns it on for the toolbar list
                    // refresh, and then restores the saved value.
                    var handleChanges = containers.HandleChanges;
                    containers.HandleChanges = true;
                    ToolbarList.GetInstance().Refresh();
                    containers.HandleChanges = handleChanges;
                }

                // Tag all items to mark them as possibly obsolete
                _barManager.TagAllItems(_unrestoredTag);
                // Context menus get a null tag rather than the marker. The expanded ones are
                // rebuilt further down by ProcessContextMenu, which tags and removes items within
                // each popup on its own.
                _barManager.TagContextMenus(null);

                // Create all items of the control bars and all docked toolbars
                CreateContainers<MenubarGUI, Menubar>(containers);
                // Each call handles only the containers whose ActionContainer is of the given
                // type, with menubars first and then toolbars.
                CreateContainers<ToolbarGUI, Toolbar>(containers);

                // Create custom toolbars (unregistered toolbars will be killed later)
                CreateCustomToolbars(containers);

                // Create all items of the tool windows
                CreateToolWindowToolbars(containers);

                // Remove obsolete items finally
                DeleteUnrestoredItems();

                // Context menu
                foreach (ContextMenuGUI menu in _barManager.ContextMenus)
                {
                    // Only menus that are open now are refreshed. A collapsed menu is rebuilt the
                    // next time ShowContextMenu opens it.
                    if (menu.Expanded)
                    {
                        ProcessContextMenu(menu);
                    }
                }

                // Layout items if required
                if (((_behavior & GUICreatorFlags.Layout) == GUICreatorFlags.Layout))
                {
                    // The flags are tested as bit masks. With _behavior equal to
                    // Layout|DockingSites, both this block and the dock-site refresh run.
                    var layoutController = new BarLayoutController(_barManager);
                    layoutController.Layout();
                }

                // Update docksites if required
                if (((_behavior & GUICreatorFlags.DockingSites) == GUICreatorFlags.DockingSites))
                {
                    _barManager.RefreshDockSites();
                }

                // Reached only when every step succeeded, so flags from a failed pass carry over
                // to the next request.
                _behavior = GUICreatorFlags.None;
            }
            finally
            {
                _isCreating = false;
            }
        }

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="position"></param>
        public void ShowContextMenu(DesktopObject menu, Point position)
        {
            // If the key is not registered, nothing is shown and no GUI menu is created. Otherwise
            // the GUI menu registered under the key is reused, or a new one is created and
            // registered. The current style is applied each time, the menu is rebuilt from its
            // structured container, and it pops up only if it has at least one visible child, so
            // an empty menu never opens.
            StructuredLayerRoot layerRoot = StructuredLayerRoot.GetInstance();
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(menu);

            // If the menu isn't registered -> exit
            if (!layerRoot.ActionContainers.ContainsKey(key))
            {
                return;
            }

            // Get structured conatiner
            StructuredActionContainer structuredMenu = layerRoot.ActionContainers[key];

            ContextMenuGUI contextMenu;

            if (_barManager.ContextMenus.Contains(key))
            {
                // The cast gives null when the item registered under the key is not a
                // ContextMenuGUI, and then the method shows nothing.
                contextMenu = _barManager.ContextMenus[key] as ContextMenuGUI;

                // Should never happen!
                if (contextMenu != null && contextMenu.Expanded)
                {
                    // Collapses a menu that is still open, so the popup call below starts from a
                    // closed menu.
                    contextMenu.Expanded = false;
                }
            }
            else
            {
                contextMenu = new ContextMenuGUI(key);
                _barManager.ContextMenus.Add(contextMenu);
            }


            if (contextMenu != null)
            {
                ApplyStyle(contextMenu);

                ProcessContextMenu(structuredMenu, contextMenu);

                if (contextMenu.HaveVisibleChildren())
                {
                    contextMenu.PopupMenu(position);
                }
            }
        }

        /// <summary>
        /// Removes the popup from the manager's context-menu collection first, then releases the
        /// references of everything below it.
        /// </summary>
        public void DeleteContextMenu(string key)
        {
            if (_barManager.ContextMenus.Contains(key))
            {
                var popup = _barManager.ContextMenus[key] as ButtonItem;

                _barManager.ContextMenus.Remove(popup);
                DeleteContextMenu(popup);
            }
        }

        /// <summary>
        /// Releases the references of each sub-item and of every item nested under it. The items
        /// stay in the popup, and the popup's own references are not released.
        /// </summary>
        private static void DeleteContextMenu(BaseItem popup)
        {
            foreach (BaseItem item in popup.SubItems)
            {
                ReleaseGUIItem(item);
            }
        }

        /// <summary>
        /// Uses the same tag-and-sweep scheme as the main pass, limited to one popup: tag all
        /// descendants, rebuild them in order from the structured items, remove whatever is still
        /// tagged, then fix the separators once the final item set is known.
        /// </summary>
        private void ProcessContextMenu(StructuredItemParent structuredMenu, BaseItem popup)
        {
            // Mark all popup items
            TagContextMenu(popup, _unrestoredTag);

            // Remember the item behind the spaceholder, because items will be inserted always after the placeholder
            BaseItem previousItem = null;

            // Walk dthrough list of commands
            foreach (StructuredItem item in structuredMenu.SubItems)
            {
                // Create GUI item and insert item into popup
                BaseItem guiItem = ProcessGroupItem(item, popup.SubItems, previousItem, _barManager);

                // Remember item to insert next item after this item
                if (guiItem != null)
                {
                    // Items that were skipped (null) leave the anchor unchanged, so the next item
                    // is inserted after the last one that was actually placed.
                    previousItem = guiItem;
                }
            }

            // Remove all obsolete popup items
            var removedItems = new List<BaseItem>();
            // Removal happens in two phases because removing from SubItems while it is being
            // enumerated would break the enumeration. Stale items are collected first and detached
            // afterwards.
            foreach (BaseItem item in popup.SubItems)
            {
                DeleteUnrestoredContextMenuItems(item, removedItems);
            }
            foreach (BaseItem removedItem in removedItems)
            {
                // Each item is removed from its own parent, which may be a nested sublist rather
                // than the popup itself.
                removedItem.Parent.SubItems.Remove(removedItem);
            }

            // Add/Remove separators
            GUISeparatorHelper.RefreshSeparators(popup.SubItems);
        }

        /// <summary>
        /// Refreshes a context menu only if a GUI menu already exists for it; it never creates one.
        /// After the rebuild it writes the menu's item texts to the trace output.
        /// </summary>
        internal void ProcessContextMenu(Callalor.DDP.DesktopObjects.Actions.ContextMenu contextMenu)
        {
            StructuredLayerRoot layerRoot = StructuredLayerRoot.GetInstance();
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(contextMenu);

            // If the menu isn't registered -> exit
            if (!layerRoot.ActionContainers.ContainsKey(key))
            {
                return;
            }

            // Get structured conatiner
            StructuredActionContainer structuredMenu = layerRoot.ActionContainers[key];

            ContextMenuGUI guiContextMenu = null;
            if (_barManager.ContextMenus.Contains(key))
            {
                guiContextMenu = _barManager.ContextMenus[key] as ContextMenuGUI;
            }
            if (guiContextMenu != null)
            {
                ProcessContextMenu(structuredMenu, guiContextMenu);

                Trace.WriteLine("ActionGUICreator -> Changed Context Menu");
                foreach(BaseItem item in guiContextMenu.SubItems)
                {
                    Trace.WriteLine("ActionGuiCreator ->   " + item.Text);
                }
            }
        }

        /// <summary>
        /// Looks the menu up by the GUI menu's Name rather than by a desktop object. InternalCreate
        /// uses this for expanded menus. A menu whose name is not registered is left unchanged.
        /// </summary>
        internal void ProcessContextMenu(ContextMenuGUI guiContextMenu)
        {
            StructuredLayerRoot layerRoot = StructuredLayerRoot.GetInstance();
            string key = guiContextMenu.Name;

            // If the menu isn't registered -> exit
            if (!layerRoot.ActionContainers.ContainsKey(key))
            {
                return;
            }

            // Get structured conatiner
            StructuredActionContainer structuredMenu = layerRoot.ActionContainers[key];
            ProcessContextMenu(structuredMenu, guiContextMenu);
        }

        /// <summary>
        /// Tags every descendant of the popup but not the popup itself, so the popup is never
        /// collected as stale.
        /// </summary>
        private static void TagContextMenu(BaseItem popup, object tag)
        {
            foreach (BaseItem item in popup.SubItems)
            {
                TagItem(item, tag);
            }
        }

        /// <summary>
        /// Recursive, so it reaches every level of nesting below the item.
        /// </summary>
        private static void TagItem(BaseItem item, object tag)
        {
            item.Tag = tag;
            foreach (BaseItem subItem in item.SubItems)
            {
                TagItem(subItem, tag);
            }
        }

        /// <summary>
        /// Reads the current style on each call, so a reused menu follows style changes made since
        /// it was created.
        /// </summary>
        private static void ApplyStyle(BaseItem buttonItem)
        {
            ActionGUIStyle style = GUIHelper.GetCurrentStyle();
            buttonItem.Style = style.BarStyle;
            buttonItem.ThemeAware = style.ThemeAware;
        }

        /// <summary>
        /// Works depth-first, releasing a parent before its children. Items that do not implement
        /// IGuiItem are skipped, but their children are still visited.
        /// </summary>
        private static void ReleaseGUIItem(BaseItem item)
        {
            IGuiItem itemGui = item as IGuiItem;
            if (itemGui != null)
            {
                itemGui.ReleaseRefs();
            }

            foreach (BaseItem subItem in item.SubItems)
            {
                ReleaseGUIItem(subItem);
            }
        }

        /// <summary>
        /// Keeps descending into the children of a marked item. A stale parent and its stale
        /// children can therefore all end up in removedItems, each having its references released
        /// here.
        /// </summary>
        private void DeleteUnrestoredContextMenuItems(BaseItem item, ICollection<BaseItem> removedItems)
        {
            if (item.Tag == _unrestoredTag)
            {
                removedItems.Add(item);
                IGuiItem itemGui = item as IGuiItem;
                if (itemGui != null)
                {
                    itemGui.ReleaseRefs();
                }
            }

            foreach (BaseItem subItem in item.SubItems)
            {
                DeleteUnrestoredContextMenuItems(subItem, removedItems);
            }
        }

        /// <summary>
        /// Sweeps stale items first, then stale bars, and finally resets every tag to null so the
        /// marker does not remain on anything after the pass. A marked bar that does not implement
        /// IGuiContainer is not removed.
        /// </summary>
        private void DeleteUnrestoredItems()
        {
            // Get all items which not found during creation
            BaseItem[] unrestoredItems = _barManager.GetAllItemsWithTag(_unrestoredTag);

            // Remove all unrestored items
            DeleteUnrestoredBaseItems(unrestoredItems);

            // Remove all unrestored bars
            Bar[] unrestoredBars = _barManager.GetAllBarsWithTag(_unrestoredTag);
            if (unrestoredBars != null)
            {
                foreach (Bar bar in unrestoredBars)
                {
                    var guiContainer = bar as IGuiContainer;

                    if (guiContainer != null)
                    {
                        // The bar is taken out of the manager's Bars before its references are
                        // released.
                        _barManager.Bars.Remove(bar);
                        guiContainer.ReleaseRefs();
                    }
                }
            }

            // Remove all tags
            _barManager.TagAllItems(null);
        }

        /// <summary>
        /// A null array is accepted and does nothing.
        /// </summary>
        private static void DeleteUnrestoredBaseItems(IEnumerable<BaseItem> unrestoredItems)
        {
            if (unrestoredItems != null)
            {
                foreach (BaseItem item in unrestoredItems)
                {
                    DeleteUnrestoredBaseItem(item);
                }
            }
        }

        /// <summary>
        /// Items that do not implement IGuiItem are left where they are. Layout is suspended on the
        /// parent while the item is removed. An item with no parent is not removed from anything,
        /// but its references are still released.
        /// </summary>
        private static void DeleteUnrestoredBaseItem(BaseItem item)
        {
            // To delete a BaseItem you should never remove its DetachedKeyDown Feature
            // just call ReleaseRefs on its GUI Item because if you delete the DegechedKeyDownFeature
            // and there is still an EventListener registerd on it, then this Listener will be disposed
            // and will never be called again!

            var itemGui = item as IGuiItem;
            if (itemGui == null)
            {
                return;
            }

            BaseItem parent = item.Parent;
            if (parent != null)
            {
                parent.SuspendLayout = true;
                parent.SubItems.Remove(item);
                parent.SuspendLayout = false;
            }

            itemGui.ReleaseRefs();
        }

        /// <summary>
        /// T is the GUI bar class, created with its parameterless constructor when no bar with the
        /// container's key exists; U is the action container type used to pick containers. Example
        /// of the anchor chain: with structured items A, B (not connected) and C, A is placed
        /// first, B returns null and is skipped, and C is inserted right after A.
        /// </summary>
        private void CreateContainers<T, U>(StructuredLayerRoot containers) 
            where T : BarGUI, new()
            where U : ActionContainer
        {
            foreach (StructuredActionContainer structuredContainer in containers.ActionContainers.Values)
            {
                if (structuredContainer.ActionContainer != null && structuredContainer.ActionContainer is U)
                {
                    T dotNetBarToolbar = _barManager.FindBar<T>(structuredContainer.Key);

                    // the menubar does not exists
                    if (dotNetBarToolbar == null)
                    {
                        dotNetBarToolbar = new T();
                        dotNetBarToolbar.SetBarManager(_barManager);
                    }

                    // connect menu to its structuredConatiner
                    dotNetBarToolbar.ConnectToStructuredLayer(structuredContainer);

                    // mark as restored
                    dotNetBarToolbar.Tag = null;

                    // Remember the item behind the spaceholder, 
                    // because items will be inserted always after the placeholder
                    BaseItem previousItem = null;

                    // Walk dthrough list of commands
                    foreach (StructuredItem item in structuredContainer.SubItems)
                    {
                        // Create GUI item and insert item into popup
                        BaseItem guiItem = ProcessGroupItem(item, dotNetBarToolbar.Items, previousItem, _barManager);

                        // Remember item to insert next item after this item
                        if (guiItem != null)
                        {
                            previousItem = guiItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each tool-window toolbar is built against its own tool window's manager, not against
        /// _barManager.
        /// </summary>
        private void CreateToolWindowToolbars(StructuredLayerRoot containers)
        {
            foreach (StructuredActionContainer structuredContainer in containers.ActionContainers.Values)
            {
                if (structuredContainer.ActionContainer != null
                    && structuredContainer.ActionContainer is ToolWindowToolbar)
                {
                    var structuredTwToolbar = (ToolWindowToolbar)structuredContainer.ActionContainer;
                    CreateToolWindowToolbar(structuredTwToolbar);
                }
            }
        }

        /// <summary>
        /// May also be called on its own. It returns without effect for objects that are not
        /// ToolWindowToolbar and for unregistered keys. It records whether the first bar was
        /// visible, tags the manager's items, rebuilds if the toolbar has sub-items, sweeps stale
        /// items, and copies the visibility from the desktop object. With no sub-items, nothing
        /// clears the tags, so the sweep removes all of the manager's tagged items.
        /// </summary>
        public void CreateToolWindowToolbar(DesktopObject toolBarObj)
        {
            var twToolbar = toolBarObj as ToolWindowToolbar;
            if (twToolbar == null)
            {
                return;
            }
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(twToolbar);

            StructuredActionContainer structuredContainer;
            StructuredLayerRoot.GetInstance().ActionContainers.TryGetValue(key, out structuredContainer);
            if (structuredContainer == null)
            {
                return;
            }
            var twBase = twToolbar.Parent as DFLToolWindow;
            var visible = false;
            var guiManager = twBase.GetToolWindowToolbarManager() as BarGUIManager;
            if (guiManager != null && guiManager.Bars.Count > 0)
            {
                var toolWindow = guiManager.Bars[0] as ToolWindowToolbarGUI;
                if (toolWindow != null)
                {
                    visible = toolWindow.Visible;
                }
            }
            if (guiManager != null)
            {
                guiManager.TagAllItems(_unrestoredTag);
            }

            if (twToolbar.SubItems.Count > 0)
            {
                CreateToolWindowToolbarStructure(structuredContainer, twToolbar);
            }
            guiManager = twBase.GetToolWindowToolbarManager() as BarGUIManager;
            if (guiManager != null)
            {
                BaseItem[] unrestoredItems = guiManager.GetAllItemsWithTag(_unrestoredTag);
                DeleteUnrestoredBaseItems(unrestoredItems);
            }
            var actVisible = false;
            if (guiManager != null && guiManager.Bars.Count > 0)
            {
                var toolbar = guiManager.Bars[0] as ToolWindowToolbarGUI;
                if (toolbar != null)
                {
                    toolbar.Visible = twToolbar.Visible;
                    actVisible = toolbar.Visible;
                }
            }

            // Dock sites are refreshed if the bar was visible before or is visible now. For
            // example, hidden before and shown now triggers a refresh, while hidden in both cases
            // skips it.
            if (guiManager != null && (actVisible || visible))
            {
                guiManager.RefreshDockSites();
            }
        }

        /// <summary>
        /// Returns without change when the parent is not a DFLToolWindow or has no BarGUIManager.
        /// Otherwise it reuses or creates the bar for the key and fills it in order using the same
        /// anchor chain as CreateContainers.
        /// </summary>
        private void CreateToolWindowToolbarStructure(StructuredActionContainer structuredContainer, DesktopObject twToolbar)
        {
            var twBase = twToolbar.Parent as DFLToolWindow;
            if (twBase == null)
            {
                return;
            }

            var guiManager = twBase.GetToolWindowToolbarManager() as BarGUIManager;
            if (guiManager == null)
            {
                return;
            }

            // search for existing bar
            ToolWindowToolbarGUI toolWindowGui = guiManager.FindBar<ToolWindowToolbarGUI>(structuredContainer.Key);

            if (toolWindowGui == null)
            {
                toolWindowGui = new ToolWindowToolbarGUI();
                toolWindowGui.SetBarManager(guiManager);
            }
            toolWindowGui.ConnectToStructuredLayer(structuredContainer);

            // Remember the item behind the spaceholder, 
            // because items will be inserted always after the placeholder
            BaseItem previousItem = null;

            // Walk dthrough list of commands
            foreach (StructuredItem item in structuredContainer.SubItems)
            {
                // Create GUI item and insert item into popup
                BaseItem guiItem = ProcessGroupItem(item, toolWindowGui.Items, previousItem, guiManager);

                // Remember item to insert next item after this item
                if (guiItem != null)
                {
                    previousItem = guiItem;
                }
            }
            guiManager.TopDockSite.RecalcLayout();
            // When the manager holds exactly one bar, that bar is resized, laid out and repainted
            // directly after the dock site recalculation.
            if (guiManager.Bars.Count == 1)
            {
                guiManager.Bars[0].RecalcSize();
                guiManager.Bars[0].RecalcLayout();
                guiManager.Bars[0].Refresh();
            }
        }

        /// <summary>
        /// Custom toolbars are picked by key prefix rather than by container type, and they are
        /// always built as ToolbarGUI bars on _barManager.
        /// </summary>
        private void CreateCustomToolbars(StructuredLayerRoot containers)
        {
            foreach (StructuredActionContainer structuredContainer in containers.ActionContainers.Values)
            {
                if (structuredContainer.Key.StartsWith(StructuredActionContainer.CustomToolbarID))
                {
                    ToolbarGUI toolbar = _barManager.FindBar<ToolbarGUI>(structuredContainer.Key);

                    // the toolbar doesn't exist
                    if (toolbar == null)
                    {
                        toolbar = new ToolbarGUI();
                        toolbar.SetBarManager(_barManager);
                    }

                    // connect menubar to the structuredConatiner
                    toolbar.ConnectToStructuredLayer(structuredContainer);

                    // mark as restored
                    toolbar.Tag = null;

                    // Remember the item behind the spaceholder, 
                    // because items will be inserted always after the placeholder
                    BaseItem previousItem = null;

                    // Walk dthrough list of commands
                    foreach (StructuredItem item in structuredContainer.SubItems)
                    {
                        // Create GUI item and insert item into popup
                        BaseItem guiItem = ProcessGroupItem(item, toolbar.Items, previousItem, _barManager);

                        // Remember item to insert next item after this item
                        if (guiItem != null)
                        {
                            previousItem = guiItem;
                        }
                    }
                }
            }
        }

        #region Processing structured actions

        // decide what type of item is needed and recursively create or remove subitemsbased upon the structuredItem
        protected BaseItem ProcessGroupItem(StructuredItem groupItem, SubItemsCollection subList,
                                            BaseItem previousItem,
                                            BarGUIManager barManager)
        {
            //Until the internal API shows this object, this object should not be in the Barmanagersubitems 
            if (!groupItem.IsConnectedToAPILayer)
            {
                return null;
            }

            // Command actions are tested first, so an item that also qualifies as another kind is
            // treated as a command.
            BaseItem guiInterface = null;
            // (ArchimedesAction's derive from ActionCommands!)
            if (groupItem.IsCommandAction)
            {
                // if actiongui connected to this item does not exist, create a new gui item
                CommandActionGUI actionGui = (FindItem<CommandActionGUI>(groupItem.Key, barManager)
                                             ?? new CommandActionGUI(barManager));

                ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                AddItemToSubList(actionGui, subList, previousItem);
                guiInterface = actionGui;
            }
            else if (groupItem.IsToggleStateAction)
            {
                ToggleStateActionGUI actionGui = (FindItem<ToggleStateActionGUI>(groupItem.Key, barManager)
                                                 ?? new ToggleStateActionGUI(barManager));

                ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                AddItemToSubList(actionGui, subList, previousItem);
                guiInterface = actionGui;
            }
            else
            {
                if (groupItem.IsActionSubListItem)
                {
                    SublistGUI actionGui = (FindItem<SublistGUI>(groupItem.Key, barManager)
                                           ?? new SublistGUI(barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);

                    // Remember the item behind the spaceholder, 
                    // because items will be inserted always after the placeholder
                    BaseItem subPreviousItem = null;

                    // A sublist starts its own anchor chain inside its own SubItems, so nested
                    // items are ordered independently of the outer list.
                    foreach (StructuredItem subItem in groupItem.SubItems)
                    {
                        // Create GUI item and insert item into popup
                        BaseItem guiItem = ProcessGroupItem(subItem, actionGui.SubItems, subPreviousItem, barManager);

                        // Remember item to insert next item after this item
                        if (guiItem != null)
                        {
                            subPreviousItem = guiItem;
                        }
                    }

                    guiInterface = actionGui;
                }
                else if (groupItem.IsActionSeparatorItem)
                {
                    var actionGui = (FindItem<ActionSeparatorItemGUI>(groupItem.Key, barManager)
                                    ?? new ActionSeparatorItemGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
                else if (groupItem.IsDynamicSubListAction)
                {
                    DynamicSubListActionGUI actionGui = (FindItem<DynamicSubListActionGUI>(groupItem.Key, barManager)
                                                        ?? new DynamicSubListActionGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
                else if (groupItem.IsSelectFromListAction)
                {
                    SelectFromListActionGUI actionGui = (FindItem<SelectFromListActionGUI>(groupItem.Key, barManager)
                                                        ?? new SelectFromListActionGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
                else if (groupItem.IsEnterTextAction)
                {
                    EnterTextActionGUI actionGui = (FindItem<EnterTextActionGUI>(groupItem.Key, barManager)
                                                   ?? new EnterTextActionGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
                else if (groupItem.IsHostControlAction)
                {
                    HostControlActionGUI actionGui = (FindItem<HostControlActionGUI>(groupItem.Key, barManager)
                                                     ?? new HostControlActionGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
                else if (groupItem.IsActionGroupSlotItem && ((ActionGroupSlotItem)groupItem.GroupItem).IsCustomizable)
                {
                    CustomizableSlotItemGUI actionGui = (FindItem<CustomizableSlotItemGUI>(groupItem.Key, barManager)
                                                        ?? new CustomizableSlotItemGUI(_barManager));

                    ((IGuiItem)actionGui).ConnectToStructuredLayer(groupItem);
                    AddItemToSubList(actionGui, subList, previousItem);
                    guiInterface = actionGui;
                }
            }

            if (guiInterface != null)
            {
                // Clearing the tag is what marks the item as reused; an item left tagged would be
                // removed by the sweep. The item state is refreshed on every pass, including for
                // reused items.
                guiInterface.Tag = null;
                var itemStateHelper = new ItemStateHelper(guiInterface);
                itemStateHelper.RefreshItemState();
            }

            return guiInterface;
        }

        /// <summary>
        /// Searches the whole manager by key. A match of type T is returned as is. If the match has
        /// another type and still carries the marker, it is a stale item from before this pass: it
        /// is deleted and null is returned, so the caller creates an item of the right type. If the
        /// match has another type and no marker, the cast gives null and the existing item is not
        /// deleted here.
        /// </summary>
        private T FindItem<T>(string key, BarGUIManager barManager) where T : BaseItem
        {
            var item = barManager.FindItem<BaseItem>(key);
            
            //not found
            if(item == null)
            {
                return null;
            }
            if (item is T)
            {
                return item as T;
            }
            
            // type mismatch, item is old (not found during restoring)
            if(item.Tag == _unrestoredTag)
            {
                DeleteUnrestoredBaseItem(item);
                return null;
            }
            else
            {
                return item as T;
            }
        }

        /// <summary>
        /// Puts the item directly after previousItem, or at the start when previousItem is null. If
        /// it is already in that position, nothing changes. Otherwise it is detached from its
        /// current parent, even when that parent owns the same list, and inserted again.
        /// </summary>
        private static void AddItemToSubList(BaseItem item, SubItemsCollection list, BaseItem previousItem)
        {
            // If item is in wrong list, remove if from old list
            if (item.Parent != null)
            {
                if (item.Parent.SubItems == list)
                {
                    int indexOfItem = list.IndexOf(item);

                    // Example: the item sits at index 3 and previousItem is list[2], so it is
                    // already in place and the list is left alone.
                    if (indexOfItem == 0 && previousItem == null)
                        return;
                    else if (indexOfItem > 0 && previousItem == list[indexOfItem - 1])
                        return;
                }
                // Removing the item first shifts the later indexes, so the insert position below
                // is worked out from the list without the item in it.
                item.Parent.SubItems.Remove(item);
            }

            // Empty list
            if (previousItem == null && list.Count == 0)
            {
                list.Add(item);
                return;
            }

            //first item
            if (previousItem == null)
            {
                // An item with this name at index 0 stays first, so an item placed at the start
                // goes to index 1. Example: [sys, X] becomes [sys, item, X].
                if (list.Count > 0 && list[0].Name == "dotnetbarsysiconitem") // system menu always on top
                {
                    list.Insert(1, item);
                }
                else
                {
                    list.Insert(0, item);
                }
            }
            else
            {
                // Example: in a list of 5 with previousItem at index 2, the item is inserted at
                // index 3. When previousItem is last, the item is appended.
                if (list.IndexOf(previousItem) == list.Count - 1)
                {
                    list.Add(item);
                }
                else
                {
                    list.Insert(list.IndexOf(previousItem) + 1, item);
                }
            }
        }

        #endregion

        #endregion
    }
}
