/*
 * Builds, once per process, a table from resource keys to the system colors that should replace
 * them while Windows high contrast is active. The constructor fills one dictionary in two passes,
 * brushes first and then colors, and the shared instance exposes it through ContrastModeResources.
 * Keys are either plain strings used by the application's own styles or keys taken from Actipro's
 * AssetResourceKeys, which is why the dictionary is typed object to object. Every value is read
 * from WPF's SystemColors except a single bool that hides the splash-screen loading animation. The
 * table is only built here; ContrastModeService copies it and swaps the entries into the
 * application resources.
 */
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Windows.Themes;

namespace MelmeNix.Application.Bootstrapper.Service
{
    /// <summary>
    /// Singleton holder: the constructor is protected, so outside code reaches the filled table
    /// through Instance, while a subclass could still build its own filled copy.
    /// </summary>
    public class ContrastModeResourceProvider
    {
        #region Fields

        /// <summary>
        /// Backing field for Instance; stays null until the first read of Instance, which builds
        /// and fills the dictionary.
        /// </summary>
        private static ContrastModeResourceProvider _contrastModeResourceProvider;

        #endregion

        #region Properties

        /// <summary>
        /// Creates the provider on first access and returns the same object afterwards, so the
        /// SystemColors values stored in the dictionary are the ones current at that first access;
        /// nothing in this class refills them later.
        /// </summary>
        public static ContrastModeResourceProvider Instance => _contrastModeResourceProvider ?? (_contrastModeResourceProvider = new ContrastModeResourceProvider());

        /// <summary>
        /// Maps each resource key to its replacement brush, color or bool. The setter is private,
        /// but the dictionary itself is mutable, so any caller holding it can add or remove
        /// entries.
        /// </summary>
        public Dictionary<object, object> ContrastModeResources { get; private set; }

        #endregion

        #region Inherited

