/*
 * Copies localized texts from the application's resource class into the static custom string
 * tables of the ribbon and docking libraries. SetLanguage reads the current language name from
 * LocalizeService.Current and picks one of two paths. An exact "en-US" name applies a six-key
 * subset and returns; every other name applies the full set, ribbon keys first and docking keys
 * after. Each key is the library's enum member name turned into text, and each value is read from
 * the matching property of the resource class at the moment of the call. Nothing is cleared first,
 * so keys that a path does not set are left untouched by this call.
 */
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Resources.Ui;

namespace MelmeNix.Application.Bootstrapper;

using Services = ActiproSoftware.Products.Docking;
using ServicesRibbon = ActiproSoftware.Products.Ribbon;
using ActiproLocalizationResx = MelmeNix.Application.Resources.Ui.ActiproLocalization;

/// <summary>
/// Pushes localized texts from the application resources into the ribbon and docking string tables.
/// Call it after the current language is chosen and before the controls first read their texts.
/// </summary>
public static class ActiproLocalization
{
    /// <summary>
    /// The language name is compared with string.Equals, which is ordinal and case-sensitive, so
    /// "en-us" and "en-GB" both take the full set. The chain
    /// LocalizeService.Current.CurrentLanguage.Name has no null checks, so a null anywhere in it
    /// throws before any string is set. Calling the method again after a language switch overwrites
    /// keys. A switch to "en-US" rewrites six of them and does not touch the others.
    /// </summary>
    public static void SetLanguage()
    {
        // Only an exact "en-US" culture name takes this shorter set. Any other culture, including
        // other English ones, falls through to the full set below.
        if (LocalizeService.Current.CurrentLanguage.Name.Equals("en-US"))
        {
            // In the US English set, the ribbon and docking strings are interleaved. Each call
            // sets a single key, so the order of these calls does not matter.
            ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ApplicationButtonScreenTipHeaderText.ToString(),
                ActiproLocalizationResx.UIApplicationButtonScreenTipHeaderText);
            // Each of the six keys in this branch also appears in the full set below with the same
            // resource property. A pairing changed in one place therefore differs between the two
            // paths unless it is changed in the other as well.
            ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationDownDescription.ToString(),
                ActiproLocalizationResx.UIScreenTipToggleMinimizationDownDescription);
            // The three docking keys in this branch cover the open documents menu command, the
            // documents label of the standard switcher, and the documents button tooltip of the
            // tabbed MDI container.
            Services.SR.SetCustomString(Services.SRName.CommandOpenDocumentsMenuText.ToString(),
                ActiproLocalizationResx.UICommandOpenDocumentsMenuText);
            Services.SR.SetCustomString(Services.SRName.StandardSwitcherDocumentsText.ToString(),
                ActiproLocalizationResx.UIStandardSwitcherDocumentsText);
            Services.SR.SetCustomString(Services.SRName.TabbedMdiContainerDocumentsButtonToolTip.ToString(),
                ActiproLocalizationResx.UITabbedMdiContainerDocumentsButtonToolTip);
            // This branch sets only the up and down descriptions of the minimize toggle. Their
            // headers, and the rest of the ribbon keys, are set only in the full set.
            ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationUpDescription.ToString(),
                ActiproLocalizationResx.UIScreenTipToggleMinimizationUpDescription);
            // Return here so the full set below is not applied on top of the US English strings.
            return;
        }

        // The full set starts with the ribbon strings: the application button, quick access
        // toolbar menus, title bar buttons and minimize toggle screen tips. Keys are the enum
        // names as text, so renaming a resource entry does not affect the key.
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ApplicationButtonScreenTipHeaderText.ToString(), ActiproLocalizationResx.UIApplicationButtonScreenTipHeaderText);
        // Six customize menu item texts follow. The ShowAbove/ShowBelow pair and the
        // ShowQatAbove/ShowQatBelow pair are four separate keys, each with its own resource entry.
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemMinimizeRibbonText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemMinimizeRibbonText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemCustomizeQatText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemCustomizeQatText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemAddToQatText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemAddToQatText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeQatMenuHeaderText.ToString(),  ActiproLocalizationResx.UICustomizeQatMenuHeaderText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemMoreCommandsText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemMoreCommandsText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemRemoveFromQatText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemRemoveFromQatText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemShowAboveRibbonText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemShowAboveRibbonText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemShowBelowRibbonText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemShowBelowRibbonText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemShowQatAboveRibbonText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemShowQatAboveRibbonText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeMenuItemShowQatBelowRibbonText.ToString(), ActiproLocalizationResx.UICustomizeMenuItemShowQatBelowRibbonText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.CustomizeQatApplicationMenuText.ToString(),  ActiproLocalizationResx.UICustomizeQatApplicationMenuText);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.QuickAccessToolBarCustomizeButtonToolTip.ToString(),  ActiproLocalizationResx.UIQuickAccessToolBarCustomizeButtonToolTip);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.QuickAccessToolBarOverflowButtonToolTip.ToString(),  ActiproLocalizationResx.UIQuickAccessToolBarOverflowButtonToolTip);
        // The four ribbon window title bar tooltips come next. The docking library has its own
        // window control tooltips at the end, which are set from separate resource entries.
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.RibbonWindowTitleBarButtonCloseToolTip.ToString(),  ActiproLocalizationResx.UIRibbonWindowTitleBarButtonCloseToolTip);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.RibbonWindowTitleBarButtonMaximizeToolTip.ToString(),  ActiproLocalizationResx.UIRibbonWindowTitleBarButtonMaximizeToolTip);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.RibbonWindowTitleBarButtonMinimizeToolTip.ToString(),  ActiproLocalizationResx.UIRibbonWindowTitleBarButtonMinimizeToolTip);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.RibbonWindowTitleBarButtonRestoreToolTip.ToString(),  ActiproLocalizationResx.UIRibbonWindowTitleBarButtonRestoreToolTip);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipPressF1ForMoreHelpText.ToString(), ActiproLocalizationResx.UIScreenTipPressF1ForMoreHelpText);
        // Four keys describe the minimize toggle in its down and up states, each with a header and
        // a description. UIScreenTipToggleMinimizationUpHeader is read again in the docking
        // section below.
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationDownHeader.ToString(),  ActiproLocalizationResx.UIScreenTipToggleMinimizationDownHeader);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationDownDescription.ToString(),  ActiproLocalizationResx.UIScreenTipToggleMinimizationDownDescription);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationUpDescription.ToString(),  ActiproLocalizationResx.UIScreenTipToggleMinimizationUpDescription);
        ServicesRibbon.SR.SetCustomString(ServicesRibbon.SRName.ScreenTipToggleMinimizationUpHeader.ToString(),  ActiproLocalizationResx.UIScreenTipToggleMinimizationUpHeader);
        
        // Next come the docking strings: window commands, switcher labels, container buttons and
        // window control tooltips.
        Services.SR.SetCustomString(Services.SRName.CommandActivateNextDocumentText.ToString(), ActiproLocalizationResx.UICommandActivateNextDocumentText);
        // Docking commands for moving between documents come first: next, previous and the primary
        // document, followed by closing the primary document.
        Services.SR.SetCustomString(Services.SRName.CommandActivatePreviousDocumentText.ToString(), ActiproLocalizationResx.UICommandActivatePreviousDocumentText);
        Services.SR.SetCustomString(Services.SRName.CommandActivatePrimaryDocumentText.ToString(), ActiproLocalizationResx.UICommandActivatePrimaryDocumentText);
        Services.SR.SetCustomString(Services.SRName.CommandClosePrimaryDocumentText.ToString(), ActiproLocalizationResx.UICommandClosePrimaryDocumentText);
        // Window state commands follow: close, turning a window into docked, document or floating
        // form, then maximize and minimize.
        Services.SR.SetCustomString(Services.SRName.CommandCloseWindowText.ToString(), ActiproLocalizationResx.UICommandCloseWindowText);
        Services.SR.SetCustomString(Services.SRName.CommandMakeDockedWindowText.ToString(), ActiproLocalizationResx.UICommandMakeDockedWindowText);
        Services.SR.SetCustomString(Services.SRName.CommandMakeDocumentWindowText.ToString(), ActiproLocalizationResx.UICommandMakeDocumentWindowText);
        Services.SR.SetCustomString(Services.SRName.CommandMakeFloatingWindowText.ToString(), ActiproLocalizationResx.UICommandMakeFloatingWindowText);
        Services.SR.SetCustomString(Services.SRName.CommandMaximizeWindowText.ToString(), ActiproLocalizationResx.UICommandMaximizeWindowText);
        Services.SR.SetCustomString(Services.SRName.CommandMinimizeWindowText.ToString(), ActiproLocalizationResx.UICommandMinimizeWindowText);
        // These commands move a window into a new horizontal or vertical container, or to the next
        // or previous container.
        Services.SR.SetCustomString(Services.SRName.CommandMoveToNewHorizontalContainerText.ToString(), ActiproLocalizationResx.UICommandMoveToNewHorizontalContainerText);
        Services.SR.SetCustomString(Services.SRName.CommandMoveToNewVerticalContainerText.ToString(), ActiproLocalizationResx.UICommandMoveToNewVerticalContainerText);
        Services.SR.SetCustomString(Services.SRName.CommandMoveToNextContainerText.ToString(), ActiproLocalizationResx.UICommandMoveToNextContainerText);
        Services.SR.SetCustomString(Services.SRName.CommandMoveToPreviousContainerText.ToString(), ActiproLocalizationResx.UICommandMoveToPreviousContainerText);
        // CommandOpenDocumentsMenuText is one of the three docking keys that the en-US branch also
        // sets.
        Services.SR.SetCustomString(Services.SRName.CommandOpenDocumentsMenuText.ToString(), ActiproLocalizationResx.UICommandOpenDocumentsMenuText);
        Services.SR.SetCustomString(Services.SRName.CommandOpenOptionsMenuText.ToString(), ActiproLocalizationResx.UICommandOpenOptionsMenuText);
        Services.SR.SetCustomString(Services.SRName.CommandOpenToolsMenuText.ToString(), ActiproLocalizationResx.UICommandOpenToolsMenuText);
        Services.SR.SetCustomString(Services.SRName.CommandOpenWindowText.ToString(), ActiproLocalizationResx.UICommandOpenWindowText);
        // Both this call and the next set the same key. Only the value from the last call remains
        // in effect.
        Services.SR.SetCustomString(Services.SRName.CommandRestoreWindowText.ToString(), ActiproLocalizationResx.UIScreenTipToggleMinimizationUpHeader);
        Services.SR.SetCustomString(Services.SRName.CommandRestoreWindowText.ToString(), ActiproLocalizationResx.UICommandRestoreWindowText);
        // StandardSwitcherDocumentsText is also set in the en-US branch, while
        // StandardSwitcherToolWindowsText is set only here.
        Services.SR.SetCustomString(Services.SRName.StandardSwitcherDocumentsText.ToString(), ActiproLocalizationResx.UIStandardSwitcherDocumentsText);
        Services.SR.SetCustomString(Services.SRName.StandardSwitcherToolWindowsText.ToString(), ActiproLocalizationResx.UIStandardSwitcherToolWindowsText);
        // The tabbed MDI container gets its documents and close button tooltips. The documents
        // tooltip is shared with the en-US branch.
        Services.SR.SetCustomString(Services.SRName.TabbedMdiContainerDocumentsButtonToolTip.ToString(), ActiproLocalizationResx.UITabbedMdiContainerDocumentsButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.TabbedMdiContainerCloseButtonToolTip.ToString(), ActiproLocalizationResx.UITabbedMdiContainerCloseButtonToolTip);
        // The tool window container buttons get their tooltips: auto hide, close, options and
        // tools.
        Services.SR.SetCustomString(Services.SRName.ToolWindowContainerAutoHideButtonToolTip.ToString(), ActiproLocalizationResx.UIToolWindowContainerAutoHideButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.ToolWindowContainerCloseButtonToolTip.ToString(), ActiproLocalizationResx.UIToolWindowContainerCloseButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.ToolWindowContainerOptionsButtonToolTip.ToString(), ActiproLocalizationResx.UIToolWindowContainerOptionsButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.ToolWindowContainerToolsButtonToolTip.ToString(), ActiproLocalizationResx.UIToolWindowContainerToolsButtonToolTip);
        // The last four docking tooltips are for the window control buttons. They parallel the
        // ribbon title bar tooltips above but come from their own resource entries.
        Services.SR.SetCustomString(Services.SRName.WindowControlCloseButtonToolTip.ToString(), ActiproLocalizationResx.UIWindowControlCloseButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.WindowControlMaximizeButtonToolTip.ToString(), ActiproLocalizationResx.UIWindowControlMaximizeButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.WindowControlMinimizeButtonToolTip.ToString(), ActiproLocalizationResx.UIWindowControlMinimizeButtonToolTip);
        Services.SR.SetCustomString(Services.SRName.WindowControlRestoreButtonToolTip.ToString(), ActiproLocalizationResx.UIWindowControlRestoreButtonToolTip);
    }
}
