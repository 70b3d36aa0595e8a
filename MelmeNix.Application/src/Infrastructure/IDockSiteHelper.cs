using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Media;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Dock site manager interface
    /// </summary>
    public interface IDockSiteHelper
    {
        /// <summary>
        /// Carries the old and new window of the change, following the Actipro property-changed
        /// arguments.
        /// </summary>
        event EventHandler<DockingWindowPropertyChangedEventArgs> LastActiveDocumentChanged;

        event EventHandler<DockingWindowPropertyChangedEventArgs> WindowActivated;

        event EventHandler<DockingWindowStateChangedEventArgs> WindowStateChanged;

        event EventHandler<DockingWindowEventArgs> WindowClosed;

        /// <summary>
        /// Plain EventHandler, so subscribers get no window. The name says it fires when the new
        /// active value is null.
        /// </summary>
        event EventHandler NewValueIsNullActiveChanged;

        event EventHandler IsApplicationMenuOpenChanged;

        /// <summary>
        /// Dtm document windows and those documents which don't belong to Dtm
        /// </summary>
        ReadOnlyDockingWindowCollection Documents { get; }

        /// <summary>
        /// Tool windows (NetworkView, DeviceCatalogue, GeneralInfo, Monitor, ErrorLog)
        /// </summary>
        IList<ToolWindow> ToolWindows { get; }

        /// <summary>
        /// Dtm document windows which are opened by NetworkView, DeviceCatalogue, GeneralInfo, Monitor, ErrorLog
        /// </summary>
        IList<DocumentWindow> DocumentWindows { get; }

        /// <summary>
        /// Lets callers turn LastActiveDocumentChanged notifications on or off, for example while
        /// documents are moved in bulk.
        /// </summary>
        bool CanRaiseLastActiveDocumentChanged { get; set; }

        bool IsApplicationMenuOpen { get; set; }

        void SelectTabInApplicationMenu(BackstageTabs tab);

        void SwitchToTabbedMdi();

        void CascadeDocuments();

        void TileDocumentsHorizontally();

        void TileDocumentsVertically();

        /// <summary>
        /// get or set visibility of TabbedMdiHost
        /// </summary>
        Visibility TabbedMdiHostVisibility { get; set; }

        /// <summary>
        /// Must run before the layout and docking members are used, because it hands in the Actipro
        /// controls they operate on.
        /// </summary>
        void Initialize(Ribbon ribbon, DockSite mainDockSite, TabbedMdiHost mainTabbedMdiHost, TabbedMdiContainer mainTabbedMdiContainer);

        /// <summary>
        /// Takes a layout string, presumably one produced by GetLayoutString, so the two calls are
        /// meant to round-trip.
        /// </summary>
        void SetLayout(string layout);

        string GetQuickAccessBarLayout();

        /// <summary>
        /// Takes a string in the form returned by GetQuickAccessBarLayout.
        /// </summary>
        void RestoreQuickAccessBarLayout(string quickAccessBarLayout);

        void ResetUseLayoutRounding();

        string GetLayoutString();

        /// <summary>
        /// Docks the tool window at the outer dock site on the given side.
        /// </summary>
        void DockToDockSiteWithSpecifyDirection(ActiproSoftware.Windows.Controls.Docking.ToolWindow toolWindow, ActiproSoftware.Windows.Controls.Docking.Direction direction);

        /// <summary>
        /// Docks the tool window on the given side of the tabbed MDI container rather than the
        /// outer dock site.
        /// </summary>
        void DockToTabbedMdiContainerWithSpecifyDirection(ActiproSoftware.Windows.Controls.Docking.ToolWindow toolWindow, ActiproSoftware.Windows.Controls.Docking.Direction direction);
    }
}