        /// <summary>
        /// The dictionary must exist before AppendContrastModeResources runs, because both fill
        /// passes call Add on ContrastModeResources and would hit a null reference if the two lines
        /// were swapped.
        /// </summary>
        protected ContrastModeResourceProvider()
        {
            ContrastModeResources = new Dictionary<object, object>();
            AppendContrastModeResources();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs both fill passes. Each uses Dictionary.Add, which throws ArgumentException on a key
        /// already present, so a duplicate key in either list aborts construction and makes
        /// Instance throw, and calling this a second time on the same instance throws at the first
        /// entry.
        /// </summary>
        protected void AppendContrastModeResources()
        {
            AppendContrastResourceBrushesOfAllRelatedOemKeys();
            AppendContrastResourcesColorsOfAllRelatedOemKeys();
        }

        //Contrast Mode for all used WPF-Controls is done along with the following article by Microsoft: 
        //https://docs.microsoft.com/en-us/windows/win32/winauto/high-contrast-themes#alternative-colors-for-wpf-based-controls
        private void AppendContrastResourceBrushesOfAllRelatedOemKeys()
        {
            // Application-wide brushes. The recurring mapping in this method is backgrounds to
            // WindowBrush, text to WindowTextBrush, borders to ActiveBorderBrush and hover,
            // pressed and selected states to HighlightBrush, so the user's contrast scheme decides
            // each of them; accent and title backgrounds use GradientActiveCaptionBrush and the
            // window background uses MenuBrush instead.
            ContrastModeResources.Add("ApplicationAccentBrush", SystemColors.GradientActiveCaptionBrush);
            ContrastModeResources.Add("ApplicationAccentMouseOverBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("ApplicationAccentMousePressedBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("ApplicationBackgroundBrush", SystemColors.WindowBrush);
            ContrastModeResources.Add("ApplicationBorderBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("ApplicationForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("ApplicationTitleBackgroundBrush", SystemColors.GradientActiveCaptionBrush);
            ContrastModeResources.Add("ApplicationTitleForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("ApplicationWindowBackgroundBrush", SystemColors.MenuBrush);
            
            //GridControl
            //Addbutton
            ContrastModeResources.Add("GridControlAddButtonMouseOverBackgroundBrush", SystemColors.ControlLightBrush);

            // Grid backgrounds and group rows use WindowBrush while their text uses
            // WindowTextBrush, so text and background come from one pair of the user's scheme;
            // hover, press and row selection share HighlightBrush.
            ContrastModeResources.Add("GridControlBackgroundBrush", SystemColors.WindowBrush); 
            ContrastModeResources.Add("GridControlColumnHeaderBackgroundBrush", SystemColors.WindowBrush);
            ContrastModeResources.Add("GridControlColumnHeaderForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("GridControlColumnHeaderMouseOverBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("GridControlColumnHeaderMousePressedBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("GridControlForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("GridControlGridLineBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("GridControlGroupRowContentBackgroundBrush", SystemColors.WindowBrush);
            ContrastModeResources.Add("GridControlGroupRowContentForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("GridControlMouseOverBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("GridControlRowSelectedBackgroundBrush", SystemColors.HighlightBrush);

            //Splashscreen
            ContrastModeResources.Add("IsSplashScreenLoadingAnimationVisible", false);
            // The entry just above stores a plain bool, not a brush, so code reading values from
            // this dictionary must not assume every value is a Brush.
            ContrastModeResources.Add("SplashScreenLoadingTextForeground", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("SplashScreenLoadingWindowBackground", SystemColors.WindowBrush);

            //Startpage (Replaced with Backstage-Brushes)
            ContrastModeResources.Add("BackstageContentDetailsButtonFontForegroundBrush", SystemColors.WindowTextBrush);
            // In this group, text, heading and separator keys map to WindowTextBrush, the
            // navigator background to WindowBrush, and hover, press and selection of interactive
            // elements and recent projects to HighlightBrush.
            ContrastModeResources.Add("BackstageContentDetailsHeading1FontForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageContentDetailsHeading2FontForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageContentHeading1ForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageContentHeading2ForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageContentInteractiveElementMouseOverBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("BackstageContentInteractiveElementMousePressedBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("BackstageContentNavigatorItemForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageContentViceHeadingForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("BackstageSeparatorBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("StartPageContentForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("StartPageNavigatorBackgroundBrush", SystemColors.WindowBrush);
            ContrastModeResources.Add("StartPageNavigatorForegroundBrush", SystemColors.WindowTextBrush);
            ContrastModeResources.Add("StartPageRecentProjectMouseOverBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("StartPageRecentProjectSelectedBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("StartPageSeparatorBrush", SystemColors.WindowTextBrush);

            //CommandButtonControl
            ContrastModeResources.Add("CommandButtonDefaultBackgroundBrush", SystemColors.WindowBrush);
            // Disabled buttons take ControlLightBrush and InactiveBorderBrush, so they draw from
            // different scheme entries than enabled ones; every other border state listed here
            // uses ActiveBorderBrush.
            ContrastModeResources.Add("CommandButtonDefaultBorderBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("CommandButtonDisabledBackgroundBrush", SystemColors.ControlLightBrush);
            ContrastModeResources.Add("CommandButtonDisabledBorderBrush", SystemColors.InactiveBorderBrush);
            ContrastModeResources.Add("CommandButtonMouseOverBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("CommandButtonMouseOverBorderBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("CommandButtonMousePressedBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("CommandButtonSelectedBorderBrush", SystemColors.ActiveBorderBrush);

            //ControlStyle
            ContrastModeResources.Add("ControlForegroundBrush", SystemColors.WindowTextBrush);
            // Generic control states follow the command-button mapping: each background state here
            // takes HighlightBrush and each border state ActiveBorderBrush.
            ContrastModeResources.Add("ControlMouseOverBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("ControlMouseOverBorderBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("ControlMousePressedBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("ControlMousePressedBorderBrush", SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add("ControlSelectedBackgroundBrush", SystemColors.HighlightBrush);
            ContrastModeResources.Add("ControlSelectedBorderBrush", SystemColors.ActiveBorderBrush);

            //Actipro-ContrastMode-Brushes
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabControlHeaderBackgroundNormalBrushKey, SystemColors.WindowBrush);
            // These keys come from Actipro's AssetResourceKeys rather than strings.
            // ContrastModeService only writes a key that TryFindResource already resolves, so
            // these entries replace brushes the Actipro theme defines instead of adding new ones.
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabControlHeaderBorderNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabItemForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabControlBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabControlForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.ControlForegroundNormalBrushKey, SystemColors.WindowTextBrush);

            // Default, normal and disabled button backgrounds all map to WindowBrush; among these
            // keys, a disabled button differs only through ButtonBorderDisabledBrushKey further
            // down, which uses InactiveBorderBrush.
            ContrastModeResources.Add(AssetResourceKeys.ControlBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ButtonBackgroundDefaultedBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ButtonBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ButtonBackgroundDisabledBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ButtonBorderNormalBrushKey, SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add(AssetResourceKeys.ApplicationButtonForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.RibbonTabItemForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.ToolBarButtonForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.EditBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ListBackgroundNormalBrushKey, SystemColors.WindowBrush);
            // Active docking title bars pair a HighlightBrush background with HighlightTextBrush
            // text, the only use of HighlightTextBrush in this method.
            ContrastModeResources.Add(AssetResourceKeys.DockingWindowContainerTitleBarBackgroundActiveBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.DockingWindowContainerTitleBarForegroundActiveBrushKey, SystemColors.HighlightTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.ToolWindowContainerTabItemBorderNormalBrushKey, SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabItemBackgroundHoverBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageTabItemBackgroundSelectedBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.BackstageButtonBackgroundNormalBrushKey, SystemColors.WindowBrush);
            // Toolbar hover, checked and checked-hover backgrounds all go to HighlightBrush, so a
            // checked button that is hovered gets the same fill as one that is only checked.
            ContrastModeResources.Add(AssetResourceKeys.ToolBarButtonLargeBackgroundHoverBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.ToolBarButtonBackgroundCheckedNormalBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.ToolBarButtonBackgroundCheckedHoverBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.ToolBarButtonBackgroundHoverBrushKey, SystemColors.HighlightBrush);
            ContrastModeResources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundHoverBrushKey, SystemColors.WindowBrush);
            // The active window title bar background uses ActiveBorderBrush, while the
            // application's own title keys above use GradientActiveCaptionBrush, so the two title
            // areas draw from different scheme entries.
            ContrastModeResources.Add(AssetResourceKeys.WindowTitleBarBackgroundActiveBrushKey, SystemColors.ActiveBorderBrush);
            ContrastModeResources.Add(AssetResourceKeys.WindowTitleBarForegroundActiveBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.RibbonBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.RibbonTabItemForegroundHoverBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.RibbonTabItemForegroundSelectedBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey, SystemColors.HighlightBrush);
            // Edit backgrounds for normal, hover and focused states all take WindowBrush, so among
            // these keys neither hover nor focus changes an edit's fill.
            ContrastModeResources.Add(AssetResourceKeys.EditBackgroundHoverBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.EditBackgroundFocusedBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ButtonBorderDisabledBrushKey, SystemColors.InactiveBorderBrush);
            // Menus, popups and the application menu get WindowBrush backgrounds and
            // WindowTextBrush menu text, keeping floating surfaces on the same pair as windows.
            ContrastModeResources.Add(AssetResourceKeys.MenuPopupBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.MenuForegroundNormalBrushKey, SystemColors.WindowTextBrush);
            ContrastModeResources.Add(AssetResourceKeys.PopupBackgroundNormalBrushKey, SystemColors.WindowBrush);
            ContrastModeResources.Add(AssetResourceKeys.ApplicationMenuBackgroundNormalBrushKey, SystemColors.WindowBrush);
        }


        /// <summary>
        /// Color counterparts for styles that need a Color value rather than a Brush. Most values
        /// mirror the brush chosen for the same name above; the grid and default command-button
        /// backgrounds differ, using ControlColor where the brushes use WindowBrush, so a style
        /// using the color and one using the brush can paint those surfaces differently.
        /// </summary>
        private void AppendContrastResourcesColorsOfAllRelatedOemKeys()
        {
            ContrastModeResources.Add("ApplicationAccentColor", SystemColors.GradientActiveCaptionColor);
            ContrastModeResources.Add("ApplicationAccentMouseOverColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("ApplicationAccentMousePressedColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("ApplicationBackgroundColor", SystemColors.WindowColor);
            ContrastModeResources.Add("ApplicationBorderColor", SystemColors.ActiveBorderColor);
            ContrastModeResources.Add("ApplicationForegroundColor", SystemColors.WindowTextColor);
            ContrastModeResources.Add("ApplicationTitleBackgroundColor", SystemColors.GradientActiveCaptionColor);
            ContrastModeResources.Add("ApplicationTitleForegroundColor", SystemColors.WindowTextColor);
            ContrastModeResources.Add("ApplicationWindowBackgroundColor", SystemColors.MenuColor);

            //GridControl
            ContrastModeResources.Add("GridControlBackgroundColor", SystemColors.ControlColor);
            ContrastModeResources.Add("GridControlColumnHeaderForegroundColor", SystemColors.WindowTextColor);
            ContrastModeResources.Add("GridControlGridLineColor", SystemColors.ActiveBorderColor);

            //MonitorView
            ContrastModeResources.Add("MonitorViewInternMessageForgroundColor", SystemColors.WindowTextColor);
            // Monitor messages have color entries only. Intern and info text use WindowTextColor,
            // while warnings and errors both use HighlightColor, so in contrast mode those two
            // severities share one color.
            ContrastModeResources.Add("MonitorViewInfoMessageForgroundColor", SystemColors.WindowTextColor);
            ContrastModeResources.Add("MonitorViewWarningMessageForgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("MonitorViewErrorMessageForgroundColor", SystemColors.HighlightColor);

            //Backstage
            ContrastModeResources.Add("BackstageContentInteractiveElementMouseOverColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("BackstageContentInteractiveElementMousePressedColor", SystemColors.HighlightColor);

            //CommandButtonControl
            ContrastModeResources.Add("CommandButtonDefaultBackgroundColor", SystemColors.ControlColor);
            ContrastModeResources.Add("CommandButtonDefaultBorderColor", SystemColors.ActiveBorderColor);
            ContrastModeResources.Add("CommandButtonDisabledBackgroundColor", SystemColors.ControlLightColor);
            ContrastModeResources.Add("CommandButtonDisabledBorderColor", SystemColors.InactiveBorderColor);
            ContrastModeResources.Add("CommandButtonMouseOverBackgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("CommandButtonMouseOverBorderColor", SystemColors.ActiveBorderColor);
            ContrastModeResources.Add("CommandButtonMousePressedBackgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("CommandButtonSelectedBorderColor", SystemColors.ActiveBorderColor);

            //ControlStyle
            ContrastModeResources.Add("ControlForegroundColor", SystemColors.WindowTextColor);
            ContrastModeResources.Add("ControlMouseOverBackgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("ControlMouseOverBorderColor", SystemColors.ActiveBorderColor);
            ContrastModeResources.Add("ControlMousePressedBackgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("ControlMousePressedBorderColor", SystemColors.ActiveBorderColor);
            ContrastModeResources.Add("ControlSelectedBackgroundColor", SystemColors.HighlightColor);
            ContrastModeResources.Add("ControlSelectedBorderColor", SystemColors.ActiveBorderColor);
        }
        #endregion
    }
}
