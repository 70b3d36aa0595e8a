namespace MelmeNix.Application.WindowsManagement.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Microsoft.Practices.Prism.Events;
    using CommonServiceLocator;
    using ActiproSoftware.Windows.Controls.Docking;
    using ActiproSoftware.Windows.Themes;
    using Infrastructure;
    using Infrastructure.Extension;
    using Infrastructure.Utility;

    /// <summary>
    ///     Manages the tool windows and document windows of the main dock site.
    /// </summary>
    [Export(typeof(IWindowsManagerService))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class WindowsManagerService : IWindowsManagerService
    {
        // List of default window names into _windowList
        private readonly List<string> _windowNameList;

        // List of default windows
        private readonly List<IToolWindow> _windowList;

        /// <summary>
        ///     The default border brush of document window
        /// </summary>
        private Brush _defaultBrushOfDocumentBorder;

        /// <summary>
        ///     The accent brush of document border
        /// </summary>
        private Brush _accentBrushOfDocumentBorder;

        /// <summary>
        ///     The accent brush of workspace border.
        /// </summary>
        private Brush _accentBrushOfWorkspaceBorder;

        /// <summary>
        /// Initializes a new instance of <see cref="WindowsManagerService"/> class
        /// </summary>
        /// <param name="eventAggregator">The event aggregator object</param>
        /// <param name="dockSiteHelper">The DockSiteHelper object</param> 
        [ImportingConstructor]
        public WindowsManagerService(IEventAggregator eventAggregator, IDockSiteHelper dockSiteHelper)
        {
            // Both dependencies come from MEF. A null event aggregator only skips the
            // subscriptions, leaving the service without a dock site until OnMainWindowStarted
            // runs.
            this.EventAggregator = eventAggregator;
            this.DockSiteHelper = dockSiteHelper;
            this._windowNameList = new List<string>();
            this._windowList = new List<IToolWindow>();

            if (this.EventAggregator != null)
            {
                this.EventAggregator.GetEvent<MainViewStartedEvent>().Subscribe(this.OnMainWindowStarted);
                // Two handlers take the same loaded event; the restore handler removes itself
                // after its first run.
                this.EventAggregator.GetEvent<MainViewLoadedEvent>().Subscribe(this.RestoreWindowLayoutOnLoaded);
                this.EventAggregator.GetEvent<MainViewLoadedEvent>().Subscribe(this.OnMainWindowLoaded);
            }

            // Going to the start view is allowed from the outset.
            this.CanGoToStartView = true;
        }

        /// <summary>
        ///     Represents the event handler to invoke when the current active window state has changed.
        /// </summary>
        public event EventHandler<DockingWindowPropertyChangedEventArgs> ActiveWindowChanged = delegate { };

        /// <summary>
        ///     Represents the event handler to invoke when a window state has changed.
        /// </summary>
        public event EventHandler<DockingWindowStateChangedEventArgs> DockSiteWindowStateChanged = delegate { };

        /// <summary>
        ///     Represents the event handler to invoke when a window state has closed.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> DockSiteWindowClosed = delegate { };

        /// <summary>
        ///     Represents the event handler to invoke when the arrangement of document windows has changed.
        /// </summary>
        public event EventHandler<DocumentWindowLayoutChangedEventArgs> WorkSpaceWindowsLayoutChanged =
            delegate { };

        /// <summary>
        ///     Represents the event handler to invoke when a default dtm uid document has opened.
        /// </summary>
        public event EventHandler DefaultDtmUiOpened = delegate { };

        /// <summary>
        ///     Gets or sets a value indicating whether can go to start view.
        /// </summary>
        public bool CanGoToStartView { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether The last click device catalogue.
        /// </summary>
        public bool LastClickDeviceCatalogue { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether last click GeneralInfo.
        /// </summary>
        public bool LastClickGeneralInfo { get; set; }

        /// <summary>
        ///     Gets the active window.
        /// </summary>
        public IToolWindow ActiveWindow { get; private set; }

        /// <summary>
        ///     Gets the information of all the document windows.
        /// </summary>
        public IList<DocumentWindow> DocumentWindows
        {
            get
            {
                return this.DockSiteHelper.DocumentWindows;
            }
        }

        /// <summary>
        ///     Gets the information of all the tool windows.
        /// </summary>
        public IList<ToolWindow> DockingWindows
        {
            get
            {
                return this.DockSiteHelper.ToolWindows;
            }
        }

        /// <summary>
        ///     Gets the information of windows with the read-only docking windows collection.
        /// </summary>
        public ReadOnlyDockingWindowCollection Documents
        {
            get
            {
                return this.DockSiteHelper.Documents;
            }
        }

        /// <summary>
        ///     Gets the information of the event aggregator.
        /// </summary>
        public IEventAggregator EventAggregator { get; }

        /// <summary>
        ///     The information of the dock site helper.
        /// </summary>
        public IDockSiteHelper DockSiteHelper { get; private set; }

        /// <summary>
        ///     Gets or sets the error log tool window.
        /// </summary>
        public IToolWindow ErrorLogToolWindow { get; private set; }

        /// <summary>
        ///     Gets or sets the device catalog tool window.
        /// </summary>
        public IToolWindow DeviceCatalogToolWindow { get; private set; }

        /// <summary>
        ///     Gets or sets the monitor tool window.
        /// </summary>
        public IToolWindow MonitorToolWindow { get; private set; }

        /// <summary>
        ///     Gets or sets the network tool window.
        /// </summary>
        public IToolWindow NetWorkToolWindow { get; private set; }

        /// <summary>
        /// Gets or sets the GeneralInfoToolWindow.
        /// </summary>
        public IToolWindow GeneralInfoToolWindow { get; private set; }

        /// <summary>
        /// Gets or sets the DockSite Host.
        /// </summary>
        public DockSite DockSite { get; set; }

        /// <summary>
        ///     Add a new DtmDocumentWindow and register some events and properties on it
        /// </summary>
        /// <param name="dtmDocumentWindow">A DtmDocumentWindow object containing a Dtm Device UI</param>
        public void AddDtmDocumentWindow(DtmDocumentWindow dtmDocumentWindow)
        {
            // The Loaded handler is attached before the window joins the dock site, so it is in
            // place for the window's first load and its border colouring.
            dtmDocumentWindow.Loaded += this.WindowLoaded;
            this.DockSiteHelper.DocumentWindows.Add(dtmDocumentWindow);
            // Document windows may be torn off into floating windows and dragged.
            dtmDocumentWindow.CanRaft = true;
            dtmDocumentWindow.CanDrag = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is shared by document windows and the standard tool windows. It walks up
            // to the split container that holds the window's container, and any missing link in
            // that chain ends the handler quietly.
            var dockingWindow = e.Source as DockingWindow;

            if (dockingWindow?.ParentContainer == null || dockingWindow.ParentContainer.Parent == null)
            {
                return;
            }

            var splitContainer = dockingWindow.ParentContainer.Parent as SplitContainer;

            if (splitContainer == null)
            {
                return;
            }

            var elements = splitContainer.Children;

            if (elements == null)
            {
                return;
            }

            // A split container with one child or none gets the default brush on the container
            // itself, so the lone document area shows no accent border.
            if (elements.Count <= 1)
            {
                this.SetElementResource(splitContainer);
            }
            else if (elements.Any(
                child => child.ActualHeight != splitContainer.ActualHeight
                         || child.ActualWidth != splitContainer.ActualWidth)
                     || (splitContainer.ActualHeight == 0 && splitContainer.ActualWidth == 0
                         && elements.All(child => child.ActualWidth == 0 && child.ActualHeight == 0)))
            {
                foreach (var element in elements)
                {
                    if (!(element is ToolWindowContainer) && !(element is Workspace))
                    {
                        this.SetElementResource(element);
                    }
                }
            }
            else
            {
                // Every child fills the whole container, so all children are recoloured, tool
                // window containers and the workspace included.
                foreach (var element in elements)
                {
                    this.SetElementResource(element);
                }
            }
        }

        /// <summary>
        /// Set the tab control background brushes of the element to the default document border brush.
        /// </summary>
        /// <param name="element">The element to set the brushes on</param>
        private void SetElementResource(FrameworkElement element)
        {
            // Both the inactive and the active tab control background keys take the same default
            // brush, so a container's border colour does not change when it gains or loses
            // activation.
            element.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundInactiveNormalBrushKey]
                = this._defaultBrushOfDocumentBorder;
            element.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey]
                = this._defaultBrushOfDocumentBorder;
        }

        /// <summary>
        ///     Hide all floating windows in OEM layout
        /// </summary>
        public void HideAllFloatingWindows()
        {
            // Counts down from the last index, so the loop still visits every earlier window if
            // hiding changes the collection. Only windows that are both floating and open have a
            // host window to hide.
            for (var i = this.DocumentWindows.Count; i > 0; i--)
            {
                if (this.DocumentWindows[i - 1].State == DockingWindowState.Floating && this.DocumentWindows[i - 1].IsOpen)
                {
                    // A floating window lives in its own top-level Window, found by walking up the
                    // visual tree from its container. When none is found, nothing is hidden.
                    var windowParent = this.GetParentWindow(this.DocumentWindows[i - 1].ParentContainer);
                    windowParent?.Hide();
                }
            }

            for (var i = this.DockingWindows.Count; i > 0; i--)
            {
                if (this.DockingWindows[i - 1].State == DockingWindowState.Floating && this.DockingWindows[i - 1].IsOpen)
                {
                    var windowParent = this.GetParentWindow(this.DockingWindows[i - 1].ParentContainer);
                    windowParent?.Hide();
                }
            }
        }

        /// <summary>
        ///     Show all floating windows in OEM layout
        /// </summary>
        public void ShowAllFloatingWindows()
        {
            // Mirrors the hide pass with the same floating and open test, so the windows hidden
            // there are the ones shown again here.
            for (var i = this.DocumentWindows.Count; i > 0; i--)
            {
                if (this.DocumentWindows[i - 1].State == DockingWindowState.Floating && this.DocumentWindows[i - 1].IsOpen)
                {
                    var windowParent = this.GetParentWindow(this.DocumentWindows[i - 1].ParentContainer);
                    windowParent?.Show();
                }
            }

            for (var i = this.DockingWindows.Count; i > 0; i--)
            {
                if (this.DockingWindows[i - 1].State == DockingWindowState.Floating && this.DockingWindows[i - 1].IsOpen)
                {
                    var windowParent = this.GetParentWindow(this.DockingWindows[i - 1].ParentContainer);
                    windowParent?.Show();
                }
            }
        }

        /// <summary>
        ///     Close the resource of all the open Dtm Ui documents
        ///     before close the application
        /// </summary>
        public void CloseAllDtmUiWindows()
        {
            var documentWindows = this.DockSiteHelper.DocumentWindows;
            // Counts down because closing a window can remove it from this live collection, and a
            // forward index would then skip the entry after each one removed.
            for (var i = documentWindows.Count; i > 0; i--)
            {
                documentWindows[i - 1].Close();
            }
        }

        /// <summary>
        ///     Close all the open documents related with selected device
        ///     before delete it.
        /// </summary>
        /// <param name="deviceId">
        ///     The selected device id.
        /// </param>
        public void CloseDeviceReleatedWindows(string deviceId)
        {
            // A snapshot copy of only the DtmDocumentWindow entries is taken, so closing documents
            // cannot alter the list while it is walked. Other document window types are never
            // closed here.
            var documentList = this.DockSiteHelper.DocumentWindows
                .OfType<DtmDocumentWindow>()
                .ToList();

            for (var i = documentList.Count; i > 0; i--)
            {
                var document = documentList[i - 1];
                // Equals is ordinal and case-sensitive. A document whose DtmId is null throws
                // here.
                if (document.DtmId.Equals(deviceId))
                {
                    document.Close();
                }
            }
        }

        /// <summary>
        /// Close the application menu tab.
        /// </summary>
        public void CloseApplicationMenu()
        {
            this.DockSiteHelper.IsApplicationMenuOpen = false;
        }

        /// <summary>
        ///     Create a DtmUiDocument.
        /// </summary>
        /// <returns>
        ///     A DtmUiDocument object.
        /// </returns>
        public DtmDocumentWindow CreateDtmDocumentWindow()
        {
            return new DtmDocumentWindow();
        }

        /// <summary>
        ///     Open the application menu tab after clicking new button in "File" Tab.
        /// </summary>
        public void OpenApplicationMenu()
        {
            this.DockSiteHelper.IsApplicationMenuOpen = true;
        }

        /// <summary>
        ///     Cascade the document windows compartment
        /// </summary>
        public void CascadeWindow()
        {
            this.DockSiteHelper.CascadeDocuments();
            // Cascading reports the tool bar as its trigger, while both tiling methods below
            // report the application options.
            var eventArgs = new DocumentWindowLayoutChangedEventArgs(ChangeWindowLayoutTriggerSource.FromToolBar);
            this.WorkSpaceWindowsLayoutChanged(this, eventArgs);
        }

        /// <summary>
        ///     Tile the document windows compartment horizontally
        /// </summary>
        public void TileWindowHorizontally()
        {
            this.DockSiteHelper.TileDocumentsHorizontally();
            var eventArgs = new DocumentWindowLayoutChangedEventArgs(ChangeWindowLayoutTriggerSource.FromAppOption);
            this.WorkSpaceWindowsLayoutChanged(this, eventArgs);
        }

        /// <summary>
        ///     Tile the document windows compartment vertically
        /// </summary>
        public void TileWindowVertically()
        {
            this.DockSiteHelper.TileDocumentsVertically();
            var eventArgs = new DocumentWindowLayoutChangedEventArgs(ChangeWindowLayoutTriggerSource.FromAppOption);
            this.WorkSpaceWindowsLayoutChanged(this, eventArgs);
        }

        /// <summary>
        ///     Sort the tool windows order
        /// </summary>
        /// <returns>An int count of results</returns>
        public int SortToolWindows()
        {
            // The index only advances for panels that are both docked and open, so the docked
            // panels stay packed in this fixed order: device catalogue, general info, error log,
            // monitor, network. For example, with error log and network closed, the others land at
            // 0, 1 and 2 and the method returns 3.
            var index = 0;
            if (this.DeviceCatalogToolWindow.State == DockingWindowState.Docked && this.DeviceCatalogToolWindow.IsOpen)
            {
                this.DeviceCatalogToolWindow.MoveToIndex(index);
                index++;
            }

            if (this.GeneralInfoToolWindow.State == DockingWindowState.Docked && this.GeneralInfoToolWindow.IsOpen)
            {
                this.GeneralInfoToolWindow.MoveToIndex(index);
                index++;
            }

            if (this.ErrorLogToolWindow.State == DockingWindowState.Docked && this.ErrorLogToolWindow.IsOpen)
            {
                this.ErrorLogToolWindow.MoveToIndex(index);
                index++;
            }

            if (this.MonitorToolWindow.State == DockingWindowState.Docked && this.MonitorToolWindow.IsOpen)
            {
                this.MonitorToolWindow.MoveToIndex(index);
                index++;
            }

            if (this.NetWorkToolWindow.State == DockingWindowState.Docked && this.NetWorkToolWindow.IsOpen)
            {
                this.NetWorkToolWindow.MoveToIndex(index);
                index++;
            }

            return index;
        }

        /// <summary>
        ///     Gets the window of a certain control
        /// </summary>
        /// <param name="child">The certain control</param>
        /// <returns>The window of this certain control</returns>
        private Window GetParentWindow(DependencyObject child)
        {
            // Walks the visual tree upward one parent at a time until a Window is found. It
            // returns null when the start is null or the root is reached without one.
            if (child == null)
            {
                return null;
            }

            var parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
            {
                return null;
            }

            var wnd = parent as Window;
            return wnd ?? this.GetParentWindow(parent);
        }

        /// <summary>
        ///     Handle the event to last active window changed
        /// </summary>
        /// <param name="sender">
        ///     The Source of this event.
        /// </param>
        /// <param name="e">
        ///     The event base of DockingWindow property changed.
        /// </param>
        private void LastActiveWindowChanged(object sender, DockingWindowPropertyChangedEventArgs e)
        {
            // Only activations reported as having a real window are handled here; the other
            // trigger sources are ignored.
            if (e.ActiveWindowSource != ActiveWindowTriggerSource.ActiveWindowIsNotNull)
            {
                return;
            }

            var newWindow = e.NewWindow;

            if (newWindow != null)
            {
                // Standard panels, known by the names collected at start-up, reuse their existing
                // wrapper, so ActiveWindow keeps pointing at the same object each time. Any other
                // window gets a fresh wrapper marked as a non-default tool.
                if (this._windowNameList.Contains(newWindow.Name))
                {
                    this.ActiveWindow =
                        this._windowList.FirstOrDefault(x => x.WindowName == newWindow.Name);
                }
                else
                {
                    var window = ServiceLocator.Current.GetInstance<IToolWindow>();
                    window.SetWindowSource(newWindow, ToolWindowType.NoDefaultTool);
                    this.ActiveWindow = window;
                }
            }

            // Listeners are told even when NewWindow is null, in which case ActiveWindow keeps its
            // previous value.
            this.ActiveWindowChanged(this, e);
        }

        /// <summary>
        ///     Handle the event to application menu open changed
        /// </summary>
        /// <param name="sender">
        ///     The Source of this event.
        /// </param>
        /// <param name="e">
        ///     The event data.
        /// </param>
        private void OnIsApplicationMenuOpenChanged(object sender, EventArgs e)
        {
            // The tabbed document host is hidden while the application menu is open and shown
            // again when it closes.
            this.DockSiteHelper.TabbedMdiHostVisibility = this.DockSiteHelper.IsApplicationMenuOpen
                                                              ? Visibility.Hidden
                                                              : Visibility.Visible;
        }

        /// <summary>
        ///     Initialize all out side resource's objects
        /// </summary>
        private void InitializeResourceObjects()
        {
            var resource = System.Windows.Application.Current;

            // With no running WPF application there are no application resources to read, so the
            // brushes stay null and later resource assignments store null.
            if (resource == null)
            {
                return;
            }

            // Each brush is read only while its field is still null, so a brush captured on the
            // first start keeps its value on later calls.
            if (this._defaultBrushOfDocumentBorder == null)
            {
                this._defaultBrushOfDocumentBorder = resource.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundInactiveNormalBrushKey]
                                                                   as Brush;
            }

            if (this._accentBrushOfDocumentBorder == null)
            {
                this._accentBrushOfDocumentBorder = resource.Resources["ApplicationAccentBrush"]
                                                   as Brush;
            }

            if (this._accentBrushOfWorkspaceBorder == null)
            {
                this._accentBrushOfWorkspaceBorder = resource.Resources["ApplicationAccentBrush"]
                                                   as Brush;
            }
        }

        /// <summary>
        ///     Called when the main window view is started.
        /// </summary>
        /// <param name="eventArgs">
        ///     An instance of <see cref="MainViewStartedEventArgs" /> that contains the event data.
        /// </param>
        private void OnMainWindowStarted(MainViewStartedEventArgs eventArgs)
        {
            // The DockSite must be initialised before any handler is attached to it, and the
            // resource brushes must be read before WindowLoaded can run for the panels hooked
            // below.
            this.DockSite = eventArgs.MainDockSite;
            this.DockSiteHelper.Initialize(
                eventArgs.RibbonFrame,
                eventArgs.MainDockSite,
                eventArgs.TabbedMdiHost,
                eventArgs.TabbedMdiContainer);
            this.DockSiteHelper.IsApplicationMenuOpenChanged += this.OnIsApplicationMenuOpenChanged;

            this.InitializeResourceObjects();

            foreach (var window in eventArgs.MainDockSite.ToolWindows)
            {
                var toolWindow = ServiceLocator.Current.GetInstance<IToolWindow>();
                // The name list and the wrapper list are filled in step, one entry per tool window
                // at start-up, so a name found in the list always has a matching wrapper.
                this._windowNameList.Add(window.Name);
                this._windowList.Add(toolWindow);

                // Every tool window gets a wrapper, but only the five known types are stored in
                // their properties and get the Loaded handler. A type without a matching window
                // leaves its property null.
                switch (DockingWindowExtension.GetToolWindowType(window))
                {
                    case ToolWindowType.DeviceCatalog:
                        toolWindow.SetWindowSource(window, ToolWindowType.DeviceCatalog);
                        this.DeviceCatalogToolWindow = toolWindow;
                        if (this.DeviceCatalogToolWindow.DockingWindow != null)
                        {
                            this.DeviceCatalogToolWindow.DockingWindow.Loaded += this.WindowLoaded;
                        }

                        break;

                    case ToolWindowType.ErrorLog:
                        toolWindow.SetWindowSource(window, ToolWindowType.ErrorLog);
                        this.ErrorLogToolWindow = toolWindow;
                        if (this.ErrorLogToolWindow.DockingWindow != null)
                        {
                            this.ErrorLogToolWindow.DockingWindow.Loaded += this.WindowLoaded;
                        }

                        break;
                    case ToolWindowType.Monitor:
                        toolWindow.SetWindowSource(window, ToolWindowType.Monitor);
                        this.MonitorToolWindow = toolWindow;
                        if (this.MonitorToolWindow.DockingWindow != null)
                        {
                            this.MonitorToolWindow.DockingWindow.Loaded += this.WindowLoaded;
                        }

                        break;
                    case ToolWindowType.NetWork:
                        toolWindow.SetWindowSource(window, ToolWindowType.NetWork);
                        this.NetWorkToolWindow = toolWindow;
                        if (this.NetWorkToolWindow.DockingWindow != null)
                        {
                            this.NetWorkToolWindow.DockingWindow.Loaded += this.WindowLoaded;
                        }

                        break;
                    case ToolWindowType.GeneralInfo:
                        toolWindow.SetWindowSource(window, ToolWindowType.GeneralInfo);
                        this.GeneralInfoToolWindow = toolWindow;
                        if (this.GeneralInfoToolWindow.DockingWindow != null)
                        {
                            this.GeneralInfoToolWindow.DockingWindow.Loaded += this.WindowLoaded;
                        }

                        break;
                    default:
                        toolWindow.SetWindowSource(window, ToolWindowType.NoDefaultTool);
                        break;
                }
            }

            // Both a new last active document and a plain window activation feed the same handler,
            // so ActiveWindow follows whichever happened last.
            this.DockSiteHelper.LastActiveDocumentChanged += this.LastActiveWindowChanged;
            this.DockSiteHelper.WindowActivated += this.LastActiveWindowChanged;
            this.DockSiteHelper.WindowStateChanged += this.WindowStateChangedHandler;
            this.DockSiteHelper.WindowClosed += this.MainDockSiteOnWindowClosed;

            this.DockSiteHelper.SwitchToTabbedMdi();

            // General info is not given the focus handler, only the other four panels.
            this.DockSiteHelper.NewValueIsNullActiveChanged += this.DockSiteHelperOnNewValueIsNullActiveChanged;
            this.AddFocusHandler(this.ErrorLogToolWindow);
            this.AddFocusHandler(this.MonitorToolWindow);
            this.AddFocusHandler(this.DeviceCatalogToolWindow);
            this.AddFocusHandler(this.NetWorkToolWindow);
        }

        /// <summary>
        ///     Handle the event to active window is null
        /// </summary>
        /// <param name="sender">
        ///     The Source of this event.
        /// </param>
        /// <param name="eventArgs">
        ///     The event data.
        /// </param>
        private void DockSiteHelperOnNewValueIsNullActiveChanged(object sender, EventArgs eventArgs)
        {
            if (this.DockingWindows == null)
            {
                return;
            }

            // When the dock site reports no active window, the first tool window with visible
            // content becomes active. Failing that, the first document with visible content is
            // used, and failing both, ActiveWindow is cleared.
            var toolWindow = this.DockingWindows.FirstOrDefault(
                x => x.Content is FrameworkElement && (x.Content as FrameworkElement).IsVisible);

            if (toolWindow == null)
            {
                if (this.DocumentWindows == null)
                {
                    this.ExecuteActiveWindowIsNull();
                    return;
                }

                var documentWindow = this.DocumentWindows.FirstOrDefault(
                    x => x.Content is FrameworkElement && (x.Content as FrameworkElement).IsVisible);

                if (documentWindow == null)
                {
                    this.ExecuteActiveWindowIsNull();
                    return;
                }

                // A document always gets a fresh wrapper and listeners are told before the
                // document itself is activated.
                this.ActiveWindow = this.GetActiveWindow(documentWindow);
                this.ActiveWindowChanged(
                    this,
                    new DockingWindowPropertyChangedEventArgs(
                        this.ActiveWindow.ToolWindow,
                        null,
                        ActiveWindowTriggerSource.DocumentWindowIsActive));
                documentWindow.Activate();
            }
            else
            {
                // A standard panel reuses its stored wrapper, so listeners see the same object
                // that SortToolWindows and the panel properties hold.
                this.ActiveWindow = this._windowNameList.Contains(toolWindow.Name)
                    ? this._windowList.FirstOrDefault(x => x.WindowName == toolWindow.Name)
                                 : this.GetActiveWindow(toolWindow);
                this.ActiveWindow?.Activate();
                this.ActiveWindowChanged(
                    this,
                    new DockingWindowPropertyChangedEventArgs(
                        this.ActiveWindow.ToolWindow, null, ActiveWindowTriggerSource.ActiveWindowIsNotNull));
            }
        }

        /// <summary>
        ///     Execute the event to set ActiveWindow null.
        /// </summary>
        private void ExecuteActiveWindowIsNull()
        {
            // Listeners receive a null window with the ActiveWindowIsNull source, so they can tell
            // an empty site from an ordinary switch.
            this.ActiveWindow = null;
            this.ActiveWindowChanged(
                this,
                new DockingWindowPropertyChangedEventArgs(null, null, ActiveWindowTriggerSource.ActiveWindowIsNull));
        }

        /// <summary>
        ///     Creates a tool window wrapper for the given docking window.
        /// </summary>
        /// <param name="window">The docking window to wrap.</param>
        /// <returns>The tool window wrapping the docking window.</returns>
        private IToolWindow GetActiveWindow(DockingWindow window)
        {
            // Each call resolves a new wrapper from the service locator, so two calls for the same
            // window return different objects.
            var activeWindow = ServiceLocator.Current.GetInstance<IToolWindow>();
            activeWindow.SetWindowSource(window, ToolWindowType.NoDefaultTool);
            return activeWindow;
        }

        /// <summary>
        ///     Restores the main window layout.
        /// </summary>
        /// <param name="eventArgs">EventArgs eventArgs</param>
        private void RestoreWindowLayoutOnLoaded(EventArgs eventArgs)
        {
            // Unsubscribes itself on the first loaded event, so surface rotation monitoring is
            // started only once even if the main view loads again. The layout rounding handler
            // stays subscribed.
            this.EventAggregator.GetEvent<MainViewLoadedEvent>().Unsubscribe(this.RestoreWindowLayoutOnLoaded);
            ServiceLocator.Current.GetInstance<ISurfaceInteractionService>().StartMonitorSurfaceRotation();
        }

        /// <summary>
        ///     Called when the main window is loaded.
        /// </summary>
        /// <param name="obj">An instance of <see cref="EventArgs" />.</param>
        private void OnMainWindowLoaded(EventArgs obj)
        {
            this.DockSiteHelper.ResetUseLayoutRounding();
        }

        /// <summary>
        ///     Adds focus handler to move the focus to the next content.
        /// </summary>
        /// <param name="toolWindow">Tool window</param>
        private void AddFocusHandler(IToolWindow toolWindow)
        {
            // Only content that is a ContentControl can take the handler; any other content is
            // skipped.
            if (toolWindow.WindowContent is ContentControl content)
            {
                content.GotFocus += this.OnContentGotFocus;
            }
        }

        /// <summary>
        ///     This handler will move the focus to the next item in the tab chain for elements within
        ///     a tool window as soon as the content itself receives focus.
        /// </summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">Routed event args.</param>
        private void OnContentGotFocus(object sender, RoutedEventArgs e)
        {
            // We only want to move the focus if the content itself received it,
            // otherwise the focus is already on an element inside the content.
            if (!Equals(e.OriginalSource, sender))
            {
                return;
            }

            // Moves focus to the next element in tab order, so keyboard focus lands on the first
            // control inside the panel instead of the panel itself.
            if (sender is FrameworkElement element)
            {
                var request = new TraversalRequest(FocusNavigationDirection.Next);
                
                element.MoveFocus(request);
            }                
        }

        /// <summary>
        ///     Invoke event whenever DockingWindow property is changed
        /// </summary>
        /// <param name="sender">
        ///     The source of event.
        /// </param>
        /// <param name="e"> The event contain data related to DockingWindow property</param>
        private void WindowStateChangedHandler(object sender, DockingWindowStateChangedEventArgs e)
        {
            this.DockSiteWindowStateChanged(sender, e);
        }

        /// <summary>
        ///     Invoke event whenever DockingWindow is closed
        /// </summary>
        /// <param name="sender">
        ///     The source of event.
        /// </param>
        /// <param name="dockingWindowEventArgs"> The event contain data related to close event </param>
        private void MainDockSiteOnWindowClosed(object sender, DockingWindowEventArgs dockingWindowEventArgs)
        {
            this.DockSiteWindowClosed(sender, dockingWindowEventArgs);
        }

        /// <summary>
        /// Opens the backstage with the tab.
        /// </summary>
        /// <param name="tab">The tab to select.</param>
        public void OpenApplicationMenu(BackstageTabs tab)
        {
            // The menu is opened first and then the requested tab is selected in it.
            this.OpenApplicationMenu();
            this.DockSiteHelper.SelectTabInApplicationMenu(tab);
        }

        /// <summary>
        /// Raises the default Dtm Ui Document window open event.
        /// </summary>
        public void RaiseDefaultDtmUiOpened()
        {
            this.DefaultDtmUiOpened(this, EventArgs.Empty);
        }
    }
}
