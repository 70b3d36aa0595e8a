/*
 * Places one button from a view model into the TopologyImportExport stack panel of an
 * import/export ribbon group. Items that are not RibbonButtonViewModel instances are ignored, and
 * so are groups where that panel cannot be found. The panel name is the one
 * TopologyRibbonGroupCreator gives the group's panel, so the group must be built before its
 * buttons.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology {
    internal class ImportExportGroupButtonsCreator {
        public static void CreateButton(BindableRibbonGroup importExportGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            StackPanel stackPanel = StackPanelFinder.Find(importExportGroup, "TopologyImportExport");
            if (stackPanel == null) {
                return;
            }

            Button rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchSingleLineButton");
            // Only the ImportFromXml button has its enabled state bound to the view model's
            // IsEnabled; other buttons in this panel get no such binding.
            if (rvmButton.Name == "ImportFromXml") {
                BindingCreator.SetupBinding(rvmButton, System.Windows.UIElement.IsEnabledProperty, ribbonButtonViewModel, "IsEnabled");
            }
            stackPanel.Children.Add(rvmButton);
        }
    }
}
