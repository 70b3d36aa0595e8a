/*
 * Saves and restores the main window's docking layout and placement as a small XML document whose
 * root holds DockSiteLayout, WindowState, WindowPosition and WindowSize elements, each keeping its
 * text in a Value attribute. The constructor reads the stored layout setting into a cached
 * document, falling back to a default layout from OEM resources or an embedded resource, and
 * RestoreLayout and ResetLayout replay that cache. GetLayout and StoreLayout build fresh XML from
 * the live window and dock site, while SetLayout applies XML supplied by the caller. A one-time
 * DesktopStarted handler applies the start position, state and size from the command line, falling
 * back to user settings and the window position service.
 */
using System;
using System.Windows;
using System.Xml;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using Microsoft.Practices.Prism.Logging;

namespace MelmeNix.Application.WindowsManagement.Service
{
    using System.ComponentModel.Composition;
    using System.Globalization;
    using MelmeNix.Application.Infrastructure;

    [Export(typeof(ILayoutAccessor))]
    public class WindowsLayoutAccessor : ILayoutAccessor
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <param name="dockSiteHelper">The dockSite helper.</param>
        /// <param name="desktopFrameManager">The desktop frame manager.</param>
        /// <param name="oemResources">The OEM resources.</param>
        /// <param name="windowsManagerService">The windows manager service.</param>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="windowPositionService">The window position service.</param>
        [ImportingConstructor]
        public WindowsLayoutAccessor(ILayoutSettings layoutSettings,
                                                IDockSiteHelper dockSiteHelper,
                                                IDesktopFrameManager desktopFrameManager,
                                                IOEMResources oemResources,
                                                IWindowsManagerService windowsManagerService,
                                                IUserSettings userSettings,
                                                IWindowPositionService windowPositionService)
        {
            _layoutSettings = layoutSettings;
            _dockSiteHelper = dockSiteHelper;
            _desktopFrameManager = desktopFrameManager;
            _oemResources = oemResources;
            _userSettings = userSettings;
            _windowsManagerService = windowsManagerService;
            _windowPositionService = windowPositionService;

            // The handler unsubscribes itself after it has handled startup arguments, so startup
            // placement is applied at most once per instance.
            _desktopFrameManager.DesktopStarted += DesktopFrameManagerOnDesktopStarted;

            // Running the load here means _storedLayoutXml is set before any public method can use
            // it. It captures the setting as it is now; later StoreLayout calls change the setting
            // but not this cached document.
            LoadLayoutXml();
        }
        #endregion

        #region ILayoutAccessor

        #region Member

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return "WindowsLayoutAccessor";
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Restores the current layout.
        /// </summary>
        public void RestoreLayout()
        {
            // Only the dock site part of the cached document is applied; window state, size and
            // position are left as they are.
            SetDockSiteLayout(_storedLayoutXml);
        }

        /// <summary>
        /// Store current layout.
        /// </summary>
        public void StoreLayout()
        {
            // Without a main window nothing is captured, and the previously stored setting is
            // kept.
            if (_desktopFrameManager.MainWindow == null)
            {
                return;
            }

            Window mainWindow = _desktopFrameManager.MainWindow.Window;

            // Overwrites the whole setting with the serialized layout built by GetCurrentLayout.
            _layoutSettings.WindowsLayoutSetting = GetCurrentLayout(mainWindow);
        }

        /// <summary>
        /// Gets the current layout.
        /// </summary>
        /// <returns>Return the current layout.</returns>
        public string GetLayout()
        {
            if (_desktopFrameManager.MainWindow == null)
            {
                return String.Empty;
            }

            Window mainWindow = _desktopFrameManager.MainWindow.Window;

            return GetCurrentLayout(mainWindow);
        }

