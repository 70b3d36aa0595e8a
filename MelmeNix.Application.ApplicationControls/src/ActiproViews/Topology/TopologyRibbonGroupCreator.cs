/*
 * Builds the four topology ribbon groups (Nodes, ImportExport, Scanning, Report) and attaches each
 * to a topology tab. Every group is made the same way: a bindable group with two priorities, and
 * one always-small stack panel named for the group. That panel can take an optional CustomStyle
 * binding and is the place the per-group button creators later look up by name. The group's item
 * view models are then handed to the group.
 */
using System.Linq;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology {
    internal class TopologyRibbonGroupCreator {

        /// <summary>
        /// Matching is exact and case-sensitive. A null name falls through to the discard arm and
        /// returns false.
        /// </summary>
        public static bool IsTopologyGroup(string groupName) =>
            groupName switch
            {
                "Nodes" or "ImportExport" or "Scanning" or "Report" => true,
                _ => false
            };

        /// <summary>
        /// Only one branch can match, because each compares the name to a different constant. A
        /// name outside these four adds nothing to the tab, and no error is raised.
        /// </summary>
        public static void CreateGroup(BindableRibbonTab topologyTab, RibbonGroupViewModel ribbonGroupViewModel) {
            if (ribbonGroupViewModel.Name == "Nodes") {
                BindableRibbonGroup topologyNodesGroup = CreateTopologyNodesGroup(ribbonGroupViewModel);
                topologyTab.Items.Add(topologyNodesGroup);
            }
            if (ribbonGroupViewModel.Name == "ImportExport") {
                BindableRibbonGroup topologyNodesGroup = CreateTopologyImportExportGroup(ribbonGroupViewModel);
                topologyTab.Items.Add(topologyNodesGroup);
            }
            if (ribbonGroupViewModel.Name == "Scanning") {
                BindableRibbonGroup topologyScanningGroup = CreateTopologyScanningGroup(ribbonGroupViewModel);
                topologyTab.Items.Add(topologyScanningGroup);
            }
            if (ribbonGroupViewModel.Name == "Report") {
                BindableRibbonGroup topologyScanningGroup = CreateTopologyReportGroup(ribbonGroupViewModel);
                topologyTab.Items.Add(topologyScanningGroup);
            }
        }

        private static BindableRibbonGroup CreateTopologyNodesGroup(RibbonGroupViewModel tabGroupViewModel) =>
            CreateTopologyGroup(tabGroupViewModel, 50, 100, "TopologyNodes");

        private static BindableRibbonGroup CreateTopologyImportExportGroup(RibbonGroupViewModel tabGroupViewModel) =>    
            CreateTopologyGroup(tabGroupViewModel, 40, 90, "TopologyImportExport");

        private static BindableRibbonGroup CreateTopologyScanningGroup(RibbonGroupViewModel tabGroupViewModel) =>
            CreateTopologyGroup(tabGroupViewModel, 30, 80, "TopologyScanning");

        private static BindableRibbonGroup CreateTopologyReportGroup(RibbonGroupViewModel tabGroupViewModel) => 
            CreateTopologyGroup(tabGroupViewModel, 20, 70, "TopologyReport");

        /// <summary>
        /// The stackPanelName is both the panel's name and the key that selects a matching
        /// orientation group. Changing it here breaks the lookup in the matching button creator.
        /// </summary>
        private static BindableRibbonGroup CreateTopologyGroup(RibbonGroupViewModel tabGroupViewModel, 
            int firstGroupPriority, int secondGroupPriority, string stackPanelName) {
            BindableRibbonGroup topologyGroup = RibbonGroupCreator.CreateBindableRibbonGroup(tabGroupViewModel,
                firstGroupPriority, secondGroupPriority);
            var importExportPanel = StackPanelCreator.Create(stackPanelName,StackPanelItemVariantBehavior.AlwaysSmall, "TouchRibbonStackPanel");
            // The Id comparison ignores case, so an orientation group with Id "topologynodes"
            // still styles the TopologyNodes panel. Only the first match is used, and with no
            // match the panel keeps its default style.
            var newStyle = tabGroupViewModel.OrientationGroups.FirstOrDefault(item =>
                stackPanelName.Equals(item.Id, System.StringComparison.OrdinalIgnoreCase));
            if (newStyle != null) {
                BindingCreator.SetupBinding(importExportPanel, BindableStackPanel.CustomStyleProperty,
                    newStyle, "CustomStyle");
            }
            topologyGroup.Items.Add(importExportPanel);
            topologyGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;
            return topologyGroup;
        }
    }
}
