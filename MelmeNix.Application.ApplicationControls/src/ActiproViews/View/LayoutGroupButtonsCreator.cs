/*
 * Puts an icon-only button for a button view model into the "WindowsLayout" panel of a layout
 * group. Other item types, or a group without that panel, leave the group unchanged.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View
{
    internal class LayoutGroupButtonsCreator
    {
        public static void CreateButton(BindableRibbonGroup layoutGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel))
                return;

            // The panel name must match the one ViewRibbonGroupCreator.CreateLayoutGroup gives its
            // panel; if it does not, nothing is added.
            var targetLayout = StackPanelFinder.Find(layoutGroup, "WindowsLayout");
            if (targetLayout is null)
                return;

            var layoutButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchOnlyIconButton");
            targetLayout.Children.Add(layoutButton);
        }
    }
}
