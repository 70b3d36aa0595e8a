/*
 * Decides whether a ribbon button name belongs to a fixed set of built-in buttons, and routes a
 * ribbon group to the creator that fills it. The two static methods are independent lookups.
 * IsBuildInButton tests button names. Create switches on the group's Name and passes the group and
 * its item view model unchanged to that creator's CreateButton. Both compare exact, case-sensitive
 * strings, so a name that differs in spelling or case takes the default path.
 */
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Common;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Device;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// Holds no state; both members are static, so calls need no instance and no set order.
    /// </summary>
    internal class BuildInButtonsCreator
    {
        /// <summary>
        /// Returns true only for the names listed in the cases below. Any other value, including
        /// null or an empty string, reaches default and returns false. For example, "Connect" gives
        /// true, but "connect" gives false because the match is case-sensitive.
        /// </summary>
        public static bool IsBuildInButton(string buttonName)
        {
            // The comment lines between cases are labels only. Every case falls through to the one
            // return true, so how the names are grouped or ordered does not change the result.
            switch (buttonName)
            {
                //eDTM
                case "CutSelectedNode":
                case "CopySelectedNode":
                // Matched exactly as spelled here, so a caller must pass this same spelling to get
                // true.
                case "PastSelectedNode":

                case "AddDevice":
                case "DeleteSelectedNode":
                case "Rename":
                case "UpdateCatalog":
                case "FilterOnAllowed":

                case "ShowDtmInfo":
                case "ExportDeviceIdentInfo":

                //DeviceFunction
                case "Connect":
                case "Disconnect":
                case "LoadFromDevice":
                case "StoreToDevice":
                case "OfflineUI":
                case "OnlineUI":
                case "ConfigurationUI":
                case "ObserveUI":
                case "CompareUI":
                case "DiagnosisUI":
                case "ChannelFunctions":
                case "AdditionalFunctions":

                //Catalogue
                case "Sort":
                case "ExpandAll":
                case "CollapseAll":

                //Node
                case "ImportFromXml":
                case "ExportToXml":

                //Scanning
                case "ScanAndCreate":
                case "ScanAndSelect":

                //Report
                case "CreatePdfReport":

                //Show
                case "ShowNetworkView":
                case "ShowDeviceCatalog":
                case "ShowInfoDialog":
                case "ShowErrorLog":
                case "ShowFdtMonitor":

                //Window
                case "SingleTabGroup":
                case "TileHorizontally":
                case "TileVertically":
                case "CloseDockingWindow":
                case "AutoHideWindow":
                case "IncreaseWidth":
                case "DecreaseWidth":
                case "IncreaseHeight":
                case "DecreaseHeight":
                case "ShowSelectDeviceUiOnly":
                case "CloseAllDeviceWindows":

                //Workspace
                case "SaveLayout":
                case "ResetLayout":
                    // Shared exit for every listed name above.
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks one creator by tabGroup.Name and hands it both arguments unchanged; the view model
        /// is not inspected here. tabGroup is dereferenced at once, so it must not be null.
        /// </summary>
        public static void Create(BindableRibbonGroup tabGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // These keys are group names and are unrelated to the button names in IsBuildInButton.
            // There is no default branch, so a name that matches no case leaves the group
            // unchanged and raises no error.
            switch (tabGroup.Name)
            {
                //Page Edit
                case "Edit":
                    EditGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                //Page "Device"
                case "DeviceOperations":
                    DeviceOpGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "DeviceFunctions":
                    DeviceFunctionButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "DeviceCatalogue":
                    DeviceCatalogGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                //Page "Topology"
                case "Nodes":
                    NodesGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "ImportExport":
                    ImportExportGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "Scanning":
                    ScanningGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "Report":
                    ReportGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                //Page "View"
                case "Show":
                    ShowGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "Window":
                    WindowGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "Workspace":
                    WorkspaceGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;

                case "Layout":
                    LayoutGroupButtonsCreator.CreateButton(tabGroup, tabGroupItemViewModel);
                    break;
            }
        }
    }
}