        /// <summary>
        /// Set a new layout.
        /// </summary>
        /// <param name="newLayout">The new layout.</param>
        /// <example>
        /// <![CDATA[
        /// Call with a layout:
        /// <WindowsLayoutSettingRoot>
        ///    <DockSiteLayout Value=" "/>
        ///    <WindowState Value="Maximized"/>
        ///  </WindowsLayoutSettingRoot>
        /// ]]>
        /// </example>
        public void SetLayout(string newLayout)
        {
            // A null or empty layout leaves the current layout unchanged.
            if (String.IsNullOrEmpty(newLayout))
            {
                return;
            }

            var layoutXml = new XmlDocument();           
            try
            {
                layoutXml.LoadXml(newLayout);
            }
            catch (XmlException)
            {
                // Malformed input is replaced by the default layout, preferring the OEM resource
                // over the embedded file. The default itself is loaded without a guard, so
                // malformed default XML throws out of SetLayout.
                string defaultXml = _oemResources.GetString("DefaultWindowsLayout");
                if(String.IsNullOrEmpty(defaultXml))
                {
                    defaultXml = EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout.DefaultWindowsLayout.config");
                }
                layoutXml.LoadXml(defaultXml);
            }

            

            // The dock site layout is applied before the window's state, size and position.
            SetDockSiteLayout(layoutXml);

            // When the user chose to start maximized, the WindowState stored in the XML is
            // ignored.
            bool isMaximizeWindow = _userSettings.IsStartUpMaximized;

            SetWindowLayout(layoutXml, isMaximizeWindow);
        }

        /// <summary>
        /// Reset the layout.
        /// </summary>
        public void ResetLayout()
        {
            // Clearing the setting first makes LoadLayoutXml fall back to the default layout. It
            // also makes SetWindowLayout skip any stored position and centre the window.
            _layoutSettings.WindowsLayoutSetting = String.Empty;
            LoadLayoutXml();
            ResetDockSiteLayout();
            ResetWindowLayout();
        }
        #endregion

        #endregion

        #region Property
#pragma warning disable CA1303 // Do not pass literals as localized parameters
        /// <summary>
        /// These element and attribute names are used both when writing layouts in GetCurrentLayout
        /// and when reading them in GetSettingByKey, so a rename must keep them in step.
        /// </summary>
        private const string DockSiteKey = "DockSiteLayout";
        private const string WindowStateKey = "WindowState";
        private const string WindowPositionKey = "WindowPosition";
        private const string WindowSizeKey = "WindowSize";
        private const string ValueKey = "Value";
#pragma warning restore CA1303 // Do not pass literals as localized parameters

        /// <summary>
        /// Assumes the main window exists; it is used only by the startup handlers, which run after
        /// the desktop has started.
        /// </summary>
        private Window MainWindow
        {
            get { return _desktopFrameManager.MainWindow.Window; }
        }
        
        #endregion

        #region Fields
        private readonly IDockSiteHelper _dockSiteHelper;
        private readonly ILayoutSettings _layoutSettings;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IUserSettings _userSettings;
        private readonly IWindowPositionService _windowPositionService;
        private XmlDocument _storedLayoutXml;
        private readonly IOEMResources _oemResources;
        
        #endregion

        #region Methods

        #region Private Method

        /// <summary>
        /// Loads the layout XML.
        /// </summary>
        private void LoadLayoutXml()
        {
            // The setting is read once per load, at construction and on ResetLayout.
            string storedLayout = _layoutSettings.WindowsLayoutSetting;

            string defaultXml = _oemResources.GetString("DefaultWindowsLayout");
            if (String.IsNullOrEmpty(defaultXml))
            {
                defaultXml = EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout.DefaultWindowsLayout.config");
            }

            _storedLayoutXml = new XmlDocument();
            // No stored layout: the cached document is the default layout.
            if (String.IsNullOrEmpty(storedLayout))
            {
                _storedLayoutXml.LoadXml(defaultXml);
            }
            else
            {
                try
                {
                    _storedLayoutXml.LoadXml(storedLayout);
                }
                catch (XmlException)
                {
                    // An unreadable stored layout is cleared, so it is not parsed again and later
                    // position checks treat it as absent.
                    _layoutSettings.WindowsLayoutSetting = String.Empty;
                    _storedLayoutXml.LoadXml(defaultXml);
                }
            }
        }

        /// <summary>
        /// Get setting by key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="layoutXml">The current layout.</param>
        /// <returns>Return the setting corresponding to the key.</returns>
        private string GetSettingByKey(string key, XmlDocument layoutXml)
        {
            if (layoutXml == null)
            {
                return String.Empty;
            }

            if (layoutXml.DocumentElement == null)
            {
                return String.Empty;
            }

            // The key is evaluated as an XPath relative to the root, so it matches a direct child
            // element by name; only the first match is used.
            XmlNode keyNode = layoutXml.DocumentElement.SelectSingleNode(key);

            if (keyNode != null && keyNode.Attributes != null)
            {
                return keyNode.Attributes[ValueKey].Value;
            }

            // A missing document, root or element gives an empty string, which callers treat as no
            // setting.
            return String.Empty;
        }

