/*
 * Builds a context menu that lists the docking windows reported as documents by the
 * windows-manager service, skipping null and collapsed ones, and opens it at once. Picking an
 * entry activates that window. Then, if a project with an active node exists, it records the
 * window as the active node's last activated window and sets two last-click flags on the windows
 * manager. The general info tool window and the device catalog tool window each get their own flag
 * value; a DTM document of the active node clears both. The class is exported as a shared MEF
 * part, so one instance serves every importer.
 */
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNix.Application.WindowsManagement.Service
{
    /// <summary>
    /// A class responsible to build documents list menu item and handle Show menu action when 
    /// user clicks 'Documents List' popup menu.
    /// </summary>
    [Export(typeof(IDocumentsListMenuItemBuilder))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DocumentsListMenuItemBuilder : IDocumentsListMenuItemBuilder
    {
        #region Constructors

        [ImportingConstructor]
        public DocumentsListMenuItemBuilder(
            IWindowsManagerService windowsManagerService,
            IResourceService resourceService,
            IFdtProject fdtProject)
        {
            _windowsManagerService = windowsManagerService;
            _resourceService = resourceService;
            _fdtProject = fdtProject;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new menu is built on every call and opened by setting IsOpen; no reference to it is
        /// kept in a field.
        /// </summary>
        public void ShowDocumentsListMenuItem()
        {
            var contextMenu = BuildContextMenu();
            contextMenu.IsOpen = true;
        }

        private ContextMenu BuildContextMenu()
        {
            var contextMenu = new ContextMenu();
          
            // The font comes from the OEM resources under a fixed key, so the popup uses the same
            // font family as the rest of the application.
            contextMenu.FontFamily = (FontFamily)Infrastructure.Service.OEMResourcesManager.Current.GetObject("ApplicationFontFamily");

            var windows = _windowsManagerService.Documents;
            // Documents is cast to ReadOnlyCollection<DockingWindow> so its items can be
            // enumerated as docking windows.
            foreach (DockingWindow dw in (ReadOnlyCollection<DockingWindow>)windows)
            {
                // The loop-local copy is what the command lambda captures, so each menu item
                // activates its own window.
                var currentDockingWindow = dw;
                if (currentDockingWindow != null && currentDockingWindow.Visibility != System.Windows.Visibility.Collapsed)
                {
                    // The DelegateCommand parameter is ignored and the captured window is used
                    // instead. The style is looked up by key, and `as` yields null when the
                    // resource is missing or not a Style, which leaves the default menu item look.
                    contextMenu.Items.Add(new MenuItem() { Header = currentDockingWindow.Title, Command = new Microsoft.Practices.Prism.Commands.DelegateCommand<DockingWindow>((e) => { ActiveSelectWindow(currentDockingWindow); }), Style = _resourceService.GetResourceByKey("CustomMenuItemStyle") as System.Windows.Style });
                }
            }
            return contextMenu;
        }

        /// <summary>
        /// When trigger 'Documents List' popup menu, use this function to
        /// active the point document and handle some singleton document.
        /// </summary>
        /// <param name="window"></param>
        private void ActiveSelectWindow(DockingWindow window)
        {
            // Activation comes before any project checks, so the chosen window is brought forward
            // even when there is no project or active node to record it on.
            window.Activate(true);

            // Without a project or an active node there is nowhere to store the last activated
            // window id, so only the activation above takes effect.
            if (_fdtProject == null)
            {
                return;
            }

            if (_fdtProject.ActiveNode==null)
            {
                return;
            }

            // The general info tool window is matched by UniqueId and marks general info as the
            // last click, clearing the device catalogue flag.
            var generalInfoUniqueId = _windowsManagerService.GeneralInfoToolWindow.ToolWindow.UniqueId;
            if (window.UniqueId == generalInfoUniqueId)
            {
                _windowsManagerService.LastClickDeviceCatalogue = false;
                _windowsManagerService.LastClickGeneralInfo = true;
                _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = window.UniqueId;
                return;
            }

            // The device catalog tool window gets the mirror image of the flags: catalogue set,
            // general info cleared.
            var deviceCatalogUniqueId = _windowsManagerService.DeviceCatalogToolWindow.ToolWindow.UniqueId;
            if (window.UniqueId == deviceCatalogUniqueId)
            {
                _windowsManagerService.LastClickDeviceCatalogue = true;
                _windowsManagerService.LastClickGeneralInfo = false;
                _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = window.UniqueId;
                return;
            }

            // Any other window counts only if it is a DtmDocumentWindow of the active node's DTM.
            // A document of another device is activated, but the flags and the stored id stay
            // unchanged.
            var dtmDocument = window as DtmDocumentWindow;
            if (dtmDocument == null)
            {
                return;
            }

            if (dtmDocument.DtmId != _fdtProject.ActiveNode.DtmId)
            {
                return;
            }

            // A matching DTM document clears both tool-window flags and becomes the node's last
            // activated window.
            _windowsManagerService.LastClickDeviceCatalogue = false;
            _windowsManagerService.LastClickGeneralInfo = false;
            _fdtProject.ActiveNode.LastActivedDockingWindowUniqueId = dtmDocument.UniqueId;
        }

        #endregion Methods

        #region Fields

        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IResourceService _resourceService;
        private readonly IFdtProject _fdtProject;

        #endregion Fields
    }
}
