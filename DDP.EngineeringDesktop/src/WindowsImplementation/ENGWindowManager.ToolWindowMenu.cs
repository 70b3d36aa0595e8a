/*
 * Builds a right-click menu for tool windows and a window-management action group from six actions
 * made by the desktop object pool. Each action gets a fixed identifier used as both Name and GUID,
 * a click handler, and text, tooltip and description tokens resolved through the shared
 * _resourceDescription, and is then registered in the pool's action list. Four of the actions get
 * view items on the context menu, and all six get separate view items in _actionGroupWinMgt, so
 * both places point at the same action objects. The context menu is registered with the pool only
 * at the end, once its items are in place.
 */
namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation;

#region

using System;
using DDP.DesktopFoundationLayer.WindowsImplementation;
using DDP.DesktopObjects;
using DDP.DesktopObjects.Actions;
using DDP.DesktopObjects.DesktopObjectPools;
using DDP.DesktopObjects.References;
using DDP.DesktopObjects.Resources;
using DDP.DesktopServices.DocumentWindowManager;
using DDP.DesktopServices.ToolWindowManager;

#endregion

public partial class ENGWindowManager : DFLWindowManager, IToolWindowManager, IDocumentWindowManager
{
    /// <summary>
    /// Fills the menu and action fields of this class and adds them to _desktopObjectPool.
    /// _actionGroupWinMgt must already hold an object, since its SubItems is used without a check.
    /// Each call makes new actions and a new menu and overwrites the fields, while the objects from
    /// an earlier call stay in the pool's lists.
    /// </summary>
    private void AddToolWindowMenuItems()
    {
      // Toolwindow pop-up menu .***********************              
      _toolWindowContextMenu = _desktopObjectPool.NewContextMenu();
      _toolWindowContextMenu.Name = "ToolWindowManager.ToolWindowContextMenu";

      // This one variable is reused for all four context-menu items below, not only the Dockable
      // one.
      ActionViewItem miDockable;
      _dockableToggleStateAction = this._desktopObjectPool.NewToggleStateAction();
      _dockableToggleStateAction.Name = "{93F7B166-9BFF-42ba-966D-976DD16FFF20}";
      _dockableToggleStateAction.GUID = "{93F7B166-9BFF-42ba-966D-976DD16FFF20}";
      _dockableToggleStateAction.Click +=
        new EventHandler(DockableClickEventHandler);
      // Text, ToolTipText and Description all use the shared resource description and differ only
      // by token. Each action follows the pattern of a base token plus "ToolTip" and "Description"
      // suffixes.
      _dockableToggleStateAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _dockableToggleStateAction.Text.Token = "Dockable";
      _dockableToggleStateAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _dockableToggleStateAction.ToolTipText.Token = "DockableToolTip";
      _dockableToggleStateAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _dockableToggleStateAction.Description.Token = "DockableDescription";
      // Dockable, Hide, Floating and AutoHide all start disabled. Nothing in this method turns
      // them on, so their menu entries stay unusable until other code sets Enabled.
      _dockableToggleStateAction.Enabled = false;
      // Registering the action with the pool is kept apart from placing it in a menu, so the
      // action exists in the pool even without a view item.
      _desktopObjectPool.Actions.Add(_dockableToggleStateAction);

      miDockable = _desktopObjectPool.NewActionViewItem();
      // The view item holds a reference to the action rather than its own text or handler, so the
      // label and click behaviour come from the action.
      miDockable.ActionReference.SetByObject(_dockableToggleStateAction);
      miDockable.Name = _dockableToggleStateAction.Name;
      _toolWindowContextMenu.SubItems.Add(miDockable);
      
      // Hide is a command action, while Dockable, Floating and AutoHide are toggle-state actions.
      // Here the context-menu order is Dockable, Hide, Floating, AutoHide.
      _hideCommandAction = _desktopObjectPool.NewCommandAction();
      _hideCommandAction.Name = "{7D820034-7B77-4e1b-B7A7-3F8D74DC5ADA}";
      _hideCommandAction.GUID = "{7D820034-7B77-4e1b-B7A7-3F8D74DC5ADA}";
      _hideCommandAction.Click +=
        new EventHandler(HideClickEventHandler);
      _hideCommandAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _hideCommandAction.Text.Token = "Hide";
      _hideCommandAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _hideCommandAction.ToolTipText.Token = "HideToolTip";
      _hideCommandAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _hideCommandAction.Description.Token = "HideDescription";
      _hideCommandAction.Enabled = false;
      _desktopObjectPool.Actions.Add(_hideCommandAction);

      miDockable = _desktopObjectPool.NewActionViewItem();
      miDockable.ActionReference.SetByObject(_hideCommandAction);
      miDockable.Name = _hideCommandAction.Name;
      _toolWindowContextMenu.SubItems.Add(miDockable);

      _floatingToggleStateAction = this._desktopObjectPool.NewToggleStateAction();
      _floatingToggleStateAction.Name = "{37B5926D-F4E1-42a5-8A43-3DAC0D4078E5}";
      _floatingToggleStateAction.GUID = "{37B5926D-F4E1-42a5-8A43-3DAC0D4078E5}";
      _floatingToggleStateAction.Click +=
        new EventHandler(FloatingClickEventHandler);
      _floatingToggleStateAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _floatingToggleStateAction.Text.Token = "Floating";
      _floatingToggleStateAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _floatingToggleStateAction.ToolTipText.Token = "FloatingToolTip";
      _floatingToggleStateAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _floatingToggleStateAction.Description.Token = "FloatingDescription";
      _floatingToggleStateAction.Enabled = false;
      _desktopObjectPool.Actions.Add(_floatingToggleStateAction);

      miDockable = _desktopObjectPool.NewActionViewItem();
      miDockable.ActionReference.SetByObject(_floatingToggleStateAction);
      miDockable.Name = _floatingToggleStateAction.Name;
      _toolWindowContextMenu.SubItems.Add(miDockable);

      _autohideToggleStateAction = this._desktopObjectPool.NewToggleStateAction();
      _autohideToggleStateAction.Name = "{24A719F6-9FE0-43bd-B6EC-396FF8F68F00}";
      _autohideToggleStateAction.GUID = "{24A719F6-9FE0-43bd-B6EC-396FF8F68F00}";
      _autohideToggleStateAction.Click +=
        new EventHandler(AutoHideClickEventHandler);
      _autohideToggleStateAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _autohideToggleStateAction.Text.Token = "AutoHide";
      _autohideToggleStateAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _autohideToggleStateAction.ToolTipText.Token = "AutoHideToolTip";
      _autohideToggleStateAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _autohideToggleStateAction.Description.Token = "AutoHideDescription";
      _autohideToggleStateAction.Enabled = false;
      // AutoHide is the only one of the four context-menu actions whose Visible is set here; the
      // other three keep whatever the pool gives them.
      _autohideToggleStateAction.Visible = true;
      _desktopObjectPool.Actions.Add(_autohideToggleStateAction);

      miDockable = _desktopObjectPool.NewActionViewItem();
      miDockable.ActionReference.SetByObject(_autohideToggleStateAction);
      miDockable.Name = _autohideToggleStateAction.Name;
      _toolWindowContextMenu.SubItems.Add(miDockable);

      // AutoHideAll and ResetWindowLayout get no context-menu item. They are reachable only
      // through the view items added to _actionGroupWinMgt below.
      _autoHideAllCommandAction = _desktopObjectPool.NewCommandAction();
      _autoHideAllCommandAction.Name = "{4ED79321-38B0-46e2-ADAA-114E46923899}";
      _autoHideAllCommandAction.GUID = "{4ED79321-38B0-46e2-ADAA-114E46923899}";
      _autoHideAllCommandAction.Click +=
        new EventHandler(AutoHideAllClickEventHandler);
      _autoHideAllCommandAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _autoHideAllCommandAction.Text.Token = "AutoHideAll";
      _autoHideAllCommandAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _autoHideAllCommandAction.ToolTipText.Token = "AutoHideAllToolTip";
      _autoHideAllCommandAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _autoHideAllCommandAction.Description.Token = "AutoHideAllDescription";
      // Unlike the four per-window actions, these two commands are enabled from the start.
      _autoHideAllCommandAction.Enabled = true;
      _autoHideAllCommandAction.Visible = true;
      _desktopObjectPool.Actions.Add(_autoHideAllCommandAction);

      _resetWindowLayoutCommandAction = _desktopObjectPool.NewCommandAction();
      _resetWindowLayoutCommandAction.Name = "{4ED79321-38B0-46e2-111A-114E46923899}";
      _resetWindowLayoutCommandAction.GUID = "{4ED79321-38B0-46e2-111A-114E46923899}";
      _resetWindowLayoutCommandAction.Click +=
        new EventHandler(ResetWindowLayoutClickEventHandler);
      _resetWindowLayoutCommandAction.Text.ResourceDescription.SetByObject(_resourceDescription);
      _resetWindowLayoutCommandAction.Text.Token = "ResetWindowLayout";
      _resetWindowLayoutCommandAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
      _resetWindowLayoutCommandAction.ToolTipText.Token = "ResetWindowLayoutToolTip";
      _resetWindowLayoutCommandAction.Description.ResourceDescription.SetByObject(_resourceDescription);
      _resetWindowLayoutCommandAction.Description.Token = "ResetWindowLayoutDescription";
      _resetWindowLayoutCommandAction.Enabled = true;
      _resetWindowLayoutCommandAction.Visible = true;
      _desktopObjectPool.Actions.Add(_resetWindowLayoutCommandAction);
      
      // This second set of view items is a separate set of objects that points at the same
      // actions. Their Names are their own identifiers, not copies of the action names as in the
      // context menu.
      ActionViewItem createarchive;

      createarchive = _desktopObjectPool.NewActionViewItem();
      createarchive.Name = "{BB6BDB2C-985A-473d-8C2A-5944EE71013D}";
      createarchive.ActionReference.SetByObject(_dockableToggleStateAction);
      createarchive.BeginGroup = true;
      _actionGroupWinMgt.SubItems.Add(createarchive);
      
      ActionViewItem createfs;

      createfs = _desktopObjectPool.NewActionViewItem();
      createfs.Name = "{38FD04FE-CE2E-4692-9188-5BE45DBB6C03}";
      createfs.ActionReference.SetByObject(_hideCommandAction);
      createfs.BeginGroup = false;
      _actionGroupWinMgt.SubItems.Add(createfs);

      ActionViewItem createoffline;

      createoffline = _desktopObjectPool.NewActionViewItem();
      createoffline.Name = "{FB2D51F9-4AF1-49b0-85F0-D139A9058BBF}";
      createoffline.ActionReference.SetByObject(_floatingToggleStateAction);
      createoffline.BeginGroup = false;
      _actionGroupWinMgt.SubItems.Add(createoffline);

      ActionViewItem createosinstall;

      createosinstall = _desktopObjectPool.NewActionViewItem();
      createosinstall.Name = "{51665B81-D606-43fa-B92D-D930CD7B2650}";
      createosinstall.ActionReference.SetByObject(_autohideToggleStateAction);
      createosinstall.BeginGroup = false;
      _actionGroupWinMgt.SubItems.Add(createosinstall);

      ActionViewItem createpackage;

      createpackage = _desktopObjectPool.NewActionViewItem();
      createpackage.Name = "{9CCBDEC9-1B40-4c96-80F8-4D93072BBB20}";
      createpackage.ActionReference.SetByObject(_autoHideAllCommandAction);
      // Starts the second group, which holds the two commands that are not tied to one window.
      createpackage.BeginGroup = true;
      _actionGroupWinMgt.SubItems.Add(createpackage);
      
      ActionViewItem resetWindowLayout;

      resetWindowLayout = _desktopObjectPool.NewActionViewItem();
      resetWindowLayout.Name = "{9CCBDEC9-1B40-4c96-1118-4D93072BBB20}";
      resetWindowLayout.ActionReference.SetByObject(_resetWindowLayoutCommandAction);
      // BeginGroup is not set for this item, so it keeps the view item's default. It follows
      // AutoHideAll in the same group.
      _actionGroupWinMgt.SubItems.Add(resetWindowLayout);

      // The menu is added to the pool's context menus last, after its four sub items are attached.
      _desktopObjectPool.ContextMenus.Add(_toolWindowContextMenu);
    }
}
