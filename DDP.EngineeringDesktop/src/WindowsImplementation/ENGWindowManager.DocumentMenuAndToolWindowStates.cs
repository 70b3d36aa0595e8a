/*
 * Builds the window-arrangement commands for the desktop's window-management menu group and
 * handles the tool-window toggle commands (dockable, floating, hide, auto-hide all) and the
 * reset-layout command. CreateResourceDescription must run before AddDocumentWindowMenuItems,
 * because every action's text, tooltip, description and icon are bound to the _resourceDescription
 * it creates. The dockable and floating handlers resolve the active tool window to its creator and
 * control host. They then drive the docking manager, resync the three toggle actions and raise the
 * tool-window state-changed event. RedoActiveState restores each tool window's Active flag from
 * the defaults that AddDefaultActiveStateOfToolWindows recorded, so the recording call has to come
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

using Callalor.DDP.DesktopServices.WindowManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>   Window manager. </summary>
    public partial class ENGWindowManager : DFLWindowManager, IToolWindowManager, IDocumentWindowManager, IDisposable, IWindowManager
    {
        #region private methods to build toolwindow and document menu items

        /// <summary>   Adds document window menu items. </summary>
        private void AddDocumentWindowMenuItems()
        {
            // Each action below follows the same pattern: it is taken from the pool, Name and GUID
            // get the same identifier string, a Click handler is wired, and its text, tooltip,
            // description and icon are bound to the shared resource description by token. Finally
            // the action is registered in the pool's action list.
            _cascade = _desktopObjectPool.NewCommandAction();
            _cascade.Name = "{A9AEAF6F-0061-46dd-955B-1BE1922BAA3C}";
            _cascade.GUID = "{A9AEAF6F-0061-46dd-955B-1BE1922BAA3C}";
            _cascade.Click += new EventHandler(CascadeClickEventHandler);
            _cascade.Text.ResourceDescription.SetByObject(_resourceDescription);
            _cascade.Text.Token = "Cascade";
            _cascade.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _cascade.ToolTipText.Token = "CascadeToolTip";
            _cascade.Description.ResourceDescription.SetByObject(_resourceDescription);
            _cascade.Description.Token = "CascadeDescription";
            _cascade.Icon.ResourceDescription.SetByObject(_resourceDescription);
            _cascade.Icon.Token = "WindowCascade_ico";
            // Cascade and both tile commands are shown only when the tabbed-MDI toggle is off. The
            // value is read once at creation, so a later change of that toggle is not reflected by
            // this line.
            _cascade.Visible = !_mdiIsTabbedToggleAction.CurrentState;
            _desktopObjectPool.Actions.Add(_cascade);

            _tileHorizontally = _desktopObjectPool.NewCommandAction();
            _tileHorizontally.Name = "{0AC1446F-3CDC-46a2-9797-FE53897F2233}";
            _tileHorizontally.GUID = "{0AC1446F-3CDC-46a2-9797-FE53897F2233}";
            _tileHorizontally.Click += new EventHandler(TileHorizontallyClickEventHandler);
            _tileHorizontally.Text.ResourceDescription.SetByObject(_resourceDescription);
            _tileHorizontally.Text.Token = "TileHorizontally";
            _tileHorizontally.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _tileHorizontally.ToolTipText.Token = "TileHorizontallyToolTip";
            _tileHorizontally.Description.ResourceDescription.SetByObject(_resourceDescription);
            _tileHorizontally.Description.Token = "TileHorizontallyDescription";
            _tileHorizontally.Icon.ResourceDescription.SetByObject(_resourceDescription);
            _tileHorizontally.Icon.Token = "WindowTileHorz_ico";
            _tileHorizontally.Visible = !_mdiIsTabbedToggleAction.CurrentState;
            _desktopObjectPool.Actions.Add(_tileHorizontally);

            _tileVertically = _desktopObjectPool.NewCommandAction();
            _tileVertically.Name = "{AE75F660-A69E-4594-A6A9-1F32C71878D7}";
            _tileVertically.GUID = "{AE75F660-A69E-4594-A6A9-1F32C71878D7}";
            _tileVertically.Click += new EventHandler(TileVerticallyClickEventHandler);
            _tileVertically.Text.ResourceDescription.SetByObject(_resourceDescription);
            _tileVertically.Text.Token = "TileVertically";
            _tileVertically.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _tileVertically.ToolTipText.Token = "TileVerticallyToolTip";
            _tileVertically.Description.ResourceDescription.SetByObject(_resourceDescription);
            _tileVertically.Description.Token = "TileVerticallyDescription";
            _tileVertically.Icon.ResourceDescription.SetByObject(_resourceDescription);
            _tileVertically.Icon.Token = "WindowTileVert_ico";
            _tileVertically.Visible = !_mdiIsTabbedToggleAction.CurrentState;
            _desktopObjectPool.Actions.Add(_tileVertically);

            _newHorizontalTabGroup = _desktopObjectPool.NewCommandAction();
            _newHorizontalTabGroup.Name = "{04190D9D-597E-4af0-BFE1-B6FD7BDCC5F1}";
            _newHorizontalTabGroup.GUID = "{04190D9D-597E-4af0-BFE1-B6FD7BDCC5F1}";
            _newHorizontalTabGroup.Click += new EventHandler(NewHorizonalTabGroupClickEventHandler);
            _newHorizontalTabGroup.Text.ResourceDescription.SetByObject(_resourceDescription);
            _newHorizontalTabGroup.Text.Token = "NewHorizontalTabGroup";
            _newHorizontalTabGroup.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _newHorizontalTabGroup.ToolTipText.Token = "NewHorizontalTabGroupToolTip";
            _newHorizontalTabGroup.Description.ResourceDescription.SetByObject(_resourceDescription);
            _newHorizontalTabGroup.Description.Token = "NewHorizontalTabGroupDescription";
            _newHorizontalTabGroup.Icon.ResourceDescription.SetByObject(_resourceDescription);
            // The tab-group commands reuse the tile icons; only their text tokens differ.
            _newHorizontalTabGroup.Icon.Token = "WindowTileHorz_ico";
            // Both tab-group commands and close-all start disabled, and nothing in this method
            // enables them.
            _newHorizontalTabGroup.Enabled = false;
            _desktopObjectPool.Actions.Add(_newHorizontalTabGroup);

            _newVerticalTabGroup = _desktopObjectPool.NewCommandAction();
            _newVerticalTabGroup.Name = "{C7EE5ECE-CB8B-42fe-B42C-8E090C551334}";
            _newVerticalTabGroup.GUID = "{C7EE5ECE-CB8B-42fe-B42C-8E090C551334}";
            _newVerticalTabGroup.Click += new EventHandler(NewVerticalTabGroupClickEventHandler);
            _newVerticalTabGroup.Text.ResourceDescription.SetByObject(_resourceDescription);
            _newVerticalTabGroup.Text.Token = "NewVerticalTabGroup";
            _newVerticalTabGroup.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _newVerticalTabGroup.ToolTipText.Token = "NewVerticalTabGroupToolTip";
            _newVerticalTabGroup.Description.ResourceDescription.SetByObject(_resourceDescription);
            _newVerticalTabGroup.Description.Token = "NewVerticalTabGroupDescription";
            _newVerticalTabGroup.Icon.ResourceDescription.SetByObject(_resourceDescription);
            _newVerticalTabGroup.Icon.Token = "WindowTileVert_ico";
            _newVerticalTabGroup.Enabled = false;
            _desktopObjectPool.Actions.Add(_newVerticalTabGroup);

            _closeAllDocuments = _desktopObjectPool.NewCommandAction();
            _closeAllDocuments.Name = "{8DBAFB4B-D855-45b1-B9F7-06B489C433BA}";
            _closeAllDocuments.GUID = "{8DBAFB4B-D855-45b1-B9F7-06B489C433BA}";
            _closeAllDocuments.Click += new EventHandler(CloseAllDocumentsClickEventHandler);
            _closeAllDocuments.Text.ResourceDescription.SetByObject(_resourceDescription);
            _closeAllDocuments.Text.Token = "CloseAllDocuments";
            _closeAllDocuments.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _closeAllDocuments.ToolTipText.Token = "CloseAllDocumentsToolTip";
            _closeAllDocuments.Description.ResourceDescription.SetByObject(_resourceDescription);
            _closeAllDocuments.Description.Token = "CloseAllDocumentsDescription";
            _closeAllDocuments.Icon.ResourceDescription.SetByObject(_resourceDescription);
            _closeAllDocuments.Icon.Token = "WindowCloseAll_ico";
            _closeAllDocuments.Enabled = false;
            _desktopObjectPool.Actions.Add(_closeAllDocuments);

            // View items wrap the actions for the menu group. They are added in this order: new
            // horizontal tab group, new vertical tab group, cascade, tile horizontally, tile
            // vertically, close all. That order differs from the order in which the actions were
            // created, and none of the items begins a new group.
            ActionViewItem newHorizontalTabGroupItem = _desktopObjectPool.NewActionViewItem();
            newHorizontalTabGroupItem.Name = "{F00D9A11-BF90-47a7-9757-7741D3C19736}";
            newHorizontalTabGroupItem.ActionReference.SetByObject(_newHorizontalTabGroup);
            newHorizontalTabGroupItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(newHorizontalTabGroupItem);

            ActionViewItem newVerticalTabGroupItem = _desktopObjectPool.NewActionViewItem();
            newVerticalTabGroupItem.Name = "{B47A8148-AF86-4ff6-9884-BAE0D5F896EF}";
            newVerticalTabGroupItem.ActionReference.SetByObject(_newVerticalTabGroup);
            newVerticalTabGroupItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(newVerticalTabGroupItem);

            ActionViewItem cascadeItem = _desktopObjectPool.NewActionViewItem();
            cascadeItem.Name = "{01A30D7F-B330-40bc-BDC2-D12E3F9AE112}";
            cascadeItem.ActionReference.SetByObject(_cascade);
            cascadeItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(cascadeItem);

            ActionViewItem tileHorizontalItem = _desktopObjectPool.NewActionViewItem();
            tileHorizontalItem.Name = "{25792FFA-A4CE-4609-B4AC-8EF6C1884C38}";
            tileHorizontalItem.ActionReference.SetByObject(_tileHorizontally);
            tileHorizontalItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(tileHorizontalItem);

            ActionViewItem tileVerticalItem = _desktopObjectPool.NewActionViewItem();
            tileVerticalItem.Name = "{81E7DF66-6083-43be-ADFA-22225D82916A}";
            tileVerticalItem.ActionReference.SetByObject(_tileVertically);
            tileVerticalItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(tileVerticalItem);

            ActionViewItem closeAllDocumentsItem = _desktopObjectPool.NewActionViewItem();
            closeAllDocumentsItem.Name = "{65E9D39E-593A-4a1f-A149-5D0F4853F254}";
            closeAllDocumentsItem.ActionReference.SetByObject(_closeAllDocuments);
            closeAllDocumentsItem.BeginGroup = false;
            _actionGroupWinMgt.SubItems.Add(closeAllDocumentsItem);
        }

        private void CreateResourceDescription()
        {
            // One resource description per call, pointing at the resource base name inside the
            // executing assembly. Every token used in AddDocumentWindowMenuItems is resolved
            // against it.
            _resourceDescription = _desktopObjectPool.NewAssemblyResourceDescription();
            // A fresh random GUID is generated on each call, so calling this twice registers two
            // distinct descriptions in the pool.
            _resourceDescription.GUID = System.Guid.NewGuid().ToString();
            _resourceDescription.BaseName = "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources";
            _resourceDescription.Assembly = Assembly.GetExecutingAssembly().GetName().Name;

            _desktopObjectPool.ResourceDescriptions.Add(_resourceDescription);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Toggles the active tool window between docked and document form, using the dockable
        /// toggle's CurrentState as read when the click arrives.
        /// </summary>
        private void DockableClickEventHandler(object sender, System.EventArgs args)
        {
            // The cast reaches the explicit IToolWindowManager implementation of ActiveToolWindow.
            Callalor.DDP.DesktopObjects.Windows.Window activeWindow = ((IToolWindowManager)this).ActiveToolWindow;


            ENGToolWindowCreator toolWindowCreator = null;
            ENGToolWindowControlHost host = null;

            // ActiveToolWindow might be null
            if (activeWindow == null)
            {
                // When no tool window is marked active, the window is looked up from the docking
                // manager's currently active control instead.
                activeWindow = _windowCreatorManager.GetWindow(_dockingManager.ActiveControl);
            }

            // The exact-type comparison means a subclass of ENGToolWindow is not matched, and such
            // a window leaves host null.
            if (activeWindow != null && activeWindow.GetType() == typeof(ENGToolWindow))
            {
                toolWindowCreator = _windowCreatorManager.GetToolWindowCreator(activeWindow as ENGToolWindow);

                if (toolWindowCreator != null)
                {
                    host = toolWindowCreator.ToolWindow;
                }
            }


            // Without a resolved host there is nothing to dock, so the click is ignored.
            if (activeWindow == null || host == null)
            {
                return;
            }

            // The floating state is captured before any docking change so that the branch below
            // reflects the starting position.
            bool isFloatingOnly = _dockingManager.ENGIsFloating(host);

            // Toggle on: make the window dockable. Toggle off (the else branch): convert it to a
            // document window.
            if (_dockableToggleStateAction.CurrentState == true)
            {
                if (isFloatingOnly)
                {
                    if (_dockingManager.ENGIsMDIMode(host))
                    {
                        // An MDI child is first released from MDI mode before float-only is
                        // cleared.
                        _dockingManager.ENGSetAsMDIChild(host, false);
                    }

                    // Clearing float-only is what lets a floating window dock. The auto-hide
                    // action is left untouched in this branch.
                    _dockingManager.ENGSetFloatOnly(host, false);
                    _dockableToggleStateAction.CurrentState = true;
                    _dockableToggleStateAction.Enabled = true;
                    _floatingToggleStateAction.CurrentState = false;
                }
                else
                {
                    if (_dockingManager.ENGIsMDIMode(host))
                    {
                        _dockingManager.ENGSetAsMDIChild(host, false);
                    }
                    else
                    {
                        // A docked, non-MDI window is handed to the creator's own dockable
                        // handling instead of the docking manager.
                        toolWindowCreator.DockableBarItem_ClickHandler();
                    }

                    _dockableToggleStateAction.CurrentState = true;
                    _dockableToggleStateAction.Enabled = true;
                    _floatingToggleStateAction.CurrentState = false;
                    // Auto-hide is offered again only for a window that was not floating, undoing
                    // the hiding that FloatingClickEventHandler applies.
                    _autohideToggleStateAction.Visible = true;
                    _autohideToggleStateAction.Enabled = true;

                }
                ((ENGToolWindow)activeWindow).FiredToolWindowWindowStateChanged();

                // fire window position change
                ToolWindowManagerEventArgs newToolWindowManagerEventArgs = new ToolWindowManagerEventArgs(activeWindow as Callalor.DDP.DesktopObjects.Windows.ToolWindow);
                // Listeners of the tool-window manager are notified after both the window's own
                // state event and the toggle resync.
                this._toolWindowEvents.OnToolWindowStateChanged(this, newToolWindowManagerEventArgs);
            }
            else
            {
                // In this branch the window is switched to document format. Its creator is then
                // recorded in ToolWindowCreatorsAsDocuments, and the Contains check keeps each
                // creator there at most once across repeated clicks.
                toolWindowCreator.SetToDocumentWindowFormat(true);
                if (!WindowCreatorManager.ToolWindowCreatorsAsDocuments.Contains(toolWindowCreator))
                {
                    WindowCreatorManager.ToolWindowCreatorsAsDocuments.Add(toolWindowCreator);
                }
            }
        }

        private void HideClickEventHandler(object sender, System.EventArgs args)
        {
            // Unlike the dockable and floating handlers, this one uses the _activeToolWindow field
            // directly, with no fallback to the docking manager's active control.
            Callalor.DDP.DesktopObjects.Windows.ToolWindow activeWindow = _activeToolWindow;
            if (activeWindow != null)
            {
                activeWindow.Hide();
            }

        }


        /// <summary>
        /// Same window and host lookup as DockableClickEventHandler. Toggle on floats the window;
        /// toggle off converts it to a document window.
        /// </summary>
        private void FloatingClickEventHandler(object sender, System.EventArgs args)
        {
            Callalor.DDP.DesktopObjects.Windows.Window activeWindow = ((IToolWindowManager)this).ActiveToolWindow;


            ENGToolWindowCreator toolWindowCreator = null;
            ENGToolWindowControlHost host = null;

            // ActiveToolWindow might be null
            if (activeWindow == null)
            {
                activeWindow = _windowCreatorManager.GetWindow(_dockingManager.ActiveControl);
            }

            if (activeWindow != null && activeWindow.GetType() == typeof(ENGToolWindow))
            {
                toolWindowCreator = _windowCreatorManager.GetToolWindowCreator(activeWindow as ENGToolWindow);

                if (toolWindowCreator != null)
                {
                    host = toolWindowCreator.ToolWindow;
                }
            }


            if (activeWindow == null || host == null)
            {
                return;
            }

            // While _inSetToolWindowActionStates is true the click is ignored, so toggle-state
            // updates made at that time do not move the window.
            if (_inSetToolWindowActionStates)
            {
                return;
            }

            if (_floatingToggleStateAction.CurrentState == true)
            {
                // An MDI child is released from MDI mode. Otherwise floating is delegated to the
                // creator's own handler.
                if (_dockingManager.ENGIsMDIMode(host))
                {
                    _dockingManager.ENGSetAsMDIChild(host, false);
                }
                else
                {
                    toolWindowCreator.FloatingBarItem_ClickHandler();
                }
                // Show the old floated window
                ((Callalor.DDP.DesktopObjects.Windows.ToolWindow)activeWindow).WindowState = ToolWindowState.Floating;

                // Dockable is switched off but left enabled so the user can dock again. Auto-hide
                // is hidden because a floating window is not auto-hidden, and it is re-shown only
                // by the docked branch of DockableClickEventHandler.
                _dockableToggleStateAction.CurrentState = false;
                _dockableToggleStateAction.Enabled = true;
                _floatingToggleStateAction.CurrentState = true;
                _autohideToggleStateAction.Visible = false;

                // fire window position change
                ToolWindowManagerEventArgs newToolWindowManagerEventArgs = new ToolWindowManagerEventArgs(activeWindow as Callalor.DDP.DesktopObjects.Windows.ToolWindow);
                this._toolWindowEvents.OnToolWindowStateChanged(this, newToolWindowManagerEventArgs);
            }
            else
            {
                // Identical to the else branch of DockableClickEventHandler: document format plus
                // a duplicate-free entry in ToolWindowCreatorsAsDocuments.
                toolWindowCreator.SetToDocumentWindowFormat(true);
                if (!WindowCreatorManager.ToolWindowCreatorsAsDocuments.Contains(toolWindowCreator))
                {
                    WindowCreatorManager.ToolWindowCreatorsAsDocuments.Add(toolWindowCreator);
                }
            }

        }

        /// <summary>
        /// Puts every docked tool-window host into auto-hide. Floating hosts are skipped, and hosts
        /// already in auto-hide are not set again.
        /// </summary>
        private void AutoHideAllClickEventHandler(object sender, System.EventArgs args)
        {
            System.Collections.IEnumerator controls = _dockingManager.Controls;

            while (controls.MoveNext())
            {
                // Controls that are not ENGToolWindowControlHost instances give null here and are
                // passed over.
                ENGToolWindowControlHost host = controls.Current as ENGToolWindowControlHost;

                if (host != null)
                {
                    if (!_dockingManager.ENGIsFloating(host))
                    {
                        if (!_dockingManager.ENGGetAutoHideMode(host))
                        {
                            _dockingManager.ENGSetAutoHideMode(host, true);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Redoes of Active property of ToolWindow. Since there is no Active property for changing its state, the active property of some toolwindows cannot be changed later once changed.
        /// The method use to avoid this situation.
        /// </summary>
        internal void RedoActiveState()
        {
            // The loop runs over a copy of _toolWindows, so the iteration stays valid even if the
            // collection changes while Active is being set.
            Callalor.DDP.DesktopObjects.Windows.ToolWindow[] toolWindowCopy = new Callalor.DDP.DesktopObjects.Windows.ToolWindow[_toolWindows.Count];
            _toolWindows.CopyTo(toolWindowCopy);

            foreach (Callalor.DDP.DesktopObjects.Windows.ToolWindow toolWindow in toolWindowCopy)
            {
                // The toolwindow has been added the default ActiveState,Set it directly. 
                if (_defaultActiveStateDictionary.ContainsKey(toolWindow))
                {
                    bool defaultActiveState = _defaultActiveStateDictionary[toolWindow];
                    // Active is written only when it differs from the target, so windows already
                    // in the right state receive no assignment.
                    if (toolWindow.Active != defaultActiveState)
                    {

                        toolWindow.Active = defaultActiveState;
                    }
                }
                    // The toolwindow hasn't been added the default ActiveState,set it false.
                else
                {
                    // A window with no recorded default is treated as defaulting to inactive. For
                    // example, a window added after AddDefaultActiveStateOfToolWindows ran and
                    // currently Active becomes inactive.
                    if (toolWindow.Active)
                    {
                        toolWindow.Active = false;
                    }
                }
            }
        }
        /// <summary>
        /// Add the default active state of  toolwindow.
        /// </summary>
        internal void AddDefaultActiveStateOfToolWindows()
        {
            // The foreach casts each element to ENGToolWindow, and the recorded values are what
            // RedoActiveState later restores.
            foreach (ENGToolWindow tool in _toolWindows)
            {
                // The value recorded is the window's DefaultActiveState at the time of this call,
                // not its current Active flag.
                _defaultActiveStateDictionary.Add(tool, tool.DefaultActiveState);
            }
        }

        #region Methods related to Project views
        private void ResetWindowLayoutClickEventHandler(object sender, System.EventArgs args)
        {
            // Delegates entirely to the frame's layout manager, passing true.
            _frame.DesktopLayoutManager.ResetToolWindowLayout(true);
        }

        #endregion
    }
}
