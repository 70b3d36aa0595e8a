namespace MelmeNix.Application.Infrastructure.Utility
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Xml;
    using ActiproSoftware.Windows;
    using ActiproSoftware.Windows.Controls.Docking;
    using ActiproSoftware.Windows.Controls.Docking.Serialization;
    using ActiproSoftware.Windows.Controls.Ribbon;
    using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
    using ActiproSoftware.Windows.Serialization;
    using ActiproSoftware.Windows.Themes;

    #endregion Using Directives

    /// <summary>
    /// Use to help ollect all operations about dock site.
    /// </summary>
    [Export(typeof(IDockSiteHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DockSiteHelper : IDockSiteHelper
    {
        #region Fields

        /// <summary>
        /// The main dock site
        /// </summary>
        private ActiproSoftware.Windows.Controls.Docking.DockSite _mainDockSite;

        /// <summary>
        /// The main tabbed mdi host.
        /// </summary>
        private ActiproSoftware.Windows.Controls.Docking.TabbedMdiHost _mainTabbedMdiHost;

        /// <summary>
        /// Ribbon control.
        /// </summary>
        private ActiproSoftware.Windows.Controls.Ribbon.Ribbon _ribbon;

        /// <summary>
        /// The reference for last active window.
        /// </summary>
        private ActiproSoftware.Windows.Controls.Docking.DockingWindow _lastActiveWindow;

        /// <summary>
        /// The main tabbled mdi container.
        /// </summary>
        private ActiproSoftware.Windows.Controls.Docking.TabbedMdiContainer _mainTabbedMdiContainer;

        #endregion Fields

        #region Events and Delegates

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event EventHandler IsApplicationMenuOpenChanged = (sender, e) => { };

        /// <summary>
        /// Occurs when [last active document changed].
        /// </summary>
        public event EventHandler<DockingWindowPropertyChangedEventArgs> LastActiveDocumentChanged = 
            (sender, e) => { };

        /// <summary>
        /// The newvalue is null active changed.
        /// </summary>
        public event EventHandler NewValueIsNullActiveChanged = (sender, e) => { };
        /// <summary>
        /// Occurs when [window activated].
        /// </summary>
        public event EventHandler<DockingWindowPropertyChangedEventArgs> WindowActivated = 
            (sender, e) => { };

        /// <summary>
        /// Occurs when [window state changed].
        /// </summary>
        public event EventHandler<ActiproSoftware.Windows.Controls.Docking.DockingWindowStateChangedEventArgs> WindowStateChanged = 
            (sender, e) => { };

        /// <summary>
        /// Occurs when window has been closed.
        /// </summary>
        public event EventHandler<ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs> WindowClosed = 
            (sender, e) => { };

        #endregion Events and Delegates

        #region Public Members

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="ribbon">The ribbon.</param>
        /// <param name="mainDockSite">The main dock site.</param>
        /// <param name="mainTabbedMdiHost">The main tabbed MDI host.</param>
        /// <param name="mainTabbedMdiContainer">Main tabbed mdi container.</param>
        public void Initialize(
            Ribbon ribbon,
            DockSite mainDockSite, 
            TabbedMdiHost mainTabbedMdiHost, 
            TabbedMdiContainer mainTabbedMdiContainer)
        {
            // Initialize must run before any other member is used, because every member
            // dereferences these fields. It also subscribes without unsubscribing, so calling it
            // twice doubles every forwarded event.
            _ribbon = ribbon;
            _mainDockSite = mainDockSite;
            _mainTabbedMdiHost = mainTabbedMdiHost;
            _mainTabbedMdiContainer = mainTabbedMdiContainer;

            _ribbon.IsApplicationMenuOpenChanged += this.OnApplicationMenuOpenChanged;
            _mainDockSite.LastActiveDocumentChanged += this.MainDockSiteLastActiveDocumentChanged;
            _mainDockSite.LastActiveToolWindowChanged += this.OnMainDockSiteLastActiveToolWindowChanged;
            _mainDockSite.WindowActivated += this.OnMainDockSite_WindowActivated;
            _mainDockSite.WindowClosing += this.MainDockSiteWindowClosing;
            _mainDockSite.WindowClosed += this.MainDockSiteWindowClosed;
            _mainDockSite.WindowStateChanged += this.MainDockSiteWindowStateChanged;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to raise last active document change event.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can raise last active document changed; otherwise, <c>false</c>.
        /// </value>
        public bool CanRaiseLastActiveDocumentChanged { get; set; }

        /// <summary>
        /// Gets the main dock site document windows collection.
        /// </summary>
        /// <value>
        /// The MainDockSite documentWindows.
        /// </value>
        public IList<DocumentWindow> DocumentWindows
        {
            get
            {
                return _mainDockSite.DocumentWindows;
            }
        }

        /// <summary>
        /// Gets all of the documents of the dock site.
        /// </summary>
        /// <value>
        /// The MainDockSite documents.
        /// </value>
        public ReadOnlyDockingWindowCollection Documents
        {
            get
            {
                return _mainDockSite.Documents;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is application menu open.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is application menu open; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplicationMenuOpen
        {
            get
            {
                return _ribbon.IsApplicationMenuOpen;
            }

            set
            {
                _ribbon.IsApplicationMenuOpen = value;
            }
        }

        /// <summary>
        /// Gets or sets the visibility of tabbedMdiHost.
        /// </summary>
        /// <value>The visibility.</value>
        public Visibility TabbedMdiHostVisibility
        {
            get
            {
                return _mainTabbedMdiHost.Visibility;
            }

            set
            {
                _mainTabbedMdiHost.Visibility = value;
            }
        }

        /// <summary>
        /// Gets the main dock site tool windows collection.
        /// </summary>
        /// <value>
        /// The ToolWindows.
        /// </value>
        public IList<ToolWindow> ToolWindows
        {
            get
            {
                return _mainDockSite.ToolWindows;
            }
        }

        /// <summary>
        /// Gets or sets the locator for the backstage tab selection.
        /// </summary>
        /// <value>
        /// The backstage tab selection.
        /// </value>
        [Import]
        public Lazy<IBackstageTabSelection> BackstageTabSelection { get; set; }

        /// <summary>
        /// Resets the use layout rounding.
        /// </summary>
        public void ResetUseLayoutRounding()
        {
            // Toggling the property off and back on makes the ribbon apply layout rounding again.
            // Setting true alone when it is already true would be a no-op.
            _ribbon.UseLayoutRounding = false;
            _ribbon.UseLayoutRounding = true;
        }

        /// <summary>
        /// Cascades the documents of the dock site.
        /// </summary>
        public void CascadeDocuments()
        {
            _mainDockSite.CascadeDocuments();
        }

        /// <summary>
        /// Switches documents to tabbed mdi.
        /// </summary>
        public void SwitchToTabbedMdi()
        {
            // Workspace can be null when the dock site has no workspace, so the switch is skipped
            // in that case.
            if (_mainDockSite.Workspace != null)
            {
                _mainDockSite.Workspace.SwitchToTabbedMdi();
            }
        }

        /// <summary>
        /// Tile documents horizontally.
        /// </summary>
        public void TileDocumentsHorizontally()
        {
            _mainDockSite.TileDocumentsHorizontally();

            // After tiling, both the active and inactive tab backgrounds use the application
            // accent brush. If that resource is missing or is not a Brush, null is stored.
            _mainDockSite.Workspace.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundInactiveNormalBrushKey] =
                System.Windows.Application.Current.Resources["ApplicationAccentBrush"] as Brush;

            _mainDockSite.Workspace.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey] =
                System.Windows.Application.Current.Resources["ApplicationAccentBrush"] as Brush;
        }

        /// <summary>
        /// Tile documents vertically.
        /// </summary>
        public void TileDocumentsVertically()
        {
            _mainDockSite.TileDocumentsVertically();

            _mainDockSite.Workspace.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundInactiveNormalBrushKey] =
                System.Windows.Application.Current.Resources["ApplicationAccentBrush"] as Brush;

            _mainDockSite.Workspace.Resources[AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey] =
                System.Windows.Application.Current.Resources["ApplicationAccentBrush"] as Brush;
        }

        /// <summary>
        /// Restore quick access toolbar item xml layout. 
        /// </summary>
        public void RestoreQuickAccessBarLayout(string quickAccessBarLayout)
        {
            // A null or empty layout leaves the ribbon's default quick access items in place.
            if (string.IsNullOrEmpty(quickAccessBarLayout))
            {
                return;
            }

            try
            {
                // A layout that cannot be parsed is ignored, so the toolbar keeps its current
                // items.
                _ribbon.DeserializeQuickAccessToolBarItems(quickAccessBarLayout);
            }
            catch (XamlParseException)
            {
                // Catch the XamlParseException then go ahead initial.
            }
        }

        /// <summary>
        /// Get the xml string for QuickAccessToolBarItems layout.
        /// </summary>
        /// <returns>The xml string for QuickAccessToolBarItems layout.</returns>
        public string GetQuickAccessBarLayout()
        {
            // Returns null before Initialize has run, and an empty string when the toolbar has no
            // items, so callers can tell the two cases apart.
            if (_ribbon == null)
            {
                return null;
            }

            return GetCustomSerializeQuickAccessToolBarItems();
        }

        /// <summary>
        /// Docks to dock site with specify direction.
        /// </summary>
        /// <param name="toolWindow">The tool window which will be dock to dock site.</param>
        /// <param name="direction">The direction.</param>
        public void DockToDockSiteWithSpecifyDirection(ToolWindow toolWindow, Direction direction)
        {
            toolWindow.Dock(_mainDockSite, direction);
        }

        /// <summary>
        /// Docks to TabbedMdiContainer with specify direction.
        /// </summary>
        /// <param name="toolWindow">The tool window which will be dock to dock site.</param>
        /// <param name="direction">The direction.</param>
        public void DockToTabbedMdiContainerWithSpecifyDirection(ToolWindow toolWindow, Direction direction)
        {
            toolWindow.Dock(_mainTabbedMdiContainer, direction);
        }

        /// <summary>
        /// Selects the tab in application menu.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public void SelectTabInApplicationMenu(BackstageTabs tab)
        {
            this.BackstageTabSelection.Value.SelectedTab = tab;
        }

        /// <summary>
        /// Sets the layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public void SetLayout(string layout)
        {
            DockSiteLayoutSerializer serializer = new DockSiteLayoutSerializer();
            // LoadFromString replaces the current window arrangement of the main dock site with
            // the one in the layout string.
            serializer.LoadFromString(layout, _mainDockSite);
        }

        /// <summary>
        /// Gets the layout string.
        /// </summary>
        /// <returns>Layout string.</returns>
        public string GetLayoutString()
        {
            DockSiteLayoutSerializer serializer = new DockSiteLayoutSerializer();
            return serializer.SaveToString(_mainDockSite);
        }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Handles the <see cref="E:MainDockSiteWindowClosed"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs"/> instance containing the event data.</param>
        private void MainDockSiteWindowClosed(object sender, ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs eventArgs)
        {
            // Subscribers of WindowClosed are notified first, then the DtmDocumentWindow itself.
            this.WindowClosed(sender, eventArgs);

            DtmDocumentWindow window = eventArgs.Window as DtmDocumentWindow;
            if (window != null)
            {
                window.RaiseWindowClosed(eventArgs);
            }
        }

        /// <summary>
        /// Mains the dock site window closing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs"/> instance containing the event data.</param>
        private void MainDockSiteWindowClosing(
            object sender, 
            ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs eventArgs)
        {
            DtmDocumentWindow window = eventArgs.Window as DtmDocumentWindow;

            if (window == null)
            {
                return;
            }

            window.RaiseWindowClosing(eventArgs);
        }

        /// <summary>
        /// Handles the LastActiveToolWindowChanged event of the BaseDockSite control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowPropertyChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void OnMainDockSiteLastActiveToolWindowChanged(
            object sender, 
            ActiproSoftware.Windows.Controls.Docking.DockingWindowPropertyChangedRoutedEventArgs e)
        {
            // Losing the last active tool window raises only NewValueIsNullActiveChanged and skips
            // marking a window active.
            if (e.NewValue == null)
            {
                this.NewValueIsNullActiveChanged(this, e);
                return;
            }

            // The flag lets callers suppress forwarding, for example during layout changes.
            // SetIsDtmWindowActive below runs regardless of the flag.
            if (this.CanRaiseLastActiveDocumentChanged)
            {
                // Tool window changes are forwarded through LastActiveDocumentChanged too, and the
                // trigger source tells them apart.
                this.LastActiveDocumentChanged(
                    this, 
                    new DockingWindowPropertyChangedEventArgs(
                        e.NewValue, 
                        e.OldValue, 
                        ActiveWindowTriggerSource.LastActiveToolWindowChanged));
            }

            DtmDocumentWindow.SetIsDtmWindowActive(e.NewValue, true);
        }

        /// <summary>
        /// Handles the LastActiveDocumentChanged event of the BaseDockSite control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowPropertyChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void MainDockSiteLastActiveDocumentChanged(
            object sender, 
            ActiproSoftware.Windows.Controls.Docking.DockingWindowPropertyChangedRoutedEventArgs e)
        {
            if (e.NewValue == null)
            {
                this.NewValueIsNullActiveChanged(this, e);
                return;
            }

            if (this.CanRaiseLastActiveDocumentChanged)
            {
                this.LastActiveDocumentChanged(
                    this, 
                    new DockingWindowPropertyChangedEventArgs(
                        e.NewValue, 
                        e.OldValue, 
                        ActiveWindowTriggerSource.LastActiveDocumentChanged));
            }

            DtmDocumentWindow.SetIsDtmWindowActive(e.NewValue, true);
        }

        /// <summary>
        /// Called when MainDockSite_WindowActivated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs"/> instance containing the event data.</param>
        private void OnMainDockSite_WindowActivated(object sender, ActiproSoftware.Windows.Controls.Docking.DockingWindowEventArgs e)
        {
            this.WindowActivated(
                this,
                new DockingWindowPropertyChangedEventArgs(e.Window, null, ActiveWindowTriggerSource.DockSiteWindowActivated));

            // Only one window is flagged active at a time. The previous one is cleared before the
            // new one is set.
            if (_lastActiveWindow != null)
            {
                DtmDocumentWindow.SetIsDtmWindowActive(_lastActiveWindow, false);
            }

            DtmDocumentWindow.SetIsDtmWindowActive(e.Window, true);
            _lastActiveWindow = e.Window;
        }

        /// <summary>
        /// Handles the IsApplicationMenuOpenChanged event of the ApplicationMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs"/> instance containing the event data.</param>
        private void OnApplicationMenuOpenChanged(object sender, BooleanPropertyChangedRoutedEventArgs e)
        {
            this.IsApplicationMenuOpenChanged(this, new EventArgs());
        }

        /// <summary>
        /// Handles the <see cref="E:WindowStateChanged"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiproSoftware.Windows.Controls.Docking.DockingWindowStateChangedEventArgs"/> instance containing the event data.</param>
        private void MainDockSiteWindowStateChanged(object sender, ActiproSoftware.Windows.Controls.Docking.DockingWindowStateChangedEventArgs e)
        {
            this.WindowStateChanged(sender, e);
        }

        /// <summary>
        /// Gets the custom serialize quick access tool bar items.
        /// </summary>
        /// <returns>For storing QuickAccessToolBarItem two-level xml.</returns>
        private string GetCustomSerializeQuickAccessToolBarItems()
        {
            // With no items, returning an empty string keeps RestoreQuickAccessBarLayout from
            // treating the result as a layout.
            if (!_ribbon.QuickAccessToolBarItems.ToList().Any())
            {
                return string.Empty;
            }

            return this.GetLayoutByXml().InnerXml;
        }

        /// <summary>
        /// <example>
        /// <code>
        /// Two levels xml. i.e.
        /// 
        /// XML  Level 0  Level 1
        /// <RibbonControlPathList>
        ///         <RibbonControlPath> Save
        ///             <RibbonControlPathItem Id="Save" Label="Save" Type="Ribbon:Button" />
        ///         </RibbonControlPath> 
        ///     ...........   
        /// </RibbonControlPathList>
        /// </code>
        /// </example>
        /// </summary>
        /// <returns>Layout XML string</returns>
        private System.Xml.XmlDocument GetLayoutByXml()
        {
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            // The element names and the Customization CLR namespace follow the format the ribbon's
            // DeserializeQuickAccessToolBarItems reads back in RestoreQuickAccessBarLayout.
            System.Xml.XmlElement root = xml.CreateElement("RibbonControlPathList");
            root.SetAttribute("Capacity", "4");
            root.SetAttribute("xmlns", "clr-namespace:ActiproSoftware.Windows.Controls.Ribbon.Customization;assembly=ActiproSoftware.Ribbon.Wpf");
            root.SetAttribute("xmlns:ribbon", "http://schemas.actiprosoftware.com/winfx/xaml/ribbon");

            xml.AppendChild(root);

            foreach (var item in _ribbon.QuickAccessToolBarItems)
            {
                // Items that are not ButtonBase are left out of the saved layout.
                ButtonBase button = item as ButtonBase;

                if (button == null)
                {
                    continue;
                }

                // Only these four ids are saved. Any other button on the toolbar is dropped and
                // will not come back on restore.
                switch (button.Id)
                {
                    case "New":
                        this.AppendChild(xml, root, button.Id, "ribbon:Button");
                        break;
                    case "Open":
                        this.AppendChild(xml, root, button.Id, "ribbon:Button");
                        break;
                    case "Save":
                        this.AppendChild(xml, root, button.Id, "ribbon:Button");
                        break;
                    // This item is a popup button, so its type must match for deserialization to
                    // find it.
                    case "TouchAndMouseMode":
                        this.AppendChild(xml, root, button.Id, "ribbon:PopupButton");
                        break;
                }
            }

            return xml;
        }

        /// <summary>
        /// Create child nodes for serializing QuickAccessToolBarItems.
        /// </summary>
        /// <param name="xml">The xml document.</param>
        /// <param name="root">The root element.</param>
        /// <param name="id">The id.</param>
        /// <param name="type">The type.</param>
        private void AppendChild(System.Xml.XmlDocument xml, System.Xml.XmlElement root, string id, string type)
        {
            System.Xml.XmlElement node0 = xml.CreateElement("RibbonControlPath");
            // Each path points at the common quick access items, so restore looks the id up there.
            node0.SetAttribute("SourceLocation", "RibbonQuickAccessToolBarCommonItems");
            node0.SetAttribute("Capacity", "4");

            System.Xml.XmlElement node1 = xml.CreateElement("RibbonControlPathItem");
            node1.SetAttribute("Id", id);
            // The label is set equal to the id, so the saved label is not localized.
            node1.SetAttribute("Label", id);
            node1.SetAttribute("Type", type);

            node0.AppendChild(node1);
            root.AppendChild(node0);
        }
        #endregion Private Members
    }
}
