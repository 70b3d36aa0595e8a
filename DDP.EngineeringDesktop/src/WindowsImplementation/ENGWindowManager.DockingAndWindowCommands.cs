/*
 * Handles docking manager events for tool windows and builds a few window-management commands.
 * Each docking handler maps the docking control back to its ENGToolWindow and creator through
 * _windowCreatorManager. It then updates MDI placement, the ToolWindowCreatorsAsDocuments list,
 * visibility and the active tool window, and raises tool window manager events. Most handlers do
 * nothing while _restoringLayout is set, and several also skip work during the frame's startup
 * sequence. The private Add methods create actions, a hidden full screen toolbar and the MDI
 * tabbed toggle, and register them in the desktop object pool. UpdateFrameTitle copies the active
 * document's title into the frame window's sub title.
 */
using System;
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopServices.WindowManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Syncfusion.Windows.Forms.Tools;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    public partial class ENGWindowManager : 
        DFLWindowManager,
        IToolWindowManager,
        IDocumentWindowManager,
        IDisposable,
        IWindowManager
    {
        #region internal methods


        /// <summary>
        /// Updates the sub title of the frame window with the title of the active document.
        /// </summary>
        internal void UpdateFrameTitle()
        {
            // Nothing is updated until a frame manager exists and the frame has left its startup
            // sequence, so the sub title keeps its previous value until then.
            if (_desktopFrameManager != null
                && !_frame.IsInStartUpSequence)
            {
                IDocumentWindowManager documentWindowManager = this;
                Window activeDocument = documentWindowManager.ActiveDocument;
                // The document title is shown only when MDIStyle is anything other than the enum's
                // default value.
                bool showDocumentTitle =
                    documentWindowManager.MDIStyle != default(DocumentWindowMDIStyle);

                // The empty default clears the sub title when the style is the default or no
                // document is active, so a title from a closed document does not linger.
                string subTitle = string.Empty;
                if (showDocumentTitle
                    && activeDocument != null)
                {
                    subTitle = activeDocument.Title.Text;
                }

                ((DFLDesktopFrameManager)_desktopFrameManager).SetFrameWindowSubTitle(subTitle);
            }
        }

        #endregion



        #region Eventhandler


        private void DockingManager_DockControlActivated(object sender,
            DockActivationChangedEventArgs arg)
        {
            // While a layout is being restored or the frame is starting up, activations produce no
            // events and leave _activeToolWindow unchanged.
            if (_frame.IsInStartUpSequence
                || _restoringLayout)
            {
                return;
            }

            ENGToolWindow toolWindow = null;
            // toolWindow stays null when the activated control is not a tool window host, or when
            // its host has no creator.
            if (arg.Control is ENGToolWindowControlHost
                && ((ENGToolWindowControlHost)arg.Control).ToolWindowCreator
                     != null)
            {
                toolWindow = ((ENGToolWindowControlHost)arg.Control).ToolWindowCreator.Window as ENGToolWindow;
            }


            // When ENGIsSyncfusionRunning reports true, activation is deferred by posting
            // TOOLWINDOWACTIVATED_MSG with the host's handle, and none of the direct events below
            // are raised here.
            if (DockingManager.ENGIsSyncfusionRunning())
            {
                _eventManager.PostWindowsMessage(TOOLWINDOWACTIVATED_MSG, ((ENGToolWindowControlHost)arg.Control).Handle);
            }
            else if (toolWindow != null)
            {
                _documentWindowEvents.OnWindowActivated(this, toolWindow);

                // need to set here window visibility, because datamap window 
                // doesn't notice window activated event when showing normal window the first time
                toolWindow.FiredToolWindowActivated();

                ToolWindowManagerEventArgs e = new ToolWindowManagerEventArgs(toolWindow);
                _toolWindowEvents.OnToolWindowActivated(this, e);
                // ActiveToolWindowChanged fires only when a different window is activated, so
                // activating the current window again raises ToolWindowActivated alone.
                if ((toolWindow != _activeToolWindow))
                {
                    this._activeToolWindow = toolWindow;
                    _toolWindowEvents.OnActiveToolWindowChanged(this,
                        new ToolWindowManagerEventArgs(toolWindow));
                }
            }
        }

        /// <summary>
        /// Runs before a dock state change and sets MDI placement for each affected control that
        /// resolves to a tool window with a creator; other controls in the batch are skipped.
        /// </summary>
        private void DockingManager_DockStateChanging(object sender,
            DockStateChangeEventArgs arg)
        {
            // all tool windows are now mdi children or are as document like shown
            // set here mdi placement (non relative to managed container)
            for (int i = 0; i < arg.Controls.Length; i++)
            {
                ENGToolWindowControlHost toolWindowHost = arg.Controls[i] as ENGToolWindowControlHost;
                if (toolWindowHost != null)
                {
                    ENGToolWindow window =
                        _windowCreatorManager.GetWindow(toolWindowHost) as ENGToolWindow;

                    if (window != null)
                    {

                        ENGToolWindowCreator toolWindowCreator =
                            _windowCreatorManager.GetToolWindowCreator(window);
                        if (toolWindowCreator != null)
                        {
                            toolWindowCreator.ToolWindowPlacementHelper.SetWindowMDIPlacement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// we need to check the visibilities of the tool windows and set his content
        /// to the specific visibility
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="arg">The <see cref="Syncfusion.Windows.Forms.Tools.DockStateChangeEventArgs"/> instance containing the event data.</param>
        private void DockingManager_DockStateChanged(object sender,
            DockStateChangeEventArgs arg)
        {
            // Each changed control is handled on its own, so one event can carry several tool
            // windows with different transitions.
            for (int i = 0; i < arg.Controls.Length; i++)
            {
                ENGToolWindowControlHost toolWindowHost = arg.Controls[i] as ENGToolWindowControlHost;
                if (toolWindowHost != null)
                {
                    // The previous document state is read before IsAsDocumentWindow is overwritten
                    // with the docking manager's current MDI mode, so both states are available to
                    // pick the transition below.
                    bool lastIsDocumentWindow = toolWindowHost.HasSwitchedToDocumentWindow;
                    bool isDocumentWindow = _dockingManager.ENGIsMDIMode(toolWindowHost);
                    toolWindowHost.IsAsDocumentWindow = isDocumentWindow;
                    ENGToolWindow window =
                        _windowCreatorManager.GetWindow(toolWindowHost) as ENGToolWindow;
                    if (window != null)
                    {
                        ENGToolWindowCreator toolWindowCreator =
                            _windowCreatorManager.GetToolWindowCreator(window);

                        if (toolWindowCreator != null)
                        {
                            // switched from normal to mdi 
                            // or switched from mdi to normal 

                            // else normal to any normal state

                            if (isDocumentWindow)
                            {
                                // The Contains check keeps the list free of duplicates when a
                                // window changes state again while already shown as a document.
                                // The add happens even when the window is hidden or a layout is
                                // being restored.
                                if (!WindowCreatorManager.ToolWindowCreatorsAsDocuments
                                    .Contains(toolWindowCreator))
                                {
                                    WindowCreatorManager.ToolWindowCreatorsAsDocuments
                                        .Add(toolWindowCreator);
                                }
                            }

                            // Everything below runs only for windows the docking manager reports
                            // as visible; hidden windows only get the list update above.
                            if (_dockingManager.ENGGetDockVisibility(toolWindowHost) == true)
                            {
                                // do not run when in startup sequence
                                // this event is also invoked in DockingHost.AddControlsToHost()
                                if (!_frame.IsInStartUpSequence)
                                {
                                    // Tooltips are refreshed outside startup even during a layout
                                    // restore, because this check comes before the
                                    // _restoringLayout check.
                                    UpdateToolWindowTooltips();
                                }

                                if (!_restoringLayout)
                                {
                                    // must be identical with DockingManager_DockControlActivated
                                    // to get or set the datamap window selected and so on
                                    ToolWindowManagerEventArgs toolWindowEventArgs =
                                        new ToolWindowManagerEventArgs(window);
                                    // The transitions follow from the two flags. Document to
                                    // docked (true, false) raises ToolWindowClosedFromMDITabstrip
                                    // and removes the creator from the list. Docked to document
                                    // (false, true) sets MDI placement and raises activation.
                                    // Docked to docked only moves to visibility and raises the
                                    // state change.
                                    if (lastIsDocumentWindow
                                        && !isDocumentWindow)
                                    {
                                        this._toolWindowEvents.OnToolWindowClosedFromMDITabstrip(this, toolWindowEventArgs);
                                    }

                                    if (!lastIsDocumentWindow)
                                    {
                                        if (isDocumentWindow)
                                        {
                                            toolWindowCreator.ToolWindowPlacementHelper.SetWindowMDIPlacement();
                                            window.FiredToolWindowActivated();
                                            this._toolWindowEvents.OnToolWindowActivated(this, toolWindowEventArgs);
                                        }
                                    }

                                    // The creator is removed only on this visible, non-restoring
                                    // path, so a window that becomes docked while hidden stays in
                                    // ToolWindowCreatorsAsDocuments.
                                    if (!isDocumentWindow)
                                    {
                                        WindowCreatorManager.ToolWindowCreatorsAsDocuments
                                            .Remove(toolWindowCreator);
                                    }

                                    // Every visible transition outside a layout restore ends with
                                    // MoveToVisibility and a ToolWindowStateChanged event,
                                    // whichever branch ran above.
                                    toolWindowCreator.MoveToVisibility();
                                    window.FiredToolWindowWindowStateChanged();
                                    this._toolWindowEvents.OnToolWindowStateChanged(this, toolWindowEventArgs);
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls that do not resolve to a tool window, or whose window has no control host, are
        /// ignored, as are all changes during a layout restore.
        /// </summary>
        private void DockingManager_DockVisibilityChanging(object sender,
            DockVisibilityChangingEventArgs arg)
        {
            if (_restoringLayout)
            {
                return;
            }

            ENGToolWindow window =
                _windowCreatorManager.GetWindow(arg.Control) as ENGToolWindow;
            if (window == null)
            {
                return;
            }

            ENGToolWindowControlHost toolWindowHost = window.ControlHost;
            if (toolWindowHost == null)
            {
                return;
            }

            // The host data is refreshed only when the docking manager reports the control as
            // visible at the time of this event.
            if (_dockingManager.ENGGetDockVisibility(arg.Control) == true)
            {
                // Update sizes if the toolwindow gets visible
                ENGToolWindowCreator toolWindowCreator =
                    _windowCreatorManager.GetWindowCreator(window) as ENGToolWindowCreator;
                // Skipped while a tool window is being created, so placement data set during
                // creation is not overwritten.
                if (toolWindowCreator != null
                    && _creatingToolWindow == false)
                {
                    toolWindowCreator.ToolWindowPlacementHelper.UpdateControlHostData();
                }
            }
        }

        private void DockingManager_DockVisibilityChanged(object sender,
            DockVisibilityChangedEventArgs arg)
        {
            if (_restoringLayout)
            {
                return;
            }

            ENGToolWindow window =
                _windowCreatorManager.GetWindow(arg.Control) as ENGToolWindow;
            if (window == null)
            {
                return;
            }

            ENGToolWindowControlHost toolWindowHost = window.ControlHost;
            if (toolWindowHost == null)
            {
                return;
            }

            // see if changed to not visible
            // fire event tool window hidden
            if ((_dockingManager.ENGGetDockVisibility(arg.Control) == false)
                || (_dockingManager.ENGIsMDIMode(arg.Control) == true && toolWindowHost.Visible == false)
            )
            {
                // The hidden window's creator leaves the focused window list, so it is no longer
                // tracked there as a focused window.
                WindowCollection.RemoveWindowFromFocusedWindowList(_windowCreatorManager.GetWindowCreator(window));

                // Checking LastFiredActiveEventType stops the Hidden event from firing twice in a
                // row for the same window.
                if (window.LastFiredActiveEventType
                        != ENGToolWindow.FiredActiveEventType.Hidden)
                {
                    window.FiredToolWindowHidden();
                    ToolWindowManagerEventArgs e =
                        new ToolWindowManagerEventArgs(window);
                    _toolWindowEvents.OnToolWindowHidden(this, e);
                }

                // Clearing the reference means a later activation of this same window counts as a
                // change and raises ActiveToolWindowChanged again.
                if (_activeToolWindow == window)
                {
                    _activeToolWindow = null;
                }
            }
        }

        #endregion



        #region private methods


        /// <summary>
        /// Builds the next-document command, bound to Ctrl+F6 and handled by
        /// NextDocumentClickHandler. Its text, tooltip and description are looked up by token
        /// against _resourceDescription. It is registered in the pool's Actions only after it is
        /// fully configured.
        /// </summary>
        private void AddNextDocumentCommand()
        {
            _nextDocCommand = _desktopObjectPool.NewCommandAction();

            _nextDocCommand.Name = "NextDocumentCommand";
            _nextDocCommand.GUID = "{A74C9861-AA86-4476-9C7D-EA9E782C1E93}";
            _nextDocCommand.Click += NextDocumentClickHandler;
            _nextDocCommand.Key.Key = (Keys.F6 | Keys.Control);

            _nextDocCommand.Text.ResourceDescription.SetByObject(_resourceDescription);
            _nextDocCommand.Text.Token = "NextDocCommand";

            _nextDocCommand.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);
            _nextDocCommand.ToolTipText.Token = "NextDocCommandToolTip";

            _nextDocCommand.Description.ResourceDescription.SetByObject(_resourceDescription);
            _nextDocCommand.Description.Token = "NextDocCommandDescription";

            _nextDocCommand.Key.FilterKeyStroke = true;
            this._desktopObjectPool.Actions.Add(_nextDocCommand);
        }


        /// <summary>
        /// Creates the full screen toolbar hidden, holding one button that points to the full
        /// screen action by GUID rather than by object.
        /// </summary>
        internal void AddFullScreenToolbar()
        {
            Toolbar toolbar = _desktopObjectPool.NewToolbar();
            toolbar.Visible = false;
            toolbar.Name = DesktopFrameManagerService.FullScreenToolbarGUID;
            toolbar.Title.Token = "FullScreenToolbarTitle";
            this._desktopObjectPool.Toolbars.Add(toolbar);
            toolbar.Title.ResourceDescription.SetByObject(_resourceDescription);

            ActionViewItem actionViewItem = _desktopObjectPool.NewActionViewItem();
            actionViewItem.ActionReference.SetByGUID(DesktopFrameManagerService.FullScreenActionGUID);
            actionViewItem.ActionViewStyle = ActionViewStyle.Button;

            // The view item's name is the toolbar name with a fixed suffix, so it is unique per
            // toolbar name.
            actionViewItem.Name = toolbar.Name + "FrameManagerFullScreenCommand";
            toolbar.SubItems.Add(actionViewItem);
        }

        /// <summary>
        /// Adds the close window command.
        /// </summary>
        private void AddCloseWindowCommand()
        {
            // The close-window command is bound to Ctrl+F4 and cannot be customized; unlike the
            // next-document command, it gets no text, tooltip or description tokens.
            _closeWindow = _desktopObjectPool.NewCommandAction();

            _closeWindow.Name = "CloseWindowCommand";
            _closeWindow.Click += CloseWindowClickHandler;
            _closeWindow.Key.FilterKeyStroke = true;
            _closeWindow.Key.Key = (Keys.F4 | Keys.Control);
            _closeWindow.IsCustomizable = false;
            this._desktopObjectPool.Actions.Add(_closeWindow);
        }

        /// <summary>
        /// Shows the tool window context menu.
        /// </summary>
        private void ShowToolWindowContextMenu()
        {
            // Does nothing when no context menu has been assigned.
            if (_toolWindowContextMenu != null)
            {
                _toolWindowContextMenu.ShowAtCurrentPos();
            }
        }

        /// <summary>
        /// Adds the MDI menu item.
        /// </summary>
        private void AddMDIMenuItem()
        {
            // The action group is placed in its slot by the MDI switch GUID. ReferenceValid is
            // handled once that reference resolves.
            _actionGroupWinMgt = this._desktopObjectPool.NewActionGroup();
            _actionGroupWinMgt.Name = "MDI Switch";
            _actionGroupWinMgt.Priority = 1000;    // at tail
            this._desktopObjectPool.ActionGroups.Add(_actionGroupWinMgt);
            _actionGroupWinMgt.ActionGroupSlotItemReference.SetByGUID(DocumentWindowManagerGUIDs.MDISwitchGUID);
            _actionGroupWinMgt.ActionGroupSlotItemReference.ReferenceValid += ActionGroupSlotItemReference_ReferenceValid;

            _mdiIsTabbedToggleAction = this._desktopObjectPool.NewToggleStateAction();
            _mdiIsTabbedToggleAction.Name = "DocumentWindowManagerMDICommand";
            _mdiIsTabbedToggleAction.GUID = "{93148F23-A830-4bdf-963A-9A5182AD6A2E}";
            // The toggle starts in the current IsTabbedMDI state, and each state change runs
            // MDISwitchClickEventHandler.
            _mdiIsTabbedToggleAction.CurrentState = IsTabbedMDI;
            _mdiIsTabbedToggleAction.StateChanged += MDISwitchClickEventHandler;

            _mdiIsTabbedToggleAction.Text.Token = "MDISwitch";
            _mdiIsTabbedToggleAction.ToolTipText.Token = "MDISwitchToolTip";
            _mdiIsTabbedToggleAction.Description.Token = "MDISwitchDescription";

            _mdiIsTabbedToggleAction.Text.ResourceDescription.SetByObject(_resourceDescription);
            _mdiIsTabbedToggleAction.Description.ResourceDescription.SetByObject(_resourceDescription);
            _mdiIsTabbedToggleAction.ToolTipText.ResourceDescription.SetByObject(_resourceDescription);

            // The view item points to the toggle by object reference and sits inside the MDI
            // action group. The toggle itself is added to the pool's Actions last.
            ActionViewItem mdiViewItem = this._desktopObjectPool.NewActionViewItem();
            mdiViewItem.Name = "{3FA3CFF3-46CE-4f89-8011-6C4C8FAED18B}";
            mdiViewItem.ActionReference.SetByObject(_mdiIsTabbedToggleAction);
            mdiViewItem.BeginGroup = false;
            this._actionGroupWinMgt.SubItems.Add(mdiViewItem);

            _desktopObjectPool.Actions.Add(_mdiIsTabbedToggleAction);
        }

        #endregion
    }
}