        /// <summary>
        /// Rests the dock site layout.
        /// </summary>
        private void ResetDockSiteLayout()
        {
            SetDockSiteLayout(_storedLayoutXml);

            // After the cached dock layout is applied, the windows manager sorts the tool windows.
            _windowsManagerService.SortToolWindows();
        }

        /// <summary>
        /// Sets the dock site layout.
        /// </summary>
        /// <param name="layoutXml">The layout XML.</param>
        private void SetDockSiteLayout(XmlDocument layoutXml)
        {
            string dockSiteLayout = GetSettingByKey(DockSiteKey, layoutXml);

            // An empty or missing DockSiteLayout value leaves the dock site as it is.
            if (String.IsNullOrEmpty(dockSiteLayout))
            {
                return;
            }

            _dockSiteHelper.SetLayout(dockSiteLayout);
        }

        /// <summary>
        /// Sets the window layout.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="isMaximizeWindow">Is maximize window.</param>
        private void SetWindowLayout(XmlDocument xmlDocument, bool isMaximizeWindow = false)
        {
            // The main window is dereferenced without a null check, so a main window must already
            // exist.
            Window window = _desktopFrameManager.MainWindow.Window;

            WindowState windowState;
            if (isMaximizeWindow)
            {
                windowState = WindowState.Maximized;
            }
            else
            {
                // A missing element yields an empty string, TryParse fails and the state becomes
                // Normal. TryParse also accepts numeric text such as "2".
                var result = Enum.TryParse(GetSettingByKey(WindowStateKey, xmlDocument), out windowState);
                if (!result)
                {
                    windowState = WindowState.Normal;
                }                
            }

            window.WindowState = windowState;

            // A maximized window keeps its restore bounds, so the size and position steps are
            // skipped.
            if (windowState == WindowState.Maximized)
            {
                return;
            }

            string windowSize = GetSettingByKey(WindowSizeKey, xmlDocument);
            if (!String.IsNullOrEmpty(windowSize))
            {
                // Size.Parse reads the invariant-culture form written by GetCurrentLayout, for
                // example "1200,800".
                Size size = Size.Parse(windowSize);
                window.Width = size.Width;
                window.Height = size.Height;
            }

            // The stored position is used only while the layout setting is non-empty; this checks
            // the setting, not the XML passed to SetLayout. After ResetLayout clears the setting,
            // the window is always centred.
            if (!String.IsNullOrEmpty(_layoutSettings.WindowsLayoutSetting))
            {
                string windowPosition = GetSettingByKey(WindowPositionKey, xmlDocument);
                if (!String.IsNullOrEmpty(windowPosition))
                {
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    Point point = Point.Parse(windowPosition);
                    window.Left = point.X;
                    window.Top = point.Y;
                    return;
                }
            }


            // Centres on the work area. Example: work area 1920 by 1040 with a 1200 by 800 window
            // gives Left 360 and Top 120.
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Left = (SystemParameters.WorkArea.Width - window.Width)/2;
            window.Top = (SystemParameters.WorkArea.Height - window.Height)/2;
        }

        /// <summary>
        /// Resets the window layout.
        /// </summary>
        private void ResetWindowLayout()
        {
            SetWindowLayout(_storedLayoutXml);
        }

        /// <summary>
        /// Desktoped the frame manager on desktop started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DesktopFrameManagerOnDesktopStarted(object sender, EventArgs eventArgs)
        {
            var windowStartupArgs = eventArgs as WindowStartupArgs;
            // For any other event args type the handler returns before unsubscribing, so it stays
            // attached for the next DesktopStarted.
            if (windowStartupArgs == null)
            {
                return;
            }

            // Position, state and size each use the command-line value when one is given, and the
            // saved or user setting otherwise.
            UpdateWindowStartPosition(windowStartupArgs.CommandLineArgs);

            UpdateWindowStartupState(windowStartupArgs.CommandLineArgs);

            UpdateWindowStartupSize(windowStartupArgs.CommandLineArgs);            

            // Detaching here makes the startup placement run only once.
            _desktopFrameManager.DesktopStarted -= DesktopFrameManagerOnDesktopStarted;
        }
        #endregion


