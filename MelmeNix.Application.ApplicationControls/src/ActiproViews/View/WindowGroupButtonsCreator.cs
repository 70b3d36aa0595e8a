/*
 * Builds the buttons of the View tab's window group, picked by each item view model's Name. Each
 * handler checks the view model's type, finds its target stack panel by a fixed name, and returns
 * without change if either check fails. Close and auto-hide share one panel, and so do the two
 * device-UI buttons. The two width buttons share a third panel and the two height buttons a
 * fourth. Width and height buttons are hand-built repeat buttons; all the others come from
 * RibbonButtonCreator.
 */
using System.Windows;
using System.Windows.Data;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View {
    internal class WindowGroupButtonsCreator {
        /// <summary>
        /// Names not listed, including a null Name, fall to the empty default and produce no
        /// control. Paired names share one handler and one panel, so buttons in a panel appear in
        /// the order their view models arrive.
        /// </summary>
        public static void CreateButton(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            switch (tabGroupItemViewModel.Name) {
                case "CloseDockingWindow":
                    CreateCloseDockingWindowButton(windowGroup, tabGroupItemViewModel);
                    break;
                case "AutoHideWindow":
                    CreateAutoHideWindowButton(windowGroup, tabGroupItemViewModel);
                    break;
                case "IncreaseWidth":
                case "DecreaseWidth":
                    CreateChangeWidthButtons(windowGroup, tabGroupItemViewModel);
                    break;
                case "IncreaseHeight":
                case "DecreaseHeight":
                    CreateChangeHeightButtons(windowGroup, tabGroupItemViewModel);
                    break;
                case "ShowSelectDeviceUiOnly":
                case "CloseAllDeviceWindows":
                    CreateWindowDeviceUiShowCloseButton(windowGroup, tabGroupItemViewModel);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Needs a RibbonButtonViewModel. The button goes into the same panel as the auto-hide
        /// checkbox.
        /// </summary>
        private static void CreateCloseDockingWindowButton(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            StackPanel stackPanelWindowCloseAutoHide = StackPanelFinder.Find(windowGroup, "WindowCloseAutoHide");
            if (stackPanelWindowCloseAutoHide == null) {
                return;
            }

            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel);
            // The small image is fixed at 17 by 17 on the created button after RibbonButtonCreator
            // returns it.
            rvmButton.ImageSourceSmallSize = new Size(17, 17);
            stackPanelWindowCloseAutoHide.Children.Add(rvmButton);
        }

        private static void CreateAutoHideWindowButton(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            // Unlike the other handlers, this one requires a RibbonStateButtonViewModel. An
            // auto-hide item of any other type yields no control.
            if (!(tabGroupItemViewModel is RibbonStateButtonViewModel ribbonCheckboxViewModel)) {
                return;
            }

            StackPanel stackPanelWindowCloseAutoHide = StackPanelFinder.Find(windowGroup, "WindowCloseAutoHide");
            if (stackPanelWindowCloseAutoHide == null) {
                return;
            }

            // The checkbox is created with TwoWay mode, so toggling it in the ribbon writes back
            // to the view model.
            var cbButton = RibbonButtonCreator.CreateCheckBoxButton(ribbonCheckboxViewModel, "TouchRibbonCheckBoxMix", BindingMode.TwoWay);
            BindingCreator.SetupBinding(cbButton, UIElement.IsEnabledProperty, ribbonCheckboxViewModel, "IsEnabled");
            stackPanelWindowCloseAutoHide.Children.Add(cbButton);
        }

        /// <summary>
        /// Increase and decrease both land here and in the same WindowChangeWidth panel. The
        /// variable name echoes the close/auto-hide panel but holds the width panel.
        /// </summary>
        private static void CreateChangeWidthButtons(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }
            StackPanel stackPanelWindowCloseAutoHide = StackPanelFinder.Find(windowGroup, "WindowChangeWidth");
            if (stackPanelWindowCloseAutoHide == null) {
                return;
            }
            CreateCustomizedRepeatButton(stackPanelWindowCloseAutoHide, ribbonButtonViewModel);
        }

        private static void CreateChangeHeightButtons(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }
            StackPanel stackPanelWindowCloseAutoHide = StackPanelFinder.Find(windowGroup, "WindowChangeHeight");
            if (stackPanelWindowCloseAutoHide == null) {
                return;
            }
            CreateCustomizedRepeatButton(stackPanelWindowCloseAutoHide, ribbonButtonViewModel);
        }

        /// <summary>
        /// The fields are copied from the view model once, by plain assignment, so later changes to
        /// Caption, icons, key tip or tooltip text in the view model do not reach the button. Only
        /// Command is bound.
        /// </summary>
        private static void CreateCustomizedRepeatButton(StackPanel stackPanel, RibbonButtonViewModel ribbonButtonViewModel) {
            var rpButton = new CustomizeRepeatButton();

            rpButton.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, ribbonButtonViewModel.AutomationId);
            rpButton.Name = ribbonButtonViewModel.Name;
            rpButton.Label = ribbonButtonViewModel.Caption;
            rpButton.ImageSourceSmall = ribbonButtonViewModel.SmallIcon;
            rpButton.ImageSourceLarge = ribbonButtonViewModel.LargeIcon;
            rpButton.KeyTipAccessText = ribbonButtonViewModel.KeyAccessTip;
            rpButton.ScreenTipHeader = ribbonButtonViewModel.TooltipHeader;
            rpButton.ScreenTipDescription = ribbonButtonViewModel.TooltipContent;
            // SetResourceReference resolves the TouchRibbonButton style as a dynamic resource, so
            // the button picks up that style if the resource is replaced later.
            rpButton.SetResourceReference(FrameworkElement.StyleProperty, "TouchRibbonButton");
            BindingCreator.SetupBinding(rpButton, ControlBase.CommandProperty, ribbonButtonViewModel, "Command");

            stackPanel.Children.Add(rpButton);
        }

        private static void CreateWindowDeviceUiShowCloseButton(BindableRibbonGroup windowGroup, RibbonGroupItemViewModel tabGroupItemViewModel) {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel)) {
                return;
            }

            StackPanel stackPanelWindowCloseAutoHide = StackPanelFinder.Find(windowGroup, "WindowDeviceUiShowClose");
            if (stackPanelWindowCloseAutoHide == null) {
                return;
            }

            var rvmButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchOnlyIconButton");
            // Only ShowSelectDeviceUiOnly acts as a toggle: IsChecked and IsEnabled are bound
            // TwoWay, and setting FocusVisualStyle to null removes its keyboard focus outline.
            // CloseAllDeviceWindows keeps the plain TouchOnlyIconButton.
            if (ribbonButtonViewModel.Name == "ShowSelectDeviceUiOnly") {
                rvmButton.FocusVisualStyle = null;
                BindingCreator.SetupBinding(rvmButton, ButtonBase.IsCheckedProperty, ribbonButtonViewModel, "IsChecked", BindingMode.TwoWay);
                BindingCreator.SetupBinding(rvmButton, UIElement.IsEnabledProperty, ribbonButtonViewModel, "IsEnabled", BindingMode.TwoWay);
            }
            stackPanelWindowCloseAutoHide.Children.Add(rvmButton);
        }
    }
}
