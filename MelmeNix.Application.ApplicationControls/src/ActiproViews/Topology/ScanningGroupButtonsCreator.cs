/*
 * Turns a ribbon button view model into a button in the TopologyScanning stack panel of a Scanning
 * group. Non-button items and groups missing that panel are ignored.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology {
    internal class ScanningGroupButtonsCreator {
        public static void CreateButton(BindableRibbonGroup topologyScanningGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            StackPanel stackPanelScanning = StackPanelFinder.Find(topologyScanningGroup, "TopologyScanning");
            if (stackPanelScanning == null) {
                return;
            }

            // Unlike the Nodes and Report creators, this one passes the TouchSingleLineButton
            // style key, which it shares with the import/export buttons.
            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchSingleLineButton");
            stackPanelScanning.Children.Add(rvmButton);
        }
    }
}
