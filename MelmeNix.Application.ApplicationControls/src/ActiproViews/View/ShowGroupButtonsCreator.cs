/*
 * Adds check-box buttons to a Show group. A check-box view model is routed by its Name to either
 * the "ShowHideWindow" or the "ShowHideLog" panel, and any other name or item type adds nothing.
 * Each check box's IsChecked is bound two-way to the property that the view model names on its
 * binding element.
 */
using System.Windows.Data;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View
{
    internal class ShowGroupButtonsCreator
    {
        public static void CreateButton(BindableRibbonGroup showGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            if (!(tabGroupItemViewModel is RibbonCheckBoxViewModel ribbonCheckBoxViewModel))
                return;

            // The switch is exact and case-sensitive; for example, "ShowErrorLog" goes to the
            // ShowHideLog panel, while "showerrorlog" or an unlisted name is ignored.
            switch (ribbonCheckBoxViewModel.Name)
            {
                case "ShowNetworkView":
                case "ShowDeviceCatalog":
                case "ShowInfoDialog":
                    CreateShowHideWindowsButton(showGroup, ribbonCheckBoxViewModel);
                    break;
                case "ShowErrorLog":
                case "ShowFdtMonitor":
                    CreateShowHideLogWindowsButton(showGroup, ribbonCheckBoxViewModel);
                    break;
            }
        }

        private static void CreateShowHideWindowsButton(BindableRibbonGroup showGroup, RibbonCheckBoxViewModel ribbonCheckBoxViewModel)
        {
            CreateShowHideButton(showGroup, ribbonCheckBoxViewModel, "ShowHideWindow");
        }

        private static void CreateShowHideLogWindowsButton(BindableRibbonGroup showGroup, RibbonCheckBoxViewModel ribbonCheckBoxViewModel)
        {
            CreateShowHideButton(showGroup, ribbonCheckBoxViewModel, "ShowHideLog");
        }

        private static void CreateShowHideButton(BindableRibbonGroup showGroup, RibbonCheckBoxViewModel ribbonCheckBoxViewModel, string stackPanelName)
        {
            // Both panel names are created by ViewRibbonGroupCreator.CreateShowGroup; if the group
            // lacks the panel, the check box is never created.
            var showHideWindowPanel = StackPanelFinder.Find(showGroup, stackPanelName);
            if (showHideWindowPanel is null)
                return;

            var checkBox = RibbonButtonCreator.CreateCheckBoxButton(ribbonCheckBoxViewModel, "TouchRibbonCheckBox");
            // TwoWay keeps the check box state and the view model's BindingElement/BindingProperty
            // in step in both directions, so toggling the box writes the value back.
            BindingCreator.SetupBinding(ribbonCheckBoxViewModel.BindingElement, ribbonCheckBoxViewModel.BindingProperty, checkBox, "IsChecked", BindingMode.TwoWay);
            // A null FocusVisualStyle means no focus rectangle is drawn when the check box gets
            // keyboard focus.
            checkBox.FocusVisualStyle = null;
            showHideWindowPanel.Children.Add(checkBox);
        }
    }
}
