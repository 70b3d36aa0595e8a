/*
 * Adds a device catalogue button to one of the two panels that CommonRibbonGroupCreator put into
 * the DeviceCatalogue group. Items that are not buttons are ignored, as is every button when
 * either panel is missing. The export button goes to the "DeviceCatalogExport" panel and every
 * other button to the "DeviceCatalog" panel.
 */
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using StackPanel = ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
using System.Windows;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Common;

internal class DeviceCatalogGroupButtonsCreator
{
    /// <summary>
    /// Exact, case-sensitive match against the four button names handled here.
    /// </summary>
    public static bool IsBuildInDeviceCatalogButton(string buttonName)
    {
        switch (buttonName)
        {
            case "UpdateCatalog":
            case "FilterOnAllowed":
            case "ShowDtmInfo":
            case "ExportDeviceIdentInfo":
                return true;
            default:
                return false;
        }
    }

    public static void CreateButton(BindableRibbonGroup deviceCatalogGroup,
        RibbonGroupItemViewModel tabGroupItemViewModel)
    {
        if (tabGroupItemViewModel is not RibbonButtonViewModel ribbonButtonViewModel)
        {
            return;
        }

        var cutCopyStackPanel = StackPanelFinder.Find(deviceCatalogGroup, "DeviceCatalog");
        var deviceIdentStackPanel = StackPanelFinder.Find(deviceCatalogGroup, "DeviceCatalogExport");
        // Both panels must be found, even though any one button uses only one of them.
        if (cutCopyStackPanel == null || deviceIdentStackPanel == null)
        {
            return;
        }

        var button = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchDeviceCatalogueButton");
        // FilterOnAllowed works as a toggle: its view model must be a RibbonStateButtonViewModel
        // or the cast throws, and the two-way binding writes each click's checked state back to
        // IsChecked.
        if (button.Name == "FilterOnAllowed")
        {
            button.ImageSourceSmallSize = new Size(16, 16);
            button.FocusVisualStyle = null;
            var ribbonStateButtonViewModel = (RibbonStateButtonViewModel)(ribbonButtonViewModel);
            BindingCreator.SetupBinding(button, ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.ButtonBase.IsCheckedProperty,
                ribbonStateButtonViewModel, nameof(RibbonStateButtonViewModel.IsChecked), BindingMode.TwoWay);
        }

        if (button.Name == "ExportDeviceIdentInfo")
        {
            deviceIdentStackPanel.Children.Add(button);
            return;
        }

        cutCopyStackPanel.Children.Add(button);
    }
}
