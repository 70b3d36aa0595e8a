/*
 * Adds a button for one device-operation view model to a named stack panel of the
 * device-operations group, choosing the panel by the view model's Name. Connect and Disconnect go
 * to "Connection", and LoadFromDevice and StoreToDevice go to "LoadStore", both as buttons styled
 * "TouchOnlyIconButton". Offline and online entries become popup buttons in "OnlineOfflineUi", and
 * other names go to PluginButtonsCreator. When the named panel is missing, nothing is added.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Device
{
    using System.Windows.Controls;

    using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
    using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

    /// <summary>
    /// Class for the creation of the device operation function buttons.
    /// </summary>
    internal class DeviceOpGroupButtonsCreator
    {
        /// <summary>
        /// Creates the button.
        /// </summary>
        /// <param name="deviceOpGroup">The device operation group.</param>
        /// <param name="tabGroupItemViewModel">The tab group item view model.</param>
        public static void CreateButton(BindableRibbonGroup deviceOpGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // The type check comes before the name switch, so an item that is not a
            // RibbonButtonViewModel is dropped, even one that would otherwise reach the plugin
            // path.
            var ribbonButtonViewModel = tabGroupItemViewModel as RibbonButtonViewModel;
            if (ribbonButtonViewModel == null)
            {
                return;
            }

            switch (ribbonButtonViewModel.Name)
            {
                case "Connect":
                case "Disconnect":
                    CreateConnectionButton(deviceOpGroup, ribbonButtonViewModel);
                    break;

                case "LoadFromDevice":
                case "StoreToDevice":
                    CreateLoadStoreButton(deviceOpGroup, ribbonButtonViewModel);
                    break;

                case "OfflineUI":
                case "OnlineUI":
                    CreateOnlineOfflineButton(deviceOpGroup, ribbonButtonViewModel);
                    break;

                default:
                    CreateCustomButton(deviceOpGroup, ribbonButtonViewModel);
                    break;
            }
        }

        private static void CreateConnectionButton(
            BindableRibbonGroup deviceOpGroup,
            RibbonButtonViewModel ribbonButtonViewModel)
        {
            // The panel name must match the one DeviceRibbonGroupCreator gives the panel;
            // otherwise the method returns without adding anything.
            var stackPanel = StackPanelFinder.Find(deviceOpGroup, "Connection");
            if (stackPanel == null)
            {
                return;
            }

            // Connection buttons and load/store buttons share the "TouchOnlyIconButton" style.
            var button = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchOnlyIconButton");
            stackPanel.Children.Add(button);
        }

        private static void CreateLoadStoreButton(
            BindableRibbonGroup deviceOpGroup,
            RibbonButtonViewModel ribbonButtonViewModel)
        {
            var stackPanel = StackPanelFinder.Find(deviceOpGroup, "LoadStore");
            if (stackPanel == null)
            {
                return;
            }

            var button = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchOnlyIconButton");
            stackPanel.Children.Add(button);
        }

        private static void CreateOnlineOfflineButton(
            BindableRibbonGroup deviceOpGroup,
            RibbonButtonViewModel ribbonButtonViewModel)
        {
            var stackPanel = StackPanelFinder.Find(deviceOpGroup, "OnlineOfflineUi");
            if (stackPanel == null)
            {
                return;
            }

            // Online and offline entries get a popup button rather than a plain one.
            var button = RibbonButtonCreator.CreatePopupButton(ribbonButtonViewModel);
            stackPanel.Children.Add(button);
        }

        /// <summary>
        /// Receives the already cast RibbonButtonViewModel, passed on as its base type.
        /// </summary>
        private static void CreateCustomButton(BindableRibbonGroup ribbonGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            PluginButtonsCreator.CreateButton(ribbonGroup, tabGroupItemViewModel);
        }
    }
}
