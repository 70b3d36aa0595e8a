/*
 * Builds the two device ribbon groups, "DeviceOperations" and "DeviceFunctions", and adds them to
 * a device tab. Each group comes from RibbonGroupCreator, is filled with named stack panels in a
 * fixed order, and then receives the view model's GroupItems. The device button creators find
 * these panels by the same names, so the names here and in those creators must stay identical. For
 * each panel, the view model's orientation group with the same Id, compared ignoring case,
 * supplies CustomStyle through a one-way binding when such a group exists.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Device
{
    using System;
    using System.Linq;
    using System.Windows.Data;

    using ActiproSoftware.Windows.Controls.Ribbon.Controls;

    using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
    using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

    /// <summary>
    /// Class for the creation of the device ribbon group.
    /// </summary>
    internal class DeviceRibbonGroupCreator
    {
        /// <summary>
        /// Determines whether the given group name is a device group.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>
        ///   <c>true</c> if the given group name is a device group; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDeviceGroup(string groupName)
        {
            // Only these two exact, case-sensitive names count; null, another casing or any other
            // name returns false.
            if (groupName == "DeviceOperations")
            {
                return true;
            }

            if (groupName == "DeviceFunctions")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the specified device tab.
        /// </summary>
        /// <param name="deviceTab">The device tab.</param>
        /// <param name="ribbonGroupViewModel">The ribbon group view model.</param>
        public static void CreateGroup(BindableRibbonTab deviceTab, RibbonGroupViewModel ribbonGroupViewModel)
        {
            // The two checks are independent, and a name can match at most one of them; any other
            // name leaves the tab unchanged.
            if (ribbonGroupViewModel.Name == "DeviceOperations")
            {
                var ribbonGroup = CreateDeviceOperationsGroup(ribbonGroupViewModel);
                deviceTab.Items.Add(ribbonGroup);
            }

            if (ribbonGroupViewModel.Name == "DeviceFunctions")
            {
                var ribbonGroup = CreateDeviceFunctionsGroup(ribbonGroupViewModel);
                deviceTab.Items.Add(ribbonGroup);
            }
        }

        private static BindableRibbonGroup CreateDeviceOperationsGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            // The two numeric arguments here are 40 and 90; the functions group passes 20 and 70.
            var ribbonGroup = RibbonGroupCreator.CreateBindableRibbonGroup(tabGroupViewModel, 40, 90);

            // --- Connection ---
            var stackPanel = StackPanelCreator.Create(
                "Connection",
                StackPanelItemVariantBehavior.AlwaysSmall,
                "TouchRibbonStackPanelForIconOnlyButton");

            // Takes the first orientation group whose Id equals "Connection" ignoring case, so
            // "connection" also matches. When none exists, no CustomStyle binding is made for this
            // panel.
            var groupOrientationGroup = tabGroupViewModel.OrientationGroups.FirstOrDefault(
                item => "Connection".Equals(item.Id, StringComparison.OrdinalIgnoreCase));

            if (groupOrientationGroup != null)
            {
                BindingCreator.SetupBinding(
                    stackPanel,
                    BindableStackPanel.CustomStyleProperty,
                    groupOrientationGroup,
                    nameof(RibbonGroupOrientationGroup.CustomStyle),
                    BindingMode.OneWay);
            }

            ribbonGroup.Items.Add(stackPanel);

            // Separators go only between panels, giving the items Connection, separator,
            // LoadStore, separator, OnlineOfflineUi.
            var separator = new Separator();
            ribbonGroup.Items.Add(separator);

            // --- LoadStore ---
            stackPanel = StackPanelCreator.Create(
                "LoadStore",
                StackPanelItemVariantBehavior.AlwaysSmall,
                "TouchRibbonStackPanelForIconOnlyButton");

            // The stackPanel and groupOrientationGroup variables are reused for each section; each
            // one is reassigned before use.
            groupOrientationGroup = tabGroupViewModel.OrientationGroups.FirstOrDefault(
                item => "LoadStore".Equals(item.Id, StringComparison.OrdinalIgnoreCase));

            if (groupOrientationGroup != null)
            {
                BindingCreator.SetupBinding(
                    stackPanel,
                    BindableStackPanel.CustomStyleProperty,
                    groupOrientationGroup,
                    nameof(RibbonGroupOrientationGroup.CustomStyle),
                    BindingMode.OneWay);
            }

            ribbonGroup.Items.Add(stackPanel);

            separator = new Separator();
            ribbonGroup.Items.Add(separator);

            // ---OnlineOfflineUi ---
            stackPanel = StackPanelCreator.Create(
                "OnlineOfflineUi",
                StackPanelItemVariantBehavior.LargeThenSmallWhenSmall,
                "TouchRibbonStackPanel");

            groupOrientationGroup = tabGroupViewModel.OrientationGroups.FirstOrDefault(
                item => "OnlineOfflineUi".Equals(item.Id, StringComparison.OrdinalIgnoreCase));

            if (groupOrientationGroup != null)
            {
                BindingCreator.SetupBinding(
                    stackPanel,
                    BindableStackPanel.CustomStyleProperty,
                    groupOrientationGroup,
                    nameof(RibbonGroupOrientationGroup.CustomStyle),
                    BindingMode.OneWay);
            }

            ribbonGroup.Items.Add(stackPanel);

            // GroupItems is set only after all three panels are in the group, and the button
            // creators look these panels up by name.
            ribbonGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            return ribbonGroup;
        }

        /// <summary>
        /// The functions group holds two panels with no separator between them. Both panels use
        /// LargeThenSmallWhenSmall and the "TouchRibbonStackPanel" style.
        /// </summary>
        private static BindableRibbonGroup CreateDeviceFunctionsGroup(RibbonGroupViewModel ribbonGroupViewModel)
        {
            var ribbonGroup = RibbonGroupCreator.CreateBindableRibbonGroup(ribbonGroupViewModel, 20, 70);

            // This name must match the lookup in DeviceFunctionButtonsCreator for configuration,
            // observe and compare buttons.
            var stackPanel = StackPanelCreator.Create(
                "CompareConfigObserver",
                StackPanelItemVariantBehavior.LargeThenSmallWhenSmall,
                "TouchRibbonStackPanel");

            var groupOrientationGroup = ribbonGroupViewModel.OrientationGroups.FirstOrDefault(
                item => "CompareConfigObserver".Equals(item.Id, StringComparison.OrdinalIgnoreCase));

            if (groupOrientationGroup != null)
            {
                BindingCreator.SetupBinding(
                    stackPanel,
                    BindableStackPanel.CustomStyleProperty,
                    groupOrientationGroup,
                    nameof(RibbonGroupOrientationGroup.CustomStyle),
                    BindingMode.OneWay);
            }

            ribbonGroup.Items.Add(stackPanel);

            // This name must match the lookup in DeviceFunctionButtonsCreator for diagnosis,
            // channel and additional-functions buttons.
            stackPanel = StackPanelCreator.Create(
                "DiagAdditionFuncChannelFunc",
                StackPanelItemVariantBehavior.LargeThenSmallWhenSmall,
                "TouchRibbonStackPanel");

            groupOrientationGroup = ribbonGroupViewModel.OrientationGroups.FirstOrDefault(
                item => "DiagAdditionFuncChannelFunc".Equals(item.Id, StringComparison.OrdinalIgnoreCase));

            if (groupOrientationGroup != null)
            {
                BindingCreator.SetupBinding(
                    stackPanel,
                    BindableStackPanel.CustomStyleProperty,
                    groupOrientationGroup,
                    nameof(RibbonGroupOrientationGroup.CustomStyle),
                    BindingMode.OneWay);
            }

            ribbonGroup.Items.Add(stackPanel);

            // As in the operations group, the items are assigned after both panels have been
            // added.
            ribbonGroup.RibbonGroupItems = ribbonGroupViewModel.GroupItems;

            return ribbonGroup;
        }
    }
}
