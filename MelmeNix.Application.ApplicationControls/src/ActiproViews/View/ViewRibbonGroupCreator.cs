/*
 * Builds the View tab's four groups, "Show", "Workspace", "Window" and "Layout". Each gets a fixed
 * arrangement of named stack panels and separators plus a pair of variant priorities, and is then
 * given the view model's group items. IsViewGroup is the test BindableRibbonTab.AddTabGroup uses
 * before calling CreateGroup, which appends the matching group to the tab. Each panel's name is
 * the key that the button creators search for and that the orientation groups are matched against
 * for the CustomStyle binding.
 */
using System;
using System.Linq;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View
{
    internal class ViewRibbonGroupCreator
    {
        #region Public Methods

        /// <summary>
        /// The match is exact and case-sensitive, and this list must agree with the checks in
        /// CreateGroup, because a name accepted here but not handled there adds no group.
        /// </summary>
        public static bool IsViewGroup(string groupName)
        {
            switch (groupName)
            {
                case "Show":
                case "Workspace":
                case "Window":
                case "Layout":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The four names are distinct, so at most one branch runs; any other name adds nothing to
        /// the tab.
        /// </summary>
        public static void CreateGroup(BindableRibbonTab viewTab, RibbonGroupViewModel ribbonGroupViewModel)
        {
            if (ribbonGroupViewModel.Name == "Show")
            {
                var showGroup = CreateShowGroup(ribbonGroupViewModel);
                viewTab.Items.Add(showGroup);
            }

            if (ribbonGroupViewModel.Name == "Workspace")
            {
                var workspaceGroup = CreateWorkspaceGroup(ribbonGroupViewModel);
                viewTab.Items.Add(workspaceGroup);
            }
            if (ribbonGroupViewModel.Name == "Window")
            {
                var windowsGroup = CreateWindowGroup(ribbonGroupViewModel);
                viewTab.Items.Add(windowsGroup);
            }
            if (ribbonGroupViewModel.Name == "Layout")
            {
                var layoutGroup = CreateLayoutGroup(ribbonGroupViewModel);
                viewTab.Items.Add(layoutGroup);
            }
        }

        #endregion

        #region Private Methods

        private static BindableRibbonGroup CreateShowGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            // The priority pairs differ per group, running from (30, 120) for Show through (40,
            // 110) and (50, 100) to (60, 90) for Layout.
            var showGroup = CreateBindableRibbonGroup(tabGroupViewModel, 30, 120);

            // ShowGroupButtonsCreator finds this panel and the ShowHideLog panel by these exact
            // names, so renaming them stops its check boxes from being placed.
            var showHideWindowPanel = CreateStackPanel("ShowHideWindow", StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonCheckStackPanel", tabGroupViewModel);
            showGroup.Items.Add(showHideWindowPanel);

            var separator = new Separator();
            showGroup.Items.Add(separator);

            var showHideLogPanel = CreateStackPanel("ShowHideLog", StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonCheckStackPanel", tabGroupViewModel);
            showGroup.Items.Add(showHideLogPanel);

            // Group items are assigned only after all the panels exist, the same order each
            // builder here follows.
            showGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            return showGroup;
        }

        private static BindableRibbonGroup CreateWorkspaceGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            var workspaceGroup = CreateBindableRibbonGroup(tabGroupViewModel, 40, 110);

            var workspacePanel = CreateStackPanel("Workspace", StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel", tabGroupViewModel);
            workspaceGroup.Items.Add(workspacePanel);

            workspaceGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            return workspaceGroup;
        }

        private static BindableRibbonGroup CreateWindowGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            // Resulting layout: the close/auto-hide panel, a separator, the width and height
            // panels, a separator, then the device UI panel.
            var windowsGroup = CreateBindableRibbonGroup(tabGroupViewModel, 50, 100);

            var windowPanel = CreateStackPanel("WindowCloseAutoHide", StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel", tabGroupViewModel);
            windowsGroup.Items.Add(windowPanel);

            var separator = new Separator();
            windowsGroup.Items.Add(separator);

            // Reusing the variable does not affect earlier panels, because each one has already
            // been added to the group.
            windowPanel = CreateStackPanel("WindowChangeWidth", StackPanelItemVariantBehavior.LargeThenSmallWhenMedium, "TouchRibbonStackPanel", tabGroupViewModel);
            windowsGroup.Items.Add(windowPanel);

            windowPanel = CreateStackPanel("WindowChangeHeight", StackPanelItemVariantBehavior.LargeThenSmallWhenMedium, "TouchRibbonStackPanel", tabGroupViewModel);
            windowsGroup.Items.Add(windowPanel);

            separator = new Separator();
            windowsGroup.Items.Add(separator);

            windowPanel = CreateStackPanel("WindowDeviceUiShowClose", StackPanelItemVariantBehavior.AlwaysMedium, "TouchRibbonStackPanelForIconOnlyButton", tabGroupViewModel);
            windowsGroup.Items.Add(windowPanel);

            windowsGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            return windowsGroup;
        }

        private static BindableRibbonGroup CreateLayoutGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            var layoutGroup = CreateBindableRibbonGroup(tabGroupViewModel, 60, 90);

            // LayoutGroupButtonsCreator looks up "WindowsLayout" by this name to place its
            // icon-only buttons.
            var layoutPanel = CreateStackPanel("WindowsLayout", StackPanelItemVariantBehavior.AlwaysMedium, "TouchRibbonStackPanelForIconOnlyButton", tabGroupViewModel);
            layoutGroup.Items.Add(layoutPanel);

            layoutGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            return layoutGroup;
        }

        /// <summary>
        /// Passes the two priorities through to RibbonGroupCreator unchanged.
        /// </summary>
        private static BindableRibbonGroup CreateBindableRibbonGroup(RibbonGroupViewModel tabGroupViewModel, int firstGroupVariantPriority, int secondGroupVariantPriority)
        {
            return RibbonGroupCreator.CreateBindableRibbonGroup(tabGroupViewModel, firstGroupVariantPriority, secondGroupVariantPriority);
        }

        private static StackPanel CreateStackPanel(string name, StackPanelItemVariantBehavior itemVariantBehavior, string styleKey, RibbonGroupViewModel ribbonGroupViewModel)
        {
            var stackPanel = StackPanelCreator.Create(name, itemVariantBehavior, styleKey);
            // The match ignores case, so an Id of "windowslayout" binds to the "WindowsLayout"
            // panel. If several orientation groups match, the first wins, and if none matches, the
            // panel gets no CustomStyle binding.
            var orientationGroup = ribbonGroupViewModel.OrientationGroups.FirstOrDefault(item => name.Equals(item.Id, StringComparison.OrdinalIgnoreCase));
            if (orientationGroup != null)
            {
                // Binding for the custom style of the project stack panel.
                BindingCreator.SetupBinding(stackPanel, BindableStackPanel.CustomStyleProperty, orientationGroup, "CustomStyle");
            }
            return stackPanel;
        }

        #endregion
    }
}
