/*
 * Builds the Topology ribbon tab. BuildTab creates the tab and adds groups in a fixed order: the
 * edit group and the device catalog group, both supplied by the caller, go first and last, and the
 * nodes, import/export, scanning and report groups built here go in between. Each built group gets
 * one vertical orientation group whose id is a local constant, and every button in that group is
 * created with the same id. Button commands come from the injected device commands. Only the
 * import button gets an enable-state adapter, a nested class that ties its enabled state to the
 * project service's IsProjectAvailable and signals whenever the project state changes.
 */
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using System;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    /// <summary>
    /// Tab, group and button view models are made through helpers inherited from
    /// BuildInTabViewModelBuilder, which receives the localization service.
    /// </summary>
    internal  class TopologyTabViewModelBuilder : BuildInTabViewModelBuilder
    {
        private readonly IDeviceCommands _deviceCommands;
        private readonly IProjectService _projectService;

        /// <summary>
        /// The localization service goes only to the base class; this class keeps the device
        /// commands and project service for its own buttons and the import adapter.
        /// </summary>
        public TopologyTabViewModelBuilder(IDeviceCommands deviceCommands, IProjectService projectService, ILocalizeService localizeService) : base(localizeService)
        {
            _deviceCommands = deviceCommands;
            _projectService = projectService;
        }

        /// <summary>
        /// The two groups passed in are added as given, not built here. "TOPOLOGY" is the tab id,
        /// RibbonTab_Text_Topology its text key and "T" its key tip.
        /// </summary>
        public RibbonTabViewModel BuildTab(RibbonGroupViewModel editGroupViewModel, RibbonGroupViewModel deviceCatalogGroupViewModel)
        {
            RibbonTabViewModel tab = CreateTabViewModel("TOPOLOGY", "RibbonTab_Text_Topology", AutomationId.MainPage.Ribbon.RibbonElements.TopologyTab, "T");
            // The edit group comes first in Groups, and the device catalog group is added last,
            // after the report group.
            tab.Groups.Add(editGroupViewModel);

            //Nodes
            RibbonGroupViewModel nodesGroup = CreateNodesGroup();
            tab.Groups.Add(nodesGroup);

            //Import/Export
            RibbonGroupViewModel importExportGroup = CreateImportExportGroup();
            tab.Groups.Add(importExportGroup);

            //Scanning
            RibbonGroupViewModel scanningGroup = CreateScanningGroup();
            tab.Groups.Add(scanningGroup);

            //Report
            RibbonGroupViewModel report = CreateReportGroup();
            tab.Groups.Add(report);

            //Device Catalog
            tab.Groups.Add(deviceCatalogGroupViewModel);

            return tab;
        }

        /// <summary>
        /// Three buttons (sort, expand all and collapse all) share the "TopologyNodes" slot. Each
        /// passes string.Empty right after its 16 pixel image path and takes its command from the
        /// device commands.
        /// </summary>
        private RibbonGroupViewModel CreateNodesGroup()
        {
            const string orientationGroupId = "TopologyNodes";
            // Passes the group id, the label key, then the 16 and 32 pixel image paths, in the
            // same order the other groups below use.
            RibbonGroupViewModel ribbonGroup = CreateGroupViewModel("Nodes", "RibbonGroup_Text_Node",
                "/MelmeNix.Application.Resources;component/Images/Image16/expand_all.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/expand_all.png");
            RibbonGroupOrientationGroup orientationGroup = new RibbonGroupOrientationGroup(orientationGroupId,
                GroupChildrenOrientation.Vertical, false);
            ribbonGroup.OrientationGroups.Add(orientationGroup);
            RibbonGroupItemViewModel buttonViewModel = CreateButtonViewModel("Sort", "DeviceAction_Text_SortChildrenForRibbon", AutomationId.MainPage.Ribbon.Topology.TopologyElements.Sort,
                "SO",
                "DeviceAction_ToolTip_SortChildren", "/MelmeNix.Application.Resources;component/Images/Image16/sort_children.png", string.Empty,
                _deviceCommands.SortChildren, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            buttonViewModel = CreateButtonViewModel("ExpandAll", "DeviceAction_Text_ExpandAll", AutomationId.MainPage.Ribbon.Topology.TopologyElements.ExpandAll,
                "EX",
                "DeviceAction_ToolTip_ExpandAll", "/MelmeNix.Application.Resources;component/Images/Image16/expand_all.png", string.Empty,
                _deviceCommands.ExpandAll, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            buttonViewModel = CreateButtonViewModel("CollapseAll", "DeviceAction_Text_CollapseAll", AutomationId.MainPage.Ribbon.Topology.TopologyElements.CollapseAll,
                "CL", "DeviceAction_ToolTip_CollapseAll", "/MelmeNix.Application.Resources;component/Images/Image16/collapse_all.png", string.Empty,
                _deviceCommands.CollapseAll, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            return ribbonGroup;
        }

        /// <summary>
        /// The small image path is passed as string.Empty here, unlike the other three groups,
        /// which pass an Image16 path.
        /// </summary>
        private RibbonGroupViewModel CreateImportExportGroup()
        {
            const string orientationGroupId = "TopologyImportExport";
            RibbonGroupViewModel ribbonGroup = CreateGroupViewModel("ImportExport", "RibbonGroup_Text_ExportImport",
                string.Empty,
                "/MelmeNix.Application.Resources;component/Images/Image32/import_export.png");
            RibbonGroupOrientationGroup orientationGroup = new RibbonGroupOrientationGroup(orientationGroupId,
                GroupChildrenOrientation.Vertical, false);
            ribbonGroup.OrientationGroups.Add(orientationGroup);
            // A new adapter is made on each call, and it subscribes to the project service's state
            // events as soon as it is constructed.
            IButtonEnableStateAdapter stateAdapter = new ImportFromXmlStateAdapter(_projectService);
            // This overload takes the state adapter as its second argument; the export button
            // below uses the overload without one.
            RibbonGroupItemViewModel buttonViewModel = CreateButtonViewModel("ImportFromXml", stateAdapter, "DeviceAction_Text_ImportFromFile", AutomationId.MainPage.Ribbon.Topology.TopologyElements.ImportFromXML,
                "IM",
                "DeviceAction_Tooltip_ImportFromFile", "/MelmeNix.Application.Resources;component/Images/Image16/XML_import_normal.png", string.Empty,
                _deviceCommands.ImportFromFile, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            buttonViewModel = CreateButtonViewModel("ExportToXml", "DeviceAction_Text_ExportToFile", AutomationId.MainPage.Ribbon.Topology.TopologyElements.ExportToXML, "EP",
                "DeviceAction_Tooltip_ExportToFile", "/MelmeNix.Application.Resources;component/Images/Image16/XML_export_normal.png", string.Empty,
                _deviceCommands.ExportDtmToXml, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            return ribbonGroup;
        }

        /// <summary>
        /// Two buttons share the "TopologyScanning" slot: ScanAndCreate and ScanAndSelect, with key
        /// tips "SC" and "SS".
        /// </summary>
        private RibbonGroupViewModel CreateScanningGroup()
        {
            const string orientationGroupId = "TopologyScanning";
            RibbonGroupViewModel ribbonGroup = CreateGroupViewModel("Scanning", "RibbonGroup_Text_Scanning",
                "/MelmeNix.Application.Resources;component/Images/Image16/scan_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/scan_normal.png");
            RibbonGroupOrientationGroup orientationGroup = new RibbonGroupOrientationGroup(orientationGroupId,
                GroupChildrenOrientation.Vertical, false);
            ribbonGroup.OrientationGroups.Add(orientationGroup);
            RibbonGroupItemViewModel buttonViewModel = CreateButtonViewModel("ScanAndCreate", "DeviceAction_Text_ScanAndCreate", AutomationId.MainPage.Ribbon.Topology.TopologyElements.ScanAndCreate,
                "SC",
                "DeviceAction_Tooltip_ScanAndCreate", "/MelmeNix.Application.Resources;component/Images/Image16/scan_network_normal.png", string.Empty,
                _deviceCommands.ScanAndCreate, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            buttonViewModel = CreateButtonViewModel("ScanAndSelect", "DeviceAction_Text_ScanAndSelect", AutomationId.MainPage.Ribbon.Topology.TopologyElements.ScanAndSelect, "SS",
                "DeviceAction_Tooltip_ScanAndSelect", "/MelmeNix.Application.Resources;component/Images/Image16/live_list_normal.png", string.Empty,
                _deviceCommands.ScanAndSelect, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            return ribbonGroup;
        }

        /// <summary>
        /// Holds the single PDF report button, whose image path lies outside the Image16 folder
        /// used by the other topology buttons.
        /// </summary>
        private RibbonGroupViewModel CreateReportGroup()
        {
            const string orientationGroupId = "TopologyReport";
            RibbonGroupViewModel ribbonGroup = CreateGroupViewModel("Report", "RibbonGroup_Text_Report", "/MelmeNix.Application.Resources;component/Images/Image16/report_profitLoss.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/report_profitLoss.png");
            RibbonGroupOrientationGroup orientationGroup = new RibbonGroupOrientationGroup(orientationGroupId,
                GroupChildrenOrientation.Vertical, false);
            ribbonGroup.OrientationGroups.Add(orientationGroup);
            RibbonGroupItemViewModel buttonViewModel = CreateButtonViewModel("CreatePdfReport", "DeviceAction_Text_CreatePDFReport", AutomationId.MainPage.Ribbon.Topology.TopologyElements.CreatePDFReport,
                "PR",
                "DeviceAction_Tooltip_CreatePDFReport", "/MelmeNix.Application.Resources;component/Images/DocumentPDFXPS16.png", string.Empty,
                _deviceCommands.CreatePdfReport, orientationGroupId);
            ribbonGroup.GroupItems.Add(buttonViewModel);
            return ribbonGroup;
        }

        /// <summary>
        /// Answers the import button's enabled state from the project service, so the button
        /// follows IsProjectAvailable without storing a copy of it.
        /// </summary>
        private sealed class ImportFromXmlStateAdapter : IButtonEnableStateAdapter
        {
            private readonly IProjectService _projectService;

            public ImportFromXmlStateAdapter (IProjectService projectService)
            {
                _projectService = projectService;
                _projectService.Events.ProjectStateChanged += OnProjectStateChanged;

            }

            /// <summary>
            /// Read live on every get. The setter discards any value, so assigning false leaves the
            /// getter unchanged; the value changes only when the project service's availability
            /// changes.
            /// </summary>
            public bool IsEnabled
            {
                get { return _projectService.IsProjectAvailable; }
                set
                {
                }
            }

            /// <summary>
            /// Raised from OnProjectStateChanged so listeners know to read IsEnabled again.
            /// </summary>
            public event EventHandler IsEnabledChanged;

            /// <summary>
            /// Raises IsEnabledChanged on every project state change without comparing old and new
            /// availability, so listeners can get the event when IsEnabled is unchanged. With no
            /// listeners, the null-conditional call does nothing.
            /// </summary>
            private void OnProjectStateChanged(object sender)
            {
                IsEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
