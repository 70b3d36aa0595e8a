using ActiproSoftware.Windows.Controls.Docking;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Windows manager interface
    /// </summary>
    public interface IWindowsManagerService
    {
        /// <summary>
        /// Follows the Actipro docking events and adds events for workspace layout changes and the
        /// default DTM UI.
        /// </summary>
        event EventHandler<DockingWindowPropertyChangedEventArgs> ActiveWindowChanged;

        event EventHandler<DockingWindowStateChangedEventArgs> DockSiteWindowStateChanged;

        event EventHandler<DockingWindowEventArgs> DockSiteWindowClosed;

        event EventHandler<DocumentWindowLayoutChangedEventArgs> WorkSpaceWindowsLayoutChanged;

        event EventHandler DefaultDtmUiOpened;

        /// <summary>
        /// Gets all document windows including DTM document windows and non DTM document windows
        /// </summary>
        ReadOnlyDockingWindowCollection Documents { get; }

        /// <summary>
        /// Settable flag telling whether the start view can be reached.
        /// </summary>
        bool CanGoToStartView {get;set;}

        /// <summary>
        /// Gets eventAggregator
        /// </summary>
        /// <remarks>Introduced for using EventAggregator in OEM</remarks>
        IEventAggregator EventAggregator { get; }

        /// <summary>
        /// Gets dock site helper.
        /// </summary>
        IDockSiteHelper DockSiteHelper { get; }

        /// <summary>
        /// The tool window that is currently active.
        /// </summary>
        IToolWindow ActiveWindow { get; }

        /// <summary>
        /// Close all DTM UI window.
        /// </summary>
        void CloseAllDtmUiWindows();

        /// <summary>
        /// Close Device Related opened windows
        /// Multiple Instances Type DTMUIs in both Single Device or Full System Scenario are more cared.
        /// </summary>
        /// <param name="deviceId">The DeviceId</param>
        void CloseDeviceReleatedWindows(string deviceId);

        IToolWindow NetWorkToolWindow { get; }

        IToolWindow MonitorToolWindow { get; }

        IToolWindow ErrorLogToolWindow { get; }

        IToolWindow DeviceCatalogToolWindow { get; }

        IToolWindow GeneralInfoToolWindow { get; }

        IList<DocumentWindow> DocumentWindows { get; }

        /// <summary>
        /// Gets or sets the managed dock site
        /// </summary>
        DockSite DockSite { get; set; }

        /// <summary>
        /// Add a DTM dock window to the dock site
        /// </summary>
        /// <param name="dtmDocumentWindow">DTM dock window</param>
        void AddDtmDocumentWindow(DtmDocumentWindow dtmDocumentWindow);

        void HideAllFloatingWindows();

        void ShowAllFloatingWindows();

        /// <summary>
        /// Creates a DTM document window. It is placed on the dock site through
        /// AddDtmDocumentWindow.
        /// </summary>
        DtmDocumentWindow CreateDtmDocumentWindow();

        void CloseApplicationMenu();

        void OpenApplicationMenu();

        /// <summary>
        /// Opens the application menu on the given backstage tab.
        /// </summary>
        void OpenApplicationMenu(BackstageTabs tab);

        void CascadeWindow();

        void TileWindowHorizontally();

        void TileWindowVertically();

        /// <summary>
        /// Sort all main window
        /// </summary>
        int SortToolWindows();

        /// <summary>
        /// Remember whether the device catalogue or the general info window was clicked last.
        /// </summary>
        bool LastClickDeviceCatalogue { get; set; }

        bool LastClickGeneralInfo { get; set; }

        /// <summary>
        /// Lets callers raise DefaultDtmUiOpened themselves.
        /// </summary>
        void RaiseDefaultDtmUiOpened();
    }
}
