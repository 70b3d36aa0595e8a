/*
 * Turns a ribbon button view model into a button in the TopologyReport stack panel of a Report
 * group. It returns without adding anything when the item is not a button view model or the panel
 * is absent.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology {
    internal class ReportGroupButtonsCreator {
        public static void CreateButton(BindableRibbonGroup topologyReportGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            // This lookup relies on CreateTopologyReportGroup having added the panel under the
            // same name. Otherwise the button is dropped.
            StackPanel stackPanelReport = StackPanelFinder.Find(topologyReportGroup, "TopologyReport");
            if (stackPanelReport == null) {
                return;
            }


            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel);
            stackPanelReport.Children.Add(rvmButton);
        }
    }
}
