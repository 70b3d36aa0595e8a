/*
 * Turns a ribbon button view model into a button in the Workspace stack panel of a workspace
 * group. Items that are not button view models, and groups lacking that panel, are skipped without
 * error.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View {
    internal class WorkspaceGroupButtonsCreator {
        public static void CreateButton(BindableRibbonGroup workspaceGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            // A null result means the group has no panel named Workspace. The button is then
            // dropped.
            StackPanel stackPanelWorkspace = StackPanelFinder.Find(workspaceGroup, "Workspace");
            if (stackPanelWorkspace == null) {
                return;
            }

            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel);
            stackPanelWorkspace.Children.Add(rvmButton);
        }
    }
}
