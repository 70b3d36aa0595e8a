/*
 * Builds the two shared ribbon groups, Edit and DeviceCatalogue, each holding named stack panels
 * that the button creators later fill. IsCommonGroup tells callers which group names this class
 * handles, and CreateGroup builds the matching group and appends it to the tab. Each panel's
 * CustomStyle is bound one way to the orientation group whose Id equals the panel name, compared
 * ignoring case; if there is no such orientation group, the panel is left unbound. A group must be
 * built before its buttons are added, because the button creators look the panels up by these
 * names and drop a button whose panel is absent.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using StackPanel = ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Common;

internal class CommonRibbonGroupCreator
{
    /// <summary>
    /// Matching is exact and case-sensitive, the same comparison CreateGroup uses, so a name that
    /// returns true here always produces a group there.
    /// </summary>
    public static bool IsCommonGroup(string groupName)
    {
        switch (groupName)
        {
            case "Edit":
            case "DeviceCatalogue":
                return true;
            default:
                return false;
        }
    }

    public static void CreateGroup(BindableRibbonTab targetTab, RibbonGroupViewModel ribbonGroupViewModel)
    {
        // The two checks are independent, but the names differ, so at most one group is added; any
        // other name leaves the tab unchanged.
        if (ribbonGroupViewModel.Name == "Edit")
        {
            var editGroup = CreateEditGroup(ribbonGroupViewModel);
            targetTab.Items.Add(editGroup);
        }

        if (ribbonGroupViewModel.Name == "DeviceCatalogue")
        {
            var deviceCatalogGroup = CreateDeviceCatalogGroup(ribbonGroupViewModel);
            targetTab.Items.Add(deviceCatalogGroup);
        }
    }

    private static BindableRibbonGroup CreateEditGroup(RibbonGroupViewModel editRibbonGroupViewModel)
    {
        var editGroup = RibbonGroupCreator.CreateBindableRibbonGroup(editRibbonGroupViewModel);
        editGroup.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);

        // The name "CutCopy" is the key EditGroupButtonsCreator later looks up to place the cut,
        // copy and paste buttons.
        var cutCopyStackPanel = StackPanelCreator.Create("CutCopy",
            StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel");
        var cutCopyGroup = editRibbonGroupViewModel.OrientationGroups.FirstOrDefault(item =>
            "CutCopy".Equals(item.Id, StringComparison.OrdinalIgnoreCase));
        if (cutCopyGroup != null)
        {
            BindingCreator.SetupBinding(cutCopyStackPanel,
                BindableStackPanel.CustomStyleProperty,
                cutCopyGroup,
                nameof(RibbonGroupOrientationGroup.CustomStyle),
                BindingMode.OneWay);
        }
        editGroup.Items.Add(cutCopyStackPanel);

        // Divides the clipboard panel from the "AddRemove" panel, which receives the add, delete
        // and rename buttons.
        var editSeparator = new Separator();
        editGroup.Items.Add(editSeparator);

        var addRemoveStackPanel = StackPanelCreator.Create("AddRemove",
            StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel");
        var addRemoveGroup = editRibbonGroupViewModel.OrientationGroups.FirstOrDefault(item =>
            "AddRemove".Equals(item.Id, StringComparison.OrdinalIgnoreCase));
        if (addRemoveGroup != null)
        {
            BindingCreator.SetupBinding(addRemoveStackPanel,
                BindableStackPanel.CustomStyleProperty,
                addRemoveGroup,
                nameof(RibbonGroupOrientationGroup.CustomStyle),
                BindingMode.OneWay);
        }
        editGroup.Items.Add(addRemoveStackPanel);

        // Hands the view model's item list to the group; nothing in this method puts buttons into
        // the panels.
        editGroup.RibbonGroupItems = editRibbonGroupViewModel.GroupItems;
        return editGroup;
    }

    private static BindableRibbonGroup CreateDeviceCatalogGroup(RibbonGroupViewModel deviceCatalogRibbonGroupViewModel)
    {
        var catalogGroup = RibbonGroupCreator.CreateBindableRibbonGroup(deviceCatalogRibbonGroupViewModel, 10, 60);

        var deviceCatalogStackPanel = StackPanelCreator.Create("DeviceCatalog",
            StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel");
        var deviceCatalogGroup = deviceCatalogRibbonGroupViewModel.OrientationGroups.FirstOrDefault(item =>
            "DeviceCatalog".Equals(item.Id, StringComparison.OrdinalIgnoreCase));
        if (deviceCatalogGroup != null)
        {
            BindingCreator.SetupBinding(deviceCatalogStackPanel,
                BindableStackPanel.CustomStyleProperty,
                deviceCatalogGroup,
                nameof(RibbonGroupOrientationGroup.CustomStyle),
                BindingMode.OneWay);
        }
        catalogGroup.Items.Add(deviceCatalogStackPanel);

        // Evaluated once, while the group is built: the separator and the export panel are shown
        // only when at least one group item assigned to "DeviceCatalogExport" is visible, so an
        // export section with no visible buttons takes no space.
        var deviceCatalogExportVisible =
            AnyVisiableChildItems(deviceCatalogRibbonGroupViewModel, "DeviceCatalogExport");

        var separator = new Separator();
        separator.Visibility = deviceCatalogExportVisible ? Visibility.Visible : Visibility.Collapsed;
        catalogGroup.Items.Add(separator);

        var deviceIdentInfoExportStackPanel = StackPanelCreator.Create("DeviceCatalogExport",
            StackPanelItemVariantBehavior.MediumThenSmallWhenSmall, "TouchRibbonStackPanel");
        var deviceIdentInfoExportGroup =
            deviceCatalogRibbonGroupViewModel.OrientationGroups.FirstOrDefault(item
                => "DeviceCatalogExport".Equals(item.Id, StringComparison.OrdinalIgnoreCase));
        if (deviceIdentInfoExportGroup != null)
        {
            BindingCreator.SetupBinding(deviceIdentInfoExportStackPanel, BindableStackPanel.CustomStyleProperty,
                deviceIdentInfoExportGroup, nameof(RibbonGroupOrientationGroup.CustomStyle), BindingMode.OneWay);
        }
        // Uses the same flag as the separator, so the two appear or collapse together.
        deviceIdentInfoExportStackPanel.Visibility = deviceCatalogExportVisible ? Visibility.Visible : Visibility.Collapsed;
        catalogGroup.Items.Add(deviceIdentInfoExportStackPanel);
        catalogGroup.RibbonGroupItems = deviceCatalogRibbonGroupViewModel.GroupItems;

        return catalogGroup;
    }

    /// <summary>
    /// Walks GroupItems in order and stops at the first item that is Visible and whose
    /// OrientationGroupId equals the id, ignoring case. Example: items (Visible=false,
    /// "DeviceCatalogExport") and (Visible=true, "devicecatalogexport") return true at the second
    /// item; an empty list, or one with only hidden matches, returns false.
    /// </summary>
    private static bool AnyVisiableChildItems(RibbonGroupViewModel deviceCatalogRibbonGroupViewModel,
        string orientationGroupId)
    {
        // A null, empty or whitespace id matches nothing, so the scan is skipped.
        if (string.IsNullOrWhiteSpace(orientationGroupId))
        {
            return false;
        }

        foreach (var childItem in deviceCatalogRibbonGroupViewModel.GroupItems)
        {
            if (childItem.Visible && orientationGroupId.Equals(childItem.OrientationGroupId, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
}
