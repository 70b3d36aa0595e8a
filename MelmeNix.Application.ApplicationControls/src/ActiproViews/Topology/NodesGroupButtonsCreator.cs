/*
 * Turns a ribbon button view model into a button in the TopologyNodes stack panel of a Nodes
 * group. Non-button items and groups without that panel are skipped silently, so the group must be
 * built first.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology {
    internal class NodesGroupButtonsCreator {
        public static void CreateButton(BindableRibbonGroup nodesGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            // The panel name must match the name TopologyRibbonGroupCreator passes when it creates
            // the Nodes group's panel. A null result means the button is not added anywhere.
            StackPanel stackPanelNodes = StackPanelFinder.Find(nodesGroup, "TopologyNodes");
            if (stackPanelNodes == null) {
                return;
            }

            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel);
            stackPanelNodes.Children.Add(rvmButton);
        }
    }
}
