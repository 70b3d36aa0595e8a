/*
 * Places Edit-group buttons into the "CutCopy" or "AddRemove" panel that CommonRibbonGroupCreator
 * built, choosing the panel from the button view model's Name. Clipboard buttons get shortcut text
 * and cannot take focus; among the add and remove buttons only delete loses focusability. Any
 * other button name is passed on to PluginButtonsCreator, while items that are not
 * RibbonButtonViewModel are dropped before routing.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Constants;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using StackPanel = ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Common;

internal class EditGroupButtonsCreator
{
    /// <summary>
    /// Holds the same six names that CreateButton routes to the built-in panels; a name that
    /// returns false here goes down the plugin path.
    /// </summary>
    public static bool IsBuildInEditButton(string buttonName)
    {
        switch (buttonName)
        {
            case "CutSelectedNode":
            case "CopySelectedNode":
            case "PastSelectedNode":

            case "AddDevice":
            case "DeleteSelectedNode":
            case "Rename":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Because the type check returns first, non-button items never reach the default branch, so
    /// PluginButtonsCreator receives only button view models from here.
    /// </summary>
    public static void CreateButton(BindableRibbonGroup editGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
    {
        if (tabGroupItemViewModel is not RibbonButtonViewModel ribbonButtonViewModel)
        {
            return;
        }

        var name = ribbonButtonViewModel.Name;
        switch (name)
        {
            case "CutSelectedNode":
            case "CopySelectedNode":
            case "PastSelectedNode":
                CreateCutCopyButton(editGroup, ribbonButtonViewModel, name);
                return;
            case "AddDevice":
            case "DeleteSelectedNode":
            case "Rename":
                CreateAddRemoveButton(editGroup, ribbonButtonViewModel, name);
                return;
            default:
                CreateCustomButton(editGroup, tabGroupItemViewModel);
                break;
        }
    }

    private static void CreateCutCopyButton(BindableRibbonGroup editGroup,
        RibbonButtonViewModel ribbonButtonViewModel, string buttonName)
    {
        var cutCopyStackPanel = StackPanelFinder.Find(editGroup, "CutCopy");
        // If the group has no "CutCopy" panel, the button is silently dropped.
        if (cutCopyStackPanel == null)
        {
            return;
        }

        var button = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchRibbonButton");
        // Example: "CopySelectedNode" gets InputGestureText.CtrlC, "Ctrl+C".
        button.InputGestureText = GetCutCopyInputGestureText(buttonName);
        // Not focusable, so clicking it leaves keyboard focus where it was.
        button.Focusable = false;
        cutCopyStackPanel.Children.Add(button);
    }

    private static void CreateAddRemoveButton(BindableRibbonGroup editGroup,
        RibbonButtonViewModel ribbonButtonViewModel, string buttonName)
    {
        var addRemoveStackPanel = StackPanelFinder.Find(editGroup, "AddRemove");
        if (addRemoveStackPanel == null)
        {
            return;
        }

        var button = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchRibbonButton");
        if (buttonName == "DeleteSelectedNode")
        {
            button.Focusable = false;
        }
        addRemoveStackPanel.Children.Add(button);
    }

    /// <summary>
    /// Only ever called with the three clipboard names, so the empty-string fallback is not reached
    /// from this class.
    /// </summary>
    private static string GetCutCopyInputGestureText(string buttonName)
    {
        switch (buttonName)
        {
            case "CutSelectedNode":
                return InputGestureText.CtrlX;
            case "CopySelectedNode":
                return InputGestureText.CtrlC;
            case "PastSelectedNode":
                return InputGestureText.CtrlV;
            default:
                return string.Empty;
        }
    }

    private static void CreateCustomButton(BindableRibbonGroup editGroup,
        RibbonGroupItemViewModel tabGroupItemViewModel)
    {
        PluginButtonsCreator.CreateButton(editGroup, tabGroupItemViewModel);
    }
}
