using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;

using Callalor.DDP.BarInterface;
using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.DesktopServices.CustomiseManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopServices.WindowManager;

using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;

using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;


namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
  public partial class ENGWindowManager : DFLWindowManager, IToolWindowManager, IDocumentWindowManager, IDisposable, IWindowManager
  {
    #region Event handling

    /// <summary>Translate the DDPDockingManager's DockContextMenu event to an ENGDocKingManager DockContextMenu event</summary>
    private void AttachToDockingManagerEvents()
    {
      if (_dockingManager != null)
      {
        _dockingManager.DockContextMenu += new DockContextMenuEventHandler(DockingManager_DockContextMenu);
        _dockingManager.DockVisibilityChanging += new DockVisibilityChangingEventHandler(DockingManager_DockVisibilityChanging);
        _dockingManager.DockVisibilityChanged += new DockVisibilityChangedEventHandler(DockingManager_DockVisibilityChanged);
        _dockingManager.DockControlActivated += new DockActivationChangedEventHandler(DockingManager_DockControlActivated);
        _dockingManager.DockStateChanging += new DockStateChangeEventHandler(DockingManager_DockStateChanging);
        _dockingManager.DockStateChanged += new DockStateChangeEventHandler(DockingManager_DockStateChanged);
      }
    }



    /// <summary>Detach from the docking manager's events</summary>
    private void DetachFromDockingManagerEvents()
    {
      if (_dockingManager != null)
      {
        _dockingManager.DockContextMenu -= new DockContextMenuEventHandler(DockingManager_DockContextMenu);
        _dockingManager.DockVisibilityChanging -= new DockVisibilityChangingEventHandler(DockingManager_DockVisibilityChanging);
        _dockingManager.DockVisibilityChanged -= new DockVisibilityChangedEventHandler(DockingManager_DockVisibilityChanged);
        _dockingManager.DockControlActivated -= new DockActivationChangedEventHandler(DockingManager_DockControlActivated);
        _dockingManager.DockStateChanging -= new DockStateChangeEventHandler(DockingManager_DockStateChanging);
        _dockingManager.DockStateChanged -= new DockStateChangeEventHandler(DockingManager_DockStateChanged);
      }
    }

    //
    // Event handlers
    //
    private void DesktopFrameStyleChangedEventHandler(Object sender, DesktopFrameStyleChangedEventArgs args)
    {
      ApplyFrameStyle(args.FrameStyle);
    }

    private void DesktopFrameManagerStartedEventHandler(Object sender, EventArgs args)
    {
      // Index 0 is taken as the main toolbar; one left in the storage area is moved to a fixed
      // visible position at start-up.
      Toolbar toolbar = _desktopObjectPool.Toolbars[0];
      if (toolbar != null && toolbar.ToolBarPosition == ToolbarPosition.StorageArea)
      {
        toolbar.Location = new Point(100, 100);
      }
    }

    /// <summary>
    /// Event handler for when a modal form is created in the FL.
    /// </summary>
    private void ModalFormCreated(object sender, ModalFormCreatedEventArgs args)
    {
      // Listens for layout loads only while a modal form is open, so the form can be brought
      // forward once the layout is in place; ModalFormClosed removes the handler again.
      IDesktopLayoutManager manager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
      if (manager != null)
        manager.LayoutLoaded2 += new LayoutLoaded2EventHandler(LayoutManagerLayoutLoaded);

      // Cleared first so the early return below leaves no form to reactivate when no tool window
      // is active.
      _displayedModalForm = null;

      // Activate the modal form only if a floating extended control (non-maximized) is not active.
      if (_activeToolWindow == null)
        return;

      ENGToolWindow toolWindow = _activeToolWindow as ENGToolWindow;
      // Focus is moved to the frame only when a floating, dockable tool window holds the focus, so
      // the modal form is not left behind that floating window.
      if ((toolWindow != null) && (toolWindow.ControlHost != null) && (_dockingManager.ENGGetEnableDocking(toolWindow.ControlHost)) &&
                  (_dockingManager.ENGIsFloating(toolWindow.ControlHost)) && (toolWindow.ContainsFocus))
      {
        _frame.Focus();
      }

      _displayedModalForm = args.CreatedForm;
    }

    /// <summary>
    /// Event handler for when a modal form is destroyed in the FL.
    /// </summary>
    private void ModalFormClosed(object sender, ModalFormClosedEventArgs args)
    {
      IDesktopLayoutManager manager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
      if (manager != null)
        manager.LayoutLoaded2 -= new LayoutLoaded2EventHandler(LayoutManagerLayoutLoaded);

      _displayedModalForm = null;
    }

    /// <summary>
    /// Event handler for when a layout has been loaded into the EDT
    /// </summary>
    private void LayoutManagerLayoutLoaded(Object sender, LayoutLoadedEventArgs args)
    {
      // Layout has been loaded meaning it is safe to disable modal form lock
      // and activate the modal form
      if (_displayedModalForm != null && args.Windows)
      {
        _displayedModalForm.Activate();
      }
    }

    internal void CreateDocumentWindowFromDesktopObject(DocumentWindow documentWindow)
    {
      long perfId = 0;

      if (PerformanceManager.IsInitialized)
        perfId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "WindowManager", "CreateDocumentWindowFromDesktopObject", string.Empty);

      try
      {
        // True means a control host already existed for this window, which suppresses the opened
        // event and activation message below.
        bool alreadyExists = _windowCreatorManager.CreateDocumentWindowFromDesktopObject(documentWindow);

        // Make sure we have some focus in our windows manager, otherwise operations which 
        // are dependent on knowing the active window won't work.
        //
        // The if check will fail if we are loading the layout at start up using the FL. 
        // We want to handle this scenario ourselves. If we don't do this the technology
        // panel is blank and the quick control or dialog editor is active
        if (!_frame.IsInStartUpSequence)
        {
          ENGDocumentWindowControlHost windowControlHost = ((ENGDocumentWindow)documentWindow).ControlHost;
          if (windowControlHost != null)
          {
            windowControlHost.Activate();
          }
        }

        // only send an opened event if we've created a new control host.
        if (alreadyExists == false)
        {
          _documentWindowEvents.OnDocumentWindowOpened(this, new DocumentWindowManagerEventArgs(documentWindow));
          _eventManager.PostWindowsMessage(WINDOWACTIVATED_MSG, IntPtr.Zero);
        }

        ENGDocumentWindowCreator windowCreator = _windowCreatorManager.GetDocumentWindowCreator(documentWindow);

        // When the layout for this key was finalised before the window was created, the creator
        // could not apply it, so the stored layout is applied here.
        if ((windowCreator != null) &&
            (_frame.DesktopLayoutManager.IsDocumentWindowFinalized(windowCreator.Key, true)))
        {
          // Layout has already been loaded for this window, so the doc window creator won't have plumbed
          // the layout itself. We have to do it here
          ENGDocumentWindowLayoutInfo layoutInfo = _frame.DesktopLayoutManager.GetLayoutInfo(windowCreator.Key) as ENGDocumentWindowLayoutInfo;
          if (layoutInfo != null)
          {
            windowCreator.RealizeLayoutInfo(layoutInfo, true);
          }
        }

        // The timer is stopped on both paths so a failed create does not leave a measurement open.
        if (PerformanceManager.IsInitialized)
          PerformanceManager.GetInstance().Stop(perfId);

      }
      catch (System.Exception ex)
      {
        if (PerformanceManager.IsInitialized)
          PerformanceManager.GetInstance().Stop(perfId);

        // Any failure is wrapped with the window so callers get one exception type for document
        // window errors.
        throw new DocumentToolWindowException(ex, "An error occured while creating a Document Window.", documentWindow);
      }
    }

    internal bool CanCloseDocuments()
    {
      bool myClosingFlagSet = true;

      if (_desktopFrameManager != null)
      {
        DesktopState desktopState = _desktopFrameManager.DesktopState;
        if ((desktopState & DesktopState.ExitingApplication) == 0 &&
            (desktopState & DesktopState.ClosingLayout) == 0)
        {
          myClosingFlagSet = false;
        }
      }

      uint windowsIndex;
      // Only creators whose exact type is ENGDocumentWindowCreator are asked; subclasses and tool
      // window creators are skipped. The first document that refuses stops the loop and the whole
      // close is refused.
      for (windowsIndex = 0; windowsIndex < _windowCreatorManager.WindowCreatorsCollection.Count; windowsIndex += 1)
      {
        if (_windowCreatorManager.WindowCreatorsCollection[(int)windowsIndex].GetType() == typeof(ENGDocumentWindowCreator))
        {
          ENGDocumentWindow window = _windowCreatorManager.WindowCreatorsCollection[(int)windowsIndex].Window as ENGDocumentWindow;
          if (CanCloseDocument(window, myClosingFlagSet) == false)
          {
            return false;
          }
        }
      }
      return true;
    }

    internal void DestroyDocumentWindow(DocumentWindow documentWindow)
    {
      // The step number is carried into the wrapped exception to show how far the teardown got.
      int methodStep = 0;

      try
      {
        //  Destroy our ENGDocumentWindow object
        methodStep = 1;
        if (_windowCreatorManager.DestroyDocumentWindow(documentWindow))
        {
          //  Perform special handling for ENGDocumentWindow objects
          ENGDocumentWindow engDocumentWindow = documentWindow as ENGDocumentWindow;
          if (engDocumentWindow != null)
          {
            methodStep = 2;
            // Drops the active host reference before the close notification so listeners never see
            // a destroyed window as active.
            if (engDocumentWindow.ControlHost == _activeDocumentWindow)
            {
              _activeDocumentWindow = null;
            }

            // the document window is not destroyed at this point, therefore
            // we must notify the control host that it has been destroyed.
            // This will also close the technology panel within the window
            // and destroy its control host
            methodStep = 3;
            engDocumentWindow.FiredDocumentWindowClosed();
          }

          //  Notify the world we are closing a Document Window
          methodStep = 4;
          DocumentWindowManagerEventArgs e = new DocumentWindowManagerEventArgs(documentWindow);

          methodStep = 5;
          _documentWindowEvents.OnDocumentWindowClosed(this, e);
          methodStep = 6;
          // Clears the remembered previous window so a later activation never returns to a closed
          // document.
          if (_previouslyActive == documentWindow)
          {
            methodStep = 7;
            _previouslyActive = null;
          }
        }
        methodStep = 8;
        // With no documents left nothing else will activate a window, so an activation message is
        // posted to refresh state.
        if (((IDocumentWindowManager)this).Documents.Count == 0)
        {
          methodStep = 9;
          _eventManager.PostWindowsMessage(WINDOWACTIVATED_MSG, IntPtr.Zero);
        }
        methodStep = 10;
      }
      catch (System.Exception ex)
      {
        throw new DocumentToolWindowException(ex, "An error occured while destroying a Document Window (step: " + methodStep + ".", documentWindow);
      }
    }

    /// <summary>
    /// This method checks if the MDIContainerSize has changed. This is a "push" model event.
    /// This is the reason for how this works.
    /// The ContainerWindow's ContainerSizeChanged event is not enough. That event is also
    /// raised when tabs are dragged around and when docking hints/tip are displayed.
    /// 
    /// Since this method must be called from each place which can modify the MDIContainerSize,
    /// a DocumentManagerEventsImplementation cannot be used, as we would have to modify a 
    /// method in DFL.
    /// </summary>
    internal void OnMdiContainerSizeChanged()
    {
      // Listeners hear only real size changes; repeated calls with an unchanged size raise
      // nothing.
      if (_tabbedMDIManager.MDIContainerSize != _mdiContainerSize)
      {
        _mdiContainerSize = _tabbedMDIManager.MDIContainerSize;
        _documentWindowEvents.OnMDIContainerSizeChanged(this);
      }
    }

    #endregion

    // Release all resources (called by Dispose())
    private void Dispose(bool disposing)
    {
      // If already disposed, return
      if (_disposed)
      {
        return;
      }

      // If disposing equals true, dispose all managed resources
      if (disposing)
      {
        // Disconnect events
        if (_frame != null)
          _frame.MdiChildActivate -= new EventHandler(_frame_MdiChildActivate);

        if (_desktopFrameManager != null)
        {
          _desktopFrameManager.Events.DesktopStarted -= new EventHandler(DesktopFrameManagerStartedEventHandler);
          _desktopFrameManager.Events.DesktopFrameStyleChanged -= new DesktopFrameStyleChangedEventHandler(DesktopFrameStyleChangedEventHandler);
        }

        if (_mdiIsTabbedToggleAction != null)
          _mdiIsTabbedToggleAction.StateChanged -= new EventHandler(MDISwitchClickEventHandler);

        if (_windowCreatorManager != null)
        {
          _windowCreatorManager.WindowCreatorsCollection.DocumentWindowGotFocus -= new DocumentWindowGotFocusEventHandler(windowCollection_DocumentWindowGotFocus);
          _windowCreatorManager.WindowCreatorsCollection.ToolWindowGotFocus -= new ToolWindowGotFocusEventHandler(windowCollection_ToolWindowGotFocus);
          _windowCreatorManager.WindowCreatorsCollection.DocumentWindowLostFocus -= new DocumentWindowLostFocusEventHandler(windowCollection_DocumentWindowLostFocus);
          _windowCreatorManager.WindowCreatorsCollection.ToolWindowLostFocus -= new ToolWindowLostFocusEventHandler(windowCollection_ToolWindowLostFocus);
        }

        if (_dockingManager != null)
        {
          _dockingManager.DockContextMenu -= new DockContextMenuEventHandler(DockingManager_DockContextMenu);
          _dockingManager.DockVisibilityChanging -= new DockVisibilityChangingEventHandler(DockingManager_DockVisibilityChanging);
          _dockingManager.DockVisibilityChanged -= new DockVisibilityChangedEventHandler(DockingManager_DockVisibilityChanged);
          _dockingManager.DockControlActivated -= new DockActivationChangedEventHandler(DockingManager_DockControlActivated);
          _dockingManager.DockStateChanging -= new DockStateChangeEventHandler(DockingManager_DockStateChanging);
          _dockingManager.DockStateChanged -= new DockStateChangeEventHandler(DockingManager_DockStateChanged);

          if (_desktopFrameManager != null)
          {
            _desktopFrameManager.Events.DesktopStarted -= new EventHandler(DesktopFrameManagerStartedEventHandler);
            _desktopFrameManager.Events.DesktopFrameStyleChanged -= new DesktopFrameStyleChangedEventHandler(DesktopFrameStyleChangedEventHandler);
          }
        }

        if (_eventManager != null)
        {
          _eventManager.Events.MessageReceived -= new MessageRecievedHandler(Events_MessageReceived);
        }


        if (_desktopObjectPool != null && _desktopObjectPool.Actions.Count > 0)
        {
          if (_nextDocCommand != null)
            _nextDocCommand.Click -= new EventHandler(NextDocumentClickHandler);
          if (_closeWindow != null)
            _closeWindow.Click -= new EventHandler(CloseWindowClickHandler);
          if (_cascade != null)
            _cascade.Click -= new EventHandler(CascadeClickEventHandler);
          if (_tileHorizontally != null)
            _tileHorizontally.Click -= new EventHandler(TileHorizontallyClickEventHandler);
          if (_tileVertically != null)
            _tileVertically.Click -= new EventHandler(TileVerticallyClickEventHandler);
          if (_dockableToggleStateAction != null)
            _dockableToggleStateAction.Click -= new EventHandler(DockableClickEventHandler);
          if (_hideCommandAction != null)
            _hideCommandAction.Click -= new EventHandler(HideClickEventHandler);
          if (_floatingToggleStateAction != null)
            _floatingToggleStateAction.Click -= new EventHandler(FloatingClickEventHandler);
          if (_autohideToggleStateAction != null)
            _autohideToggleStateAction.Click -= new EventHandler(AutoHideClickEventHandler);
          if (_autoHideAllCommandAction != null)
            _autoHideAllCommandAction.Click -= new EventHandler(AutoHideAllClickEventHandler);
          if (_resetWindowLayoutCommandAction != null)
            _resetWindowLayoutCommandAction.Click -= new EventHandler(ResetWindowLayoutClickEventHandler);
          if (_newHorizontalTabGroup != null)
            _newHorizontalTabGroup.Click -= new EventHandler(NewHorizonalTabGroupClickEventHandler);
          if (_newVerticalTabGroup != null)
            _newVerticalTabGroup.Click -= new EventHandler(NewVerticalTabGroupClickEventHandler);
          if (_closeAllDocuments != null)
            _closeAllDocuments.Click -= new EventHandler(CloseAllDocumentsClickEventHandler);

          if (_desktopObjectPool.ActionGroups[DocumentWindowManagerGUIDs.MDISwitchGUID] != null)
            _desktopObjectPool.ActionGroups[DocumentWindowManagerGUIDs.MDISwitchGUID].ActionGroupSlotItemReference.ReferenceValid -= new ReferenceValidEventHandler(ActionGroupSlotItemReference_ReferenceValid);

        }
        // The title handler is removed from the document active at dispose time only, matching the
        // single subscription kept for the active document.
        Window activeDoc = ((IDocumentWindowManager)this).ActiveDocument;
        if (activeDoc != null)
        {
          activeDoc.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(ActiveDocumentTitleChangedEventHandler);
        }

        // Passing null releases any form left dockable before the creator manager is disposed.
        HandleMDIFormDockable(null);

        // Dispose() the  _windowCreatorManager object
        _windowCreatorManager.Dispose();
      }

      // Indicate the resources have been released
      _disposed = true;
    }

    internal void UpdateMDISettings()
    {
      Xml xmlDoc = new Xml();

      IPersistenceManager persistMgr = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;

      if (persistMgr == null)
      {
        return;
      }

      string xmlInfo = persistMgr.RestoreXMLInfo(_persistGUID);

      // Nothing persisted yet means there is no stored style to update, so no file is written.
      if (xmlInfo == string.Empty)
      {
        return;
      }

      xmlDoc.LoadXml(xmlInfo);

      Xml styleNode = xmlDoc.FindChild("MDIStyle");

      if (styleNode != null)
      {
        styleNode.UpdateAttribute("defaultMDIWindowState", _frame.ConfigurationFileLoader.DefaultMDIWindowState.ToString());
        // Stored content "1" stands for SDI and "0" for every other style.
        styleNode.Content = ((IDocumentWindowManager)this).MDIStyle == DocumentWindowMDIStyle.SDI ? "1" : "0";
      }

      // Marks this save as our own so SavedEventHandler skips it instead of reapplying the style
      // just written.
      _ignoreSave = true;
      persistMgr.SaveXMLInfo(_persistGUID, xmlDoc.GetXml());

      // We don't persist layout during start up, so always persist at shut down
      if (!_frame.IsInStartUpSequence)
      {
        persistMgr.Flush();
      }

    }

    /// <summary>
    /// This method is called when the need to save the MDI style has come about.
    /// 
    /// What we do is create an XML document containing the relevant information. 
    /// This is done from the persisted string rather than from thew in memory 
    /// data as we need to keep all other data untouched.
    /// </summary>
    private void SavedEventHandler(object sender, LayoutSavedEventArgs args)
    {
      // Saves for other GUIDs belong to other owners and are ignored.
      if (args.Guid != _persistGUID)
      {
        return;
      }

      if (_ignoreSave)
      {
        _ignoreSave = false;
        return;
      }

      Xml xmlDoc = new Xml();

      IPersistenceManager persistMgr = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;

      if (persistMgr == null)
      {
        return;
      }

      string xmlInfo = persistMgr.RestoreXMLInfo(_persistGUID);

      if (xmlInfo == string.Empty)
      {
        return;
      }

      xmlDoc.LoadXml(xmlInfo);

      string content = string.Empty;
      if (xmlDoc.FindChild("MDIStyle") != null)
      {
        content = xmlDoc.GetChildContent("MDIStyle");
      }

      if (content != string.Empty)
      {
        // The style is switched only between TDI and SDI; an empty or other stored value, or any
        // other current style, leaves it as it is.
        if (content == "1" && ((IDocumentWindowManager)this).MDIStyle == DocumentWindowMDIStyle.TDI)
        {
          ((IDocumentWindowManager)this).MDIStyle = DocumentWindowMDIStyle.SDI;
        }
        else if (content == "0" && ((IDocumentWindowManager)this).MDIStyle == DocumentWindowMDIStyle.SDI)
        {
          ((IDocumentWindowManager)this).MDIStyle = DocumentWindowMDIStyle.TDI;
        }
      }
    }


    private void EnterCustomiseMode(object sender, CustomiseManagerEventArgs args)
    {
      SetActionStates();
    }

    #region Internal Event Handlers
    private void ActiveDocumentTitleChangedEventHandler(ResourceItem sender, EventArgs args)
    {
      // update frame title
      UpdateFrameTitle();
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// This is a convinience method that replaces the old property IDocumentWindowManager.DocumentCount.
    /// This method is needed internally due to the use of an application implementation which
    /// presents the tools in MDI format, thus accounting for them in the documents MDI Window menu.
    /// PLEASE DO NOT use this in the generic EDT Domain implementation.
    /// </summary>
    /// <returns>Documents count</returns>
    private int GetDocumentWindowCount()
    {
      int documentCount = ((IDocumentWindowManager)this).Documents.Count;
      // Tool windows shown as documents count too, but only while visible, since they also appear
      // in the document Window menu.
      for (int i = 0; i < WindowCreatorManager.ToolWindowCreatorsAsDocuments.Count; ++i)
      {
        Control toolwindow = ((ENGToolWindowCreator)WindowCreatorManager.ToolWindowCreatorsAsDocuments[i]).ToolWindow;
        ENGToolWindow engToolWindow = _frame.WindowManager.WindowCollection.FindByHostWindow(toolwindow) as ENGToolWindow;
        if (engToolWindow != null)
        {
          if (engToolWindow.ControlHost.IsAsDocumentWindow && engToolWindow.Visible)
            documentCount++;
        }
      }
      return documentCount;
    }


    private void SetDocumentWindowActionStates()
    {
      ENGTabbedMDIManager manager = _frame.WindowManager.TabbedMDIManager;

      // The menu items are built on first use, so the fields used below are never null after this.
      if (_cascade == null)
      {   // Document window menu controls are not added yet as we never called
        // ENGWindowManager::DocumentWindowMenuInfo.
        AddDocumentWindowMenuItems();
      }

      int docCount = GetDocumentWindowCount();
      bool tdi = ((IDocumentWindowManager)this).MDIStyle == DocumentWindowMDIStyle.TDI;

      _closeAllDocuments.Enabled = docCount > 0;

      // Falls back to the total document count when the active document has no tab host.
      int documentTabCount = docCount;
      Form docForm = GetDocumentFormOfControlHost(_activeDocumentWindow);
      if (docForm != null)
      {
        TabHost tabHost = manager.ENGGetTabHostFromForm(docForm);
        if (tabHost != null)
        {
          documentTabCount = (tabHost.MDITabPanel).TabPages.Count;
        }
      }

      // Splitting into a new tab group needs at least two tabs in the active group; the commands
      // appear only in tabbed mode.
      _newHorizontalTabGroup.Enabled = (documentTabCount > 1);
      _newHorizontalTabGroup.Visible = tdi && _newHorizontalTabGroup.Enabled;

      _newVerticalTabGroup.Enabled = (documentTabCount > 1);
      _newVerticalTabGroup.Visible = tdi && _newVerticalTabGroup.Enabled;

      if (_cascade != null)
      {
        // Cascade and tile apply only to classic MDI windows, so they are hidden in tabbed mode
        // and disabled with no documents.
        _cascade.Visible = !tdi;
        _cascade.Enabled = docCount > 0;
      }

      _tileHorizontally.Visible = !tdi;
      _tileHorizontally.Enabled = docCount > 0;

      _tileVertically.Visible = !tdi;
      _tileVertically.Enabled = docCount > 0;
    }

    private void SetToolWindowActionStates()
    {
      try
      {
        if (_inSetToolWindowActionStates)
          return;

        bool toolWindowIsActive = false;
        bool asDocumentWindow = false;
        bool floatOnly = false;
        bool floating = false;
        bool windowIsAutoHide = false;

        if (_toolWindowContextMenu == null)
        {
          AddToolWindowMenuItems();
        }

        // This may not be the window that has focus. Has someone changed windows using the menu?
        // if so the window that has focus will always be set to active (not always the last window)

        ENGToolWindow window = (_activeToolWindow as ENGToolWindow) ?? (_windowCreatorManager.GetWindow(_dockingManager.ActiveControl) as ENGToolWindow);
        ENGToolWindowControlHost ctrlHost = null;
        if (window != null)
          ctrlHost = window.ControlHost;
        // A tool window only counts as active while its host holds focus; otherwise every dock,
        // float, hide and auto-hide command is disabled below.
        if (ctrlHost != null && ctrlHost.ContainsFocus)
        {
          toolWindowIsActive = true;
          asDocumentWindow = ctrlHost.IsAsDocumentWindow;
          floatOnly = _dockingManager.ENGGetFloatOnly(ctrlHost);
          floating = _dockingManager.ENGIsFloating(ctrlHost);
          windowIsAutoHide = _dockingManager.ENGGetAutoHideMode(ctrlHost);
        }

        // Set only after the early return check and the menu lookup, so a re-entrant call raised
        // by the state changes below returns at once instead of recursing.
        _inSetToolWindowActionStates = true;

        if (toolWindowIsActive)
        {
          // Auto-hidden windows can neither be docked, floated nor hidden from the menu; only the
          // auto-hide toggle stays on so it can be switched back.
          if (windowIsAutoHide)
          {
            _dockableToggleStateAction.CurrentState = false;
            _dockableToggleStateAction.Enabled = false;
            _floatingToggleStateAction.CurrentState = false;
            _floatingToggleStateAction.Enabled = false;
            _hideCommandAction.Enabled = false;
            _autohideToggleStateAction.Visible = true;
            _autohideToggleStateAction.Enabled = true;
            _autohideToggleStateAction.CurrentState = true;
          }
          else
          {
            // A tool shown as a document is neither docked nor floating, so both toggles are
            // cleared but kept enabled to let the user move it back out.
            if (asDocumentWindow)
            {
              _dockableToggleStateAction.CurrentState = false;
              _dockableToggleStateAction.Enabled = true;
              _floatingToggleStateAction.CurrentState = false;
              _floatingToggleStateAction.Enabled = true;
              _hideCommandAction.Enabled = true;
              _autohideToggleStateAction.Enabled = false;
            }
            else
            {
              _dockableToggleStateAction.Enabled = true;
              _dockableToggleStateAction.CurrentState = !floatOnly;
              _floatingToggleStateAction.Enabled = true;
              _floatingToggleStateAction.CurrentState = floatOnly;
              // Auto-hide only applies to docked windows, so it is hidden and disabled while the
              // window floats.
              _autohideToggleStateAction.Visible = !floating; // is not available when floating
              _autohideToggleStateAction.Enabled = !floating;
              _autohideToggleStateAction.CurrentState = false;
              _hideCommandAction.Enabled = true;
            }
          }
        }
        else
        {
          _dockableToggleStateAction.Enabled = false;
          _floatingToggleStateAction.Enabled = false;
          _hideCommandAction.Enabled = false; // editing and in a tab that is not activated!                
          _autohideToggleStateAction.Enabled = false;
        }

        // Auto-hide all is offered only when at least one active docked tool window is not already
        // auto-hidden; the loop stops at the first one found.
        bool toolWindowDocked = false;
        IToolWindowList myToolWindows = ((IToolWindowManager)this).ToolWindows;
        if (myToolWindows != null)
        {
          if (myToolWindows.Count > 0)
          {
            uint toolIndex;
            for (toolIndex = 0; toolIndex < myToolWindows.Count; toolIndex += 1)
            {
              ENGToolWindow theWindow = myToolWindows.GetAt((int)toolIndex) as ENGToolWindow;
              if ((theWindow != null) && theWindow.Active == true && theWindow.Docked == true)
              {
                Control theControl = theWindow.ControlHost;
                if (theControl != null && _dockingManager.ENGGetAutoHideMode(theControl) == false)
                {
                  toolWindowDocked = true;
                  break;
                }
              }
            }
          }
        }
        _autoHideAllCommandAction.Enabled = toolWindowDocked;
        // Reset is always allowed, whatever window is active.
        _resetWindowLayoutCommandAction.Enabled = true;

        // The flag is cleared only on the normal path; if an exception is caught below it stays
        // set and every later call returns early.
        _inSetToolWindowActionStates = false;
      }
      catch (System.Exception ex)
      {
        // Failures are traced and swallowed so a menu refresh can never stop the caller; the
        // window menu may then show stale states.
        Callalor.DDP.Logging.EventSchema.TraceMessageEvent.Raise("Exception raised during Window Menu Configuration = " + ex.Message);
      }
    }

    private void SetActionStates()
    {
      SetDocumentWindowActionStates();
      SetToolWindowActionStates();
    }
    #endregion

  }
}