        #region Public Method
        /// <summary>
        /// Get the current layout of the window.
        /// </summary>
        /// <param name="window">The window.</param>
        private string GetCurrentLayout(Window window)
        {
            // A null window produces an empty string instead of XML.
            if (window == null)
            {
                return String.Empty;
            }

            var storeLayoutXml = new XmlDocument();

            // The root name matches the format that SetLayout accepts; GetSettingByKey reads only
            // its direct children.
            XmlElement newElement = storeLayoutXml.CreateElement("WindowsLayoutSettingRoot");
            storeLayoutXml.AppendChild(newElement);


            XmlElement dockSiteElement = storeLayoutXml.CreateElement(DockSiteKey);
            // The dock site layout string is stored as an attribute value, so the XML writer
            // escapes it and LoadXml restores it unchanged.
            dockSiteElement.SetAttribute(ValueKey, _dockSiteHelper.GetLayoutString());
            newElement.AppendChild(dockSiteElement);

            XmlElement windowStateElement = storeLayoutXml.CreateElement(WindowStateKey);
            windowStateElement.SetAttribute(ValueKey, window.WindowState.ToString());
            newElement.AppendChild(windowStateElement);

            XmlElement windowPoint = storeLayoutXml.CreateElement(WindowPositionKey);
            // Invariant culture keeps the text readable by Point.Parse whatever the user's
            // culture. Example: Left 100.5 and Top 20 become "100.5,20".
            windowPoint.SetAttribute(ValueKey, new Point(window.Left, window.Top).ToString(CultureInfo.InvariantCulture));
            newElement.AppendChild(windowPoint);

            XmlElement windwoSize = storeLayoutXml.CreateElement(WindowSizeKey);
            // Stores the window's Width and Height properties, not its actual rendered size.
            windwoSize.SetAttribute(ValueKey, new Size(window.Width, window.Height).ToString(CultureInfo.InvariantCulture));
            newElement.AppendChild(windwoSize);
            
            // OuterXml gives the root element without an XML declaration.
            return storeLayoutXml.OuterXml;
        }

        /// <summary>
        /// Updates the window's saved style size.
        /// </summary>
        private void UpdateWindowSavedStyleSize()
        {
            // Delegates to the window position service when no size comes from the command line.
            _windowPositionService.SetMainWindowStartupSize();
        }

        /// <summary>
        /// Updates the window's saved style position.
        /// </summary>
        private void UpdateWindowSavedStylePosition()
        {
            // Delegates to the window position service when no position comes from the command
            // line.
            _windowPositionService.SetMainWindowStartupPosition();
        }

        /// <summary>
        /// Updates the start position of the window.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        private void UpdateWindowStartPosition(CommandLineArgs args)
        {
            // Both coordinates must be non-zero. A Left of 0 with a Top of 200 is treated as not
            // given and falls back to the saved position.
            if (!args.WindowStartupLeft.Equals(0) && !args.WindowStartupTop.Equals(0))
            {
                MainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                MainWindow.Left = args.WindowStartupLeft;
                MainWindow.Top = args.WindowStartupTop;
            }
            else
            {
                UpdateWindowSavedStylePosition();
            }
        }

        /// <summary>
        /// Updates the start up size of the window.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        private void UpdateWindowStartupSize(CommandLineArgs args)
        {
            // A (0,0) size means no size was given. A size such as 1024 by 0 differs from (0,0)
            // and is applied as given.
            if (args.WindowSize != new Size(0, 0))
            {
                MainWindow.Width = args.WindowSize.Width;
                MainWindow.Height = args.WindowSize.Height;
            }
            else
            {
                UpdateWindowSavedStyleSize();
            }
        }

        /// <summary>
        /// Updates the start up state of the window.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        private void UpdateWindowStartupState(CommandLineArgs args)
        {
            // Precedence: Maximized from the command line, then IsStartUpMaximized, then a
            // WindowStartupState of "Maximized". No branch sets another state, so otherwise the
            // window keeps its current state.
            if (args.WindowState == WindowState.Maximized)
            {
                MainWindow.WindowState = args.WindowState;
            }
            else
            {
                if (_userSettings.IsStartUpMaximized)
                {
                    MainWindow.WindowState = WindowState.Maximized;
                }
                else
                {
                    if (_userSettings.WindowStartupState == WindowState.Maximized.ToString())
                    {
                        MainWindow.WindowState = WindowState.Maximized;
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
