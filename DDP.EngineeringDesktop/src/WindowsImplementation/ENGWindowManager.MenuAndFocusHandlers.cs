/*
 * Handles window-menu commands and focus events for the desktop's window manager. Menu commands
 * cover tab groups, closing documents, auto-hide, cascade and tile, MDI or tab style, and closing
 * the focused window; the docking library's context menu is either translated or swapped for the
 * application's own. Focus and activation reach it as window collection events or as custom
 * message ids, and it keeps shared state in step: _activeToolWindow, _activeDocumentWindow, the
 * watched _previouslyActive title, and the toggle actions' enabled and checked states. The focus
 * handlers ignore all events while the frame starts up or shuts down, or while
 * ENGWindowPlacementHelper.IgnoreWindowStateChanges is set.
 */
namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using Callalor.DDP.BaseUtils;
    using Callalor.DDP.BaseUtils.NativeImplementation;
    using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
    using Callalor.DDP.DesktopObjects;
    using Callalor.DDP.DesktopObjects.Actions;
    using Callalor.DDP.DesktopObjects.Events;
    using Callalor.DDP.DesktopObjects.HostedControls;
    using Callalor.DDP.DesktopObjects.Resources;
    using Callalor.DDP.DesktopObjects.Windows;
    using Callalor.DDP.DesktopServices.CustomiseManager;
    using Callalor.DDP.DesktopServices.DocumentWindowManager;
    using Callalor.DDP.DesktopServices.ToolWindowManager;
    using Callalor.DDP.DesktopServices.WindowManager;
    using Callalor.DDP.EngineeringDesktop.FrameWindow;
    using Callalor.DDP.EngineeringDesktop.LanguageResources;
    using Callalor.DDP.FoundationObjects.Services;
    using Callalor.DDP.Logging;
    using Syncfusion.Windows.Forms.Tools;
    using Syncfusion.Windows.Forms.Tools.XPMenus;

    public partial class ENGWindowManager : DFLWindowManager, IToolWindowManager, IDocumentWindowManager
    {
        /// <summary>
        /// Opens a new horizontal tab group, but only when the active window is a document window
        /// or a tool window currently shown as a document window. A tool window docked normally,
        /// any other creator type, or having no active document does nothing.
        /// </summary>
        private void NewHorizonalTabGroupClickEventHandler(object sender, EventArgs args)
        {
            Window activeDocument = ((IDocumentWindowManager)this).ActiveDocument;
            if (activeDocument == null)
            {
                return;
            }
            ENGWindowCreator windowCreator = this._windowCreatorManager.GetWindowCreator(activeDocument);
            // GetType is compared exactly rather than tested with is, so a class derived from
            // either creator type matches neither branch and the command is ignored.
            if (windowCreator.GetType() == typeof(ENGToolWindowCreator))
            {
                ENGToolWindowCreator creator2 = windowCreator as ENGToolWindowCreator;
                if ((creator2 != null) && creator2.DisplayedAsDocumentWindow)
                {
                    this.TabbedMDIManager.ENGCreateNewHorizontalGroup();
                }
            }
            else if (windowCreator.GetType() == typeof(ENGDocumentWindowCreator))
            {
                this.TabbedMDIManager.ENGCreateNewHorizontalGroup();
            }
        }

        /// <summary>
        /// Vertical counterpart of the handler above, with the same active-document and
        /// creator-type checks.
        /// </summary>
        private void NewVerticalTabGroupClickEventHandler(object sender, EventArgs args)
        {
            Window activeDocument = ((IDocumentWindowManager)this).ActiveDocument;
            if (activeDocument == null)
            {
                return;
            }
            ENGWindowCreator windowCreator = this._windowCreatorManager.GetWindowCreator(activeDocument);
            if (windowCreator.GetType() == typeof(ENGToolWindowCreator))
            {
                ENGToolWindowCreator creator2 = windowCreator as ENGToolWindowCreator;
                if ((creator2 != null) && creator2.DisplayedAsDocumentWindow)
                {
                    this.TabbedMDIManager.ENGCreateNewVerticalGroup();
                }
            }
            else if (windowCreator.GetType() == typeof(ENGDocumentWindowCreator))
            {
                this.TabbedMDIManager.ENGCreateNewVerticalGroup();
            }
        }

        private void CloseAllDocumentsClickEventHandler(object sender, EventArgs args)
        {
            // Documents are copied into a list first, so the closing loop does not index into
            // Documents while each Close may change it. Closing by index straight from the live
            // collection would skip entries if Close removes them.
            List<DocumentWindow> list = new List<DocumentWindow>();
            for (int i = 0; i < ((IDocumentWindowManager)this).Documents.Count; i++)
            {
                list.Add(((IDocumentWindowManager)this).Documents.GetAt(i));
            }
            foreach (DocumentWindow window in list)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Applies the auto-hide toggle to the active tool window and keeps the related actions
        /// consistent. When auto-hide is on, Dockable is unchecked and Dockable, Floating and Hide
        /// are disabled; when it is off, Dockable is checked and all three are enabled again. With
        /// no active tool window, nothing changes.
        /// </summary>
        private void AutoHideClickEventHandler(object sender, EventArgs args)
        {
            if (this._activeToolWindow != null)
            {
                ENGToolWindowCreator toolWindowCreator = this._windowCreatorManager.GetToolWindowCreator(this._activeToolWindow);
                // The toggle's state is read as it stands when the click arrives, and the same
                // value is passed on to the tool window creator.
                if (this._autohideToggleStateAction.CurrentState)
                {
                    toolWindowCreator.AutohideBarItem_ClickHandler(true);
                    this._dockableToggleStateAction.CurrentState = false;
                    this._dockableToggleStateAction.Enabled = false;
                    this._floatingToggleStateAction.Enabled = false;
                    this._hideCommandAction.Enabled = false;
                }
                else
                {
                    toolWindowCreator.AutohideBarItem_ClickHandler(false);
                    this._dockableToggleStateAction.CurrentState = true;
                    this._dockableToggleStateAction.Enabled = true;
                    this._floatingToggleStateAction.Enabled = true;
                    this._hideCommandAction.Enabled = true;
                }
            }
        }

        /// <summary>
        /// For context menus raised by an ENGToolWindowControlHost, action states are refreshed
        /// first so the menu reflects the current window. Hosts shown as document windows keep the
        /// library's menu, with its item texts translated. Any other tool window host has the
        /// library menu suppressed and the application's own menu shown instead. Context menus from
        /// any other owner are left untouched.
        /// </summary>
        private void DockingManager_DockContextMenu(object sender, DockContextMenuEventArgs arg)
        {
            ENGToolWindowControlHost host = arg.Owner as ENGToolWindowControlHost;
            if (host != null)
            {
                this.SetToolWindowActionStates();
                if (host.IsAsDocumentWindow)
                {
                    // A ResourceManager for the LanguageResources assembly is built each time this
                    // menu opens. Only the direct items of ParentBarItem are translated, not the
                    // items nested below them.
                    ResourceManager resourceManager = new ResourceManager("LanguageResources.LanguageResources", Assembly.GetAssembly(typeof(Callalor.DDP.EngineeringDesktop.LanguageResources.LanguageResources)));
                    if ((arg.ContextMenu != null) && (arg.ContextMenu.ParentBarItem != null))
                    {
                        for (int i = 0; i < arg.ContextMenu.ParentBarItem.Items.Count; i++)
                        {
                            BarItem barItem = arg.ContextMenu.ParentBarItem.Items[i];
                            this.TranslateText(barItem, resourceManager);
                        }
                    }
                }
                else
                {
                    // Setting ContextMenu to null in the event args suppresses the docking
                    // library's menu, so only ShowToolWindowContextMenu's menu appears.
                    arg.ContextMenu = null;
                    this.ShowToolWindowContextMenu();
                }
            }
        }

        /// <summary>
        /// When the Dockable item is clicked while the active tool window is float-only, the
        /// float-only flag is cleared so the window can dock again. If the window is not
        /// float-only, or the active control is not a tool window host, the click does nothing
        /// here.
        /// </summary>
        private void MDIFormDockableItem_Click(object sender, EventArgs e)
        {
            ENGToolWindowControlHost activeControl = this._dockingManager.ActiveControl as ENGToolWindowControlHost;
            if ((activeControl != null) && this._dockingManager.ENGGetFloatOnly(activeControl))
            {
                this._dockingManager.ENGSetFloatOnly(activeControl, false);
            }
        }

        /// <summary>
        /// Keeps at most one Dockable bar item hooked. The old item is unhooked before the new one
        /// is hooked, so reopening the menu does not stack handlers and each click runs
        /// MDIFormDockableItem_Click once. Passing null only unhooks the old item.
        /// </summary>
        private void HandleMDIFormDockable(BarItem barItem)
        {
            if (this._MDIFormDockableBarItem != null)
            {
                this._MDIFormDockableBarItem.Click -= new EventHandler(this.MDIFormDockableItem_Click);
                this._MDIFormDockableBarItem = null;
            }
            if (barItem != null)
            {
                this._MDIFormDockableBarItem = barItem;
                this._MDIFormDockableBarItem.Click += new EventHandler(this.MDIFormDockableItem_Click);
            }
        }

        /// <summary>
        /// Maps the docking library's built-in English menu texts to localized resource strings.
        /// Texts are matched exactly, including the &amp; accelerator markers, so "Doc&amp;kable"
        /// matches but "Dockable" would not. Unrecognised texts and a null text are left as they
        /// are. Only the Dockable item also gets its Click event hooked.
        /// </summary>
        private void TranslateText(BarItem barItem, ResourceManager resourceManager)
        {
            string text = barItem.Text;
            if (text != null)
            {
                if (!(text == "Doc&kable"))
                {
                    if (text == "&Hide")
                    {
                        barItem.Text = resourceManager.GetString("ToolWindowHide");
                    }
                    else if (text == "&Floating")
                    {
                        barItem.Text = resourceManager.GetString("ToolWindowFloating");
                    }
                    else if (text == "Move Previous")
                    {
                        barItem.Text = resourceManager.GetString("DocumentWindowMoveToPreviousTabGroup");
                    }
                    else if (text == "Move Next")
                    {
                        barItem.Text = resourceManager.GetString("DocumentWindowMoveToNextTabGroup");
                    }
                    else if (text == "&Close")
                    {
                        barItem.Text = resourceManager.GetString("mdisysmenu_close");
                    }
                    else if (text == "C&ancel")
                    {
                        barItem.Text = resourceManager.GetString("Cancel");
                    }
                    else if (text == "New Hori&zontal Tab Group")
                    {
                        barItem.Text = resourceManager.GetString("DocumentWindowNewHorizontalTabGroup");
                    }
                    else if (text == "New &Vertical Tab Group")
                    {
                        barItem.Text = resourceManager.GetString("DocumentWindowNewVerticalTabGroup");
                    }
                    else if (text == "&Auto-Hide")
                    {
                        barItem.Text = barItem.Text = resourceManager.GetString("ToolWindowAutoHide");
                    }
                    else if (text == "&MDI Child")
                    {
                        barItem.Text = resourceManager.GetString("ToolWindowMDIChild");
                    }
                }
                else
                {
                    // Besides translating it, the Dockable item is hooked so that clicking it also
                    // clears float-only mode on the active tool window.
                    barItem.Text = resourceManager.GetString("ToolWindowDockable");
                    this.HandleMDIFormDockable(barItem);
                }
            }
        }

        private void CascadeClickEventHandler(object sender, EventArgs args)
        {
            this.ArrangeDocumentWindows(DocumentWindowArrangementConstants.ePDP_DOCHOST_CASCADED);
        }

        private void TileHorizontallyClickEventHandler(object sender, EventArgs args)
        {
            this.ArrangeDocumentWindows(DocumentWindowArrangementConstants.ePDP_DOCHOST_TILEDHORIZONTAL);
        }

        private void TileVerticallyClickEventHandler(object sender, EventArgs args)
        {
            this.ArrangeDocumentWindows(DocumentWindowArrangementConstants.ePDP_DOCHOST_TILEDVERTICAL);
        }

        /// <summary>
        /// Arranges the MDI children of the active document's parent form. A maximized document
        /// form is first restored to Normal, and then LayoutMdi is called on its MdiParent with the
        /// matching MdiLayout. If there is no active document form, nothing happens. A value other
        /// than the three arrangement constants only restores the form and lays nothing out.
        /// </summary>
        public void ArrangeDocumentWindows(DocumentWindowArrangementConstants arrangeFormat)
        {
            System.Windows.Forms.Form documentFormOfWindow = this.GetDocumentFormOfWindow(((IDocumentWindowManager)this).ActiveDocument);
            if (documentFormOfWindow != null)
            {
                if (documentFormOfWindow.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                {
                    documentFormOfWindow.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }
                if (arrangeFormat == DocumentWindowArrangementConstants.ePDP_DOCHOST_CASCADED)
                {
                    documentFormOfWindow.MdiParent.LayoutMdi(MdiLayout.Cascade);
                }
                if (arrangeFormat == DocumentWindowArrangementConstants.ePDP_DOCHOST_TILEDHORIZONTAL)
                {
                    documentFormOfWindow.MdiParent.LayoutMdi(MdiLayout.TileHorizontal);
                }
                if (arrangeFormat == DocumentWindowArrangementConstants.ePDP_DOCHOST_TILEDVERTICAL)
                {
                    documentFormOfWindow.MdiParent.LayoutMdi(MdiLayout.TileVertical);
                }
            }
        }

        private void NextDocumentClickHandler(object sender, EventArgs args)
        {
            ((IDocumentWindowManager)this).ActivateNextDocument();
        }

        /// <summary>
        /// The close command treats the two window kinds differently: a focused tool window is only
        /// hidden, so it can be shown again, while a focused document window is closed. No focused
        /// window, or a window of another kind, does nothing.
        /// </summary>
        private void CloseWindowClickHandler(object sender, EventArgs args)
        {
            DesktopObjects.Windows.Window focusedWindow = ((IDocumentWindowManager)this).GetFocusedWindow();
            if (focusedWindow != null)
            {
                if (focusedWindow is ToolWindow)
                {
                    ((ToolWindow)focusedWindow).Hide();
                }
                else if (focusedWindow is DocumentWindow)
                {
                    ((DocumentWindow)focusedWindow).Close();
                }
            }
        }

        /// <summary>
        /// Switches between MDI and tabbed document style from a toggle action: checked means
        /// tabbed, unchecked means MDI. The style is written only when it differs from the toggle,
        /// so a click matching the current style, or any third style, leaves it alone. A sender
        /// that is not a ToggleStateAction is ignored.
        /// </summary>
        private void MDISwitchClickEventHandler(object sender, EventArgs args)
        {
            ToggleStateAction action = sender as ToggleStateAction;
            if (action != null)
            {
                IDocumentWindowManager manager = this;
                if ((manager.MDIStyle == DocumentWindowMDIStyle.eWDM_MDI_STYLE_MDI) && action.CurrentState)
                {
                    manager.MDIStyle = DocumentWindowMDIStyle.eWDM_MDI_STYLE_TAB;
                }
                else if ((manager.MDIStyle == DocumentWindowMDIStyle.eWDM_MDI_STYLE_TAB) && !action.CurrentState)
                {
                    manager.MDIStyle = DocumentWindowMDIStyle.eWDM_MDI_STYLE_MDI;
                }
            }
        }

        internal bool ToolWindowActivated
        {
            get
            {
                return this._toolWindowActivated;
            }
            set
            {
                this._toolWindowActivated = value;
            }
        }

        internal bool DocumentWindowActivated
        {
            get
            {
                return this._documentWindowActivated;
            }
            set
            {
                this._documentWindowActivated = value;
            }
        }

        internal bool RestoringLayout
        {
            get
            {
                return this._restoringLayout;
            }
            set
            {
                this._restoringLayout = value;
            }
        }

        internal ENGDockingManager DockingManager
        {
            get
            {
                return this._dockingManager;
            }
        }

        internal ENGTabbedMDIManager TabbedMDIManager
        {
            get
            {
                return this._tabbedMDIManager;
            }
        }

        /// <summary>
        /// Not cached: each read returns the creator manager's current collection.
        /// </summary>
        internal ENGWindowCollection WindowCollection
        {
            get
            {
                return this._windowCreatorManager.WindowCreatorsCollection;
            }
        }

        /// <summary>
        /// Handles focus arriving at a document window. Apart from the startup, shutdown and
        /// placement guard, the event counts only when there is no active MDI child, no creator is
        /// found, or the creator's window is the active MDI child. Focus reports from a document
        /// that is not the active child are therefore dropped. For an ENGDocumentWindow, the window
        /// is told it got focus, its control host becomes _activeDocumentWindow, and
        /// ActiveDocumentWindowChanged is raised even if it was already active.
        /// </summary>
        private void windowCollection_DocumentWindowGotFocus(object sender, DocumentWindowGotFocusEventArgs args)
        {
            if ((!this._frame.IsInStartUpSequence && !this._frame.IsInShutDownSequence) && !ENGWindowPlacementHelper.IgnoreWindowStateChanges)
            {
                ENGDocumentWindowCreator documentWindowCreator = this._windowCreatorManager.GetDocumentWindowCreator(args.DocumentWindow as DocumentWindow);
                if (((this._frame.ActiveMdiChild == null) || (documentWindowCreator == null)) || (this._frame.ActiveMdiChild == documentWindowCreator.DocumentWindow))
                {
                    DesktopObjects.Windows.Window doc = args.DocumentWindow;
                    this._documentWindowEvents.OnWindowActivated(this, doc);
                    ENGDocumentWindow window2 = doc as ENGDocumentWindow;
                    if (window2 != null)
                    {
                        window2.FiredOnGotFocus();
                        this._activeDocumentWindow = window2.ControlHost;
                        this._documentWindowEvents.OnActiveDocumentWindowChanged(this, window2);
                    }
                }
            }
        }

        /// <summary>
        /// Handles focus arriving at a tool window. WindowActivated is raised on every qualifying
        /// event, but ActiveToolWindowChanged is raised only when the window differs from
        /// _activeToolWindow, so refocusing the same tool window raises no change. An auto-hidden
        /// window that newly becomes active is also activated explicitly.
        /// </summary>
        private void windowCollection_ToolWindowGotFocus(object sender, ToolWindowGotFocusEventArgs args)
        {
            if ((!this._frame.IsInStartUpSequence && !this._frame.IsInShutDownSequence) && !ENGWindowPlacementHelper.IgnoreWindowStateChanges)
            {
                DesktopObjects.Windows.Window doc = args.ToolWindow;
                this._documentWindowEvents.OnWindowActivated(this, doc);
                ENGToolWindow window2 = doc as ENGToolWindow;
                if (window2 != null)
                {
                    window2.FiredOnGotFocus();
                    if (window2 != this._activeToolWindow)
                    {
                        this._activeToolWindow = window2;
                        if (this._dockingManager.ENGGetAutoHideMode(window2.ControlHost))
                        {
                            window2.Activate();
                        }
                        this._toolWindowEvents.OnActiveToolWindowChanged(this, new ToolWindowManagerEventArgs(window2));
                    }
                    // A tool window shown as a document window is also recorded as the active
                    // document host, so document commands act on it as well.
                    if (window2.ControlHost.IsAsDocumentWindow)
                    {
                        this._activeDocumentWindow = window2.ControlHost;
                    }
                }
            }
        }

        /// <summary>
        /// When an action group slot reference resolves, the code walks up from the slot item
        /// through its item list to its ActionSubListItem. It hooks that sub list so expanding it
        /// refreshes the action states. It then climbs from the sub list to its group and that
        /// group's collection, and hooks every other sub list in every group of the collection to
        /// siblingSubList_BeforeExpandChange. If any step up the parent chain has an unexpected
        /// type, the walk stops there.
        /// </summary>
        private void ActionGroupSlotItemReference_ReferenceValid(object sender, ReferenceValidEventArgs args)
        {
            ActionSubListItem item = null;
            ActionGroupSlotItem resolvedReference = args.ResolvedReference as ActionGroupSlotItem;
            if (resolvedReference != null)
            {
                ActionGroupItemList parent = resolvedReference.Parent as ActionGroupItemList;
                if (parent != null)
                {
                    item = parent.Parent as ActionSubListItem;
                    if (item != null)
                    {
                        item.BeforeExpandChange += new ExpandChangeEventHandler(this.subList_BeforeExpandChange);
                    }
                }
            }
            if (item != null)
            {
                ActionGroupItemList itemList = item.Parent as ActionGroupItemList;
                if (itemList != null)
                {
                    ActionGroup group = itemList.Parent as ActionGroup;
                    if (group != null)
                    {
                        ActionGroupCollection parent = group.Parent as ActionGroupCollection;
                        if (parent != null)
                        {
                            for (int i = 0; i < parent.Count; i++)
                            {
                                ActionGroup collectionGroup = parent[i];
                                if (collectionGroup != null)
                                {
                                    for (int j = 0; j < collectionGroup.SubItems.Count; j++)
                                    {
                                        ActionSubListItem siblingSubList = collectionGroup.SubItems[j] as ActionSubListItem;
                                        if ((siblingSubList != null) && (siblingSubList != item))
                                        {
                                            siblingSubList.BeforeExpandChange += new ExpandChangeEventHandler(this.siblingSubList_BeforeExpandChange);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void subList_BeforeExpandChange(object sender, ExpandChangeEventArgs args)
        {
            this.SetActionStates();
        }

        /// <summary>
        /// Refreshes action states only on the first sibling expansion. This handler sets
        /// _actionStatesSetInExpand but never clears it, so later sibling expansions skip the
        /// refresh while the flag stays true.
        /// </summary>
        private void siblingSubList_BeforeExpandChange(object sender, ExpandChangeEventArgs args)
        {
            if (!this._actionStatesSetInExpand)
            {
                this.SetActionStates();
                this._actionStatesSetInExpand = true;
            }
        }

        /// <summary>
        /// Dispatches custom message ids. For a window activation, the title-change subscription
        /// moves from the previously active document to the current one,
        /// ActiveDocumentWindowChanged is raised and the frame title is updated. For a tool window
        /// activation, args holds the window handle. For tool window show or activate requests, the
        /// matching creator's Show is called.
        /// </summary>
        private void Events_MessageReceived(int id, IntPtr args)
        {
            if (id == this.WINDOWACTIVATED_MSG)
            {
                DesktopObjects.Windows.Window activeDocument = ((IDocumentWindowManager)this).ActiveDocument;
                // The old document is unhooked before the new one is hooked, so only the active
                // document's title changes update the frame title.
                if (this._previouslyActive != null)
                {
                    this._previouslyActive.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(this.ActiveDocumentTitleChangedEventHandler);
                }
                this._previouslyActive = activeDocument;
                if (activeDocument != null)
                {
                    activeDocument.Title.ResourceItemChanged += new ResourceItemChangedEventHandler(this.ActiveDocumentTitleChangedEventHandler);
                }
                this._documentWindowEvents.OnActiveDocumentWindowChanged(this, activeDocument);
                this.UpdateFrameTitle();
                // With no documents left, focus falls back to SetFocus, which tries tool windows
                // and then the frame.
                if (((IDocumentWindowManager)this).Documents.Count == 0)
                {
                    ((IWindowManager)this).SetFocus();
                }
            }
            else if (id == this.TOOLWINDOWACTIVATED_MSG)
            {
                // Control.FromHandle returns null for a handle that is not a Windows Forms control
                // in this process, and such messages are ignored.
                Control control = Control.FromHandle(args);
                if (control == null)
                {
                    return;
                }
                DesktopObjects.Windows.Window window = this._windowCreatorManager.GetWindow(control);
                ENGToolWindow doc = window as ENGToolWindow;
                if (doc != null)
                {
                    // Activation messages from tool windows that are not Active are ignored.
                    // Active ones raise ToolWindowActivated every time, and
                    // ActiveToolWindowChanged only when the active tool window actually changes.
                    if (!doc.Active)
                    {
                        return;
                    }
                    this._documentWindowEvents.OnWindowActivated(this, doc);
                    doc.FiredToolWindowActivated();
                    ToolWindowManagerEventArgs args2 = new ToolWindowManagerEventArgs(doc);
                    this._toolWindowEvents.OnToolWindowActivated(this, args2);
                    if (doc != this._activeToolWindow)
                    {
                        this._activeToolWindow = doc;
                        this._toolWindowEvents.OnActiveToolWindowChanged(this, new ToolWindowManagerEventArgs(doc));
                    }
                }
            }
            else if ((id == this.TOOLWINDOWSHOW_MSG) || (id == this.TOOLWINDOWACTIVATE_MSG))
            {
                Control control2 = Control.FromHandle(args);
                if (control2 == null)
                {
                    return;
                }
                DesktopObjects.Windows.Window window2 = this._windowCreatorManager.GetWindow(control2);
                ENGToolWindow window3 = window2 as ENGToolWindow;
                if (window3 != null)
                {
                    ENGToolWindowCreator toolWindowCreator = this._windowCreatorManager.GetToolWindowCreator(window3);
                    if (toolWindowCreator != null)
                    {
                        // The same creator method serves both ids: it gets true for an activate
                        // request and false for a plain show.
                        toolWindowCreator.Show(id == this.TOOLWINDOWACTIVATE_MSG);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same guard and the same active-MDI-child filter as the got-focus handler, so
        /// lost-focus notices reach only the documents whose got-focus notices would also have
        /// counted.
        /// </summary>
        private void windowCollection_DocumentWindowLostFocus(object sender, DocumentWindowLostFocusEventArgs args)
        {
            if ((!this._frame.IsInStartUpSequence && !this._frame.IsInShutDownSequence) && !ENGWindowPlacementHelper.IgnoreWindowStateChanges)
            {
                ENGDocumentWindowCreator documentWindowCreator = this._windowCreatorManager.GetDocumentWindowCreator(args.DocumentWindow as DocumentWindow);
                if (((this._frame.ActiveMdiChild == null) || (documentWindowCreator == null)) || (this._frame.ActiveMdiChild == documentWindowCreator.DocumentWindow))
                {
                    ENGDocumentWindow window = args.DocumentWindow as ENGDocumentWindow;
                    if (window != null)
                    {
                        window.FiredOnLostFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the document case, there is no MDI child filter: any ENGToolWindow passing the
        /// startup, shutdown and placement guard is told it lost focus.
        /// </summary>
        private void windowCollection_ToolWindowLostFocus(object sender, ToolWindowLostFocusEventArgs args)
        {
            if ((!this._frame.IsInStartUpSequence && !this._frame.IsInShutDownSequence) && !ENGWindowPlacementHelper.IgnoreWindowStateChanges)
            {
                ENGToolWindow window = args.ToolWindow as ENGToolWindow;
                if (window != null)
                {
                    window.FiredOnLostFocus();
                }
            }
        }

        /// <summary>
        /// Chooses a control to focus in priority order: the active document's hosted control, then
        /// the last focused tool window's, then the first tool window in creator collection order
        /// that is both Active and Visible. If none of these yields a Control, the frame itself is
        /// focused. A hosted control that is not a Control counts as none.
        /// </summary>
        void IWindowManager.SetFocus()
        {
            IDocumentWindowManager manager = this;
            Control hostedControl = null;
            DesktopObjects.Windows.Window activeDocument = manager.ActiveDocument;
            if (activeDocument != null)
            {
                hostedControl = activeDocument.GetHostedControl() as Control;
            }
            else
            {
                ENGToolWindow lastFocusedToolWindow = this._windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetLastFocusedToolWindow();
                if (lastFocusedToolWindow != null)
                {
                    hostedControl = lastFocusedToolWindow.GetHostedControl() as Control;
                }
                else
                {
                    // Only creators whose exact type is ENGToolWindowCreator are checked, and the
                    // loop stops at the first match, so collection order decides the winner.
                    for (int i = 0; i < this._windowCreatorManager.WindowCreatorsCollection.Count; i++)
                    {
                        if (this._windowCreatorManager.WindowCreatorsCollection[i].GetType() == typeof(ENGToolWindowCreator))
                        {
                            ENGToolWindow window = this._windowCreatorManager.WindowCreatorsCollection[i].Window as ENGToolWindow;
                            if ((window != null) && (window.Active && window.Visible))
                            {
                                hostedControl = window.GetHostedControl() as Control;
                                break;
                            }
                        }
                    }
                }
            }
            if (hostedControl != null)
            {
                hostedControl.Focus();
            }
            else if (this._frame != null)
            {
                this._frame.Focus();
            }
        }

        /// <summary>
        /// Brings back the window that last had focus. A tool window is activated only if it is not
        /// already the active tool window, and a document is made active only if it is not already
        /// the active document, so no redundant activation events are raised. Focus then goes to
        /// the hosted control; without one, the native handle recorded with the window is focused
        /// instead. If there is no last focused window, nothing happens.
        /// </summary>
        void IWindowManager.ReactivateLastFocusedWindow()
        {
            IntPtr wnd;
            DesktopObjects.Windows.Window lastFocusedWindow = this._windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetLastFocusedWindow(out wnd);
            if (lastFocusedWindow != null)
            {
                ENGToolWindow toolWindow = lastFocusedWindow as ENGToolWindow;
                if (toolWindow != null)
                {
                    if (((IToolWindowManager)this).ActiveToolWindow != toolWindow)
                    {
                        toolWindow.Activate();
                    }
                }
                else
                {
                    ENGDocumentWindow document = lastFocusedWindow as ENGDocumentWindow;
                    if (((IDocumentWindowManager)this).ActiveDocument != document)
                    {
                        ((IDocumentWindowManager)this).ActiveDocument = document;
                    }
                }
                Control hostedControl = lastFocusedWindow.GetHostedControl() as Control;
                if (hostedControl != null)
                {
                    hostedControl.Focus();
                }
                else if (wnd != IntPtr.Zero)
                {
                    NativeAPI.SetFocus(wnd);
                }
            }
        }

        /// <summary>
        /// The customise manager service is queried on every read, and the result is false when the
        /// service is not registered or is not an ICustomiseManager.
        /// </summary>
        bool IWindowManager.IsCustomizeDialogActive
        {
            get
            {
                ICustomiseManager manager = ServiceManager.GetInstance().QueryService(CustomiseManagerService.GUID) as ICustomiseManager;
                return ((manager != null) && manager.IsInCustomiseMode);
            }
        }

        /// <summary>
        /// Prefers the last focused document window, which is also made the active document. If
        /// none is recorded and no documents are open, it tries the last focused tool window, then
        /// the first Active and Visible tool window. If documents are open but none is recorded, or
        /// nothing yields a Control, it ends in SetFocus, which starts from the active document.
        /// </summary>
        internal void ReactivateLastFocusedDocumentWindow()
        {
            ENGDocumentWindow lastFocusedDocumentWindow = this._windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetLastFocusedDocumentWindow();
            IDocumentWindowManager manager = this;
            Control hostedControl = null;
            if (lastFocusedDocumentWindow != null)
            {
                manager.ActiveDocument = lastFocusedDocumentWindow;
                hostedControl = lastFocusedDocumentWindow.GetHostedControl() as Control;
            }
            else if (manager.Documents.Count == 0)
            {
                ENGToolWindow lastFocusedToolWindow = this._windowCreatorManager.WindowCreatorsCollection.FocusedWindowsList.GetLastFocusedToolWindow();
                if (lastFocusedToolWindow != null)
                {
                    hostedControl = lastFocusedToolWindow.GetHostedControl() as Control;
                }
                else
                {
                    for (int i = 0; i < this._windowCreatorManager.WindowCreatorsCollection.Count; i++)
                    {
                        if (this._windowCreatorManager.WindowCreatorsCollection[i].GetType() == typeof(ENGToolWindowCreator))
                        {
                            ENGToolWindow window = this._windowCreatorManager.WindowCreatorsCollection[i].Window as ENGToolWindow;
                            if ((window != null) && (window.Active && window.Visible))
                            {
                                hostedControl = window.GetHostedControl() as Control;
                                break;
                            }
                        }
                    }
                }
            }
            if (hostedControl != null)
            {
                hostedControl.Focus();
            }
            else
            {
                ((IWindowManager)this).SetFocus();
            }
        }
    }
}
