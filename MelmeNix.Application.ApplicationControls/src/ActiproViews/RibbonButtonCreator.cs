/*
 * Static factory methods that turn ribbon button view models into Actipro ribbon controls: plain
 * buttons, popup buttons and check boxes. Each method copies name, key tip, tooltip text and
 * automation id once at creation. It then binds caption, visibility, icons and custom style one
 * way, so later view model changes reach the control. The two check box overloads share
 * CreateCheckBoxButtonImpl and differ only in how IsChecked is bound.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Constants;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    internal class RibbonButtonCreator
    {
        /// <summary>
        /// defaultStyle defaults to DefaultStyles.RibbonButtonStyle, so callers pass a key only to
        /// override it.
        /// </summary>
        public static Button CreateButton(RibbonButtonViewModel ribbonButtonViewModel, string defaultStyle = DefaultStyles.RibbonButtonStyle)
        {
            // The command goes into the constructor rather than a binding, so a later change of
            // the view model's Command is not seen by this button. The same holds for the name,
            // key tip and tooltips set in the initializer.
            var ribbonButton = new BindableRibbonButton(ribbonButtonViewModel.Command)
            {
                Name = ribbonButtonViewModel.Name,
                KeyTipAccessText = ribbonButtonViewModel.KeyAccessTip,
                ScreenTipHeader = ribbonButtonViewModel.TooltipHeader,
                ScreenTipDescription = ribbonButtonViewModel.TooltipContent
            };

            ribbonButton.SetValue(AutomationProperties.AutomationIdProperty, ribbonButtonViewModel.AutomationId);
            // defaultStyle is a resource key, and the style is looked up at run time by that key
            // rather than fixed here.
            ribbonButton.SetResourceReference(Button.StyleProperty, defaultStyle);
            ribbonButton.SetupBinding(Button.LabelProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.Caption), BindingMode.OneWay);
            ribbonButton.SetupVisibilityBinding(ribbonButtonViewModel);
            ribbonButton.SetupBinding(Button.ImageSourceSmallProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.SmallIcon), BindingMode.OneWay);
            ribbonButton.SetupBinding(Button.ImageSourceLargeProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.LargeIcon), BindingMode.OneWay);
            ribbonButton.SetupBinding(BindableRibbonButton.CustomStyleProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.CustomStyle), BindingMode.OneWay);

            return ribbonButton;
        }

        public static PopupRibbonButton CreatePopupButton(RibbonButtonViewModel ribbonButtonViewModel)
        {
            // Unlike CreateButton, this method passes no command, sets no tooltip header and
            // references no default style resource.
            var ribbonButton = new PopupRibbonButton()
            {
                Name = ribbonButtonViewModel.Name,
                KeyTipAccessText = ribbonButtonViewModel.KeyAccessTip,
                ScreenTipDescription = ribbonButtonViewModel.TooltipContent,
            };

            ribbonButton.SetValue(AutomationProperties.AutomationIdProperty, ribbonButtonViewModel.AutomationId);
            ribbonButton.SetupBinding(PopupRibbonButton.LabelProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.Caption), BindingMode.OneWay);
            ribbonButton.SetupVisibilityBinding(ribbonButtonViewModel);
            ribbonButton.SetupBinding(PopupRibbonButton.ImageSourceSmallProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.SmallIcon), BindingMode.OneWay);
            ribbonButton.SetupBinding(PopupRibbonButton.ImageSourceLargeProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.LargeIcon), BindingMode.OneWay);
            // The popup button's DataContext is the view model's current Command object, kept in
            // sync in both directions.
            ribbonButton.SetupBinding(PopupRibbonButton.DataContextProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.Command), BindingMode.TwoWay);
            ribbonButton.SetupBinding(PopupRibbonButton.CustomStyleProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.CustomStyle), BindingMode.OneWay);

            return ribbonButton;
        }

        /// <summary>
        /// Method for checkBox button that can bind custom button action, must change IsChecked two way binding due to 
        /// existing bug in VM when it's bind both ways.
        /// </summary>
        public static CheckBox CreateCheckBoxButton(RibbonStateButtonViewModel ribbonStateButtonViewModel, string defaultStyle,
            BindingMode isCheckedBindingMode = BindingMode.TwoWay)
        {
            var ribbonButton = CreateCheckBoxButtonImpl(ribbonStateButtonViewModel, defaultStyle);
            // IsChecked is bound after the shared setup, using the caller's mode. It is two way
            // unless the caller passes another mode; for example, OneWay keeps the control from
            // writing back to the view model.
            ribbonButton.SetupBinding(CheckBox.IsCheckedProperty, ribbonStateButtonViewModel, nameof(ribbonStateButtonViewModel.IsChecked), isCheckedBindingMode);

            return ribbonButton;
        }

        /// <summary>
        /// Method use for check boxes which does not need custom commands bindings and only use relative view model properties, and inner commands for
        /// changing IsChecked property state
        /// </summary>
        public static CheckBox CreateCheckBoxButton(RibbonCheckBoxViewModel ribbonCheckBoxViewModel, string defaultStyle)
        {
            var ribbonButton = CreateCheckBoxButtonImpl(ribbonCheckBoxViewModel, defaultStyle);
            // This overload always binds IsChecked two way.
            ribbonButton.SetupBinding(CheckBox.IsCheckedProperty, ribbonCheckBoxViewModel, nameof(ribbonCheckBoxViewModel.IsChecked), BindingMode.TwoWay);

            return ribbonButton;
        }

        /// <summary>
        /// Implementation of creating needed ribbon checkbox button, from state model profile checkbox and from view model profile checkbox button,
        /// first come from inside application, and second is in plugins
        /// </summary>
        private static CheckBox CreateCheckBoxButtonImpl(RibbonButtonViewModel ribbonButtonViewModel, string defaultStyle)
        {
            // The parameter is the base RibbonButtonViewModel, so both RibbonStateButtonViewModel
            // and RibbonCheckBoxViewModel reach here through that shared type. As in CreateButton,
            // the command is fixed at construction.
            var ribbonButton = new BindableCheckBox(ribbonButtonViewModel.Command)
            {
                Name = ribbonButtonViewModel.Name,
                KeyTipAccessText = ribbonButtonViewModel.KeyAccessTip,
                ScreenTipHeader = ribbonButtonViewModel.TooltipHeader,
                ScreenTipDescription = ribbonButtonViewModel.TooltipContent,
            };

            ribbonButton.SetValue(AutomationProperties.AutomationIdProperty, ribbonButtonViewModel.AutomationId);
            ribbonButton.SetResourceReference(CheckBox.StyleProperty, defaultStyle);
            ribbonButton.SetupBinding(CheckBox.LabelProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.Caption), BindingMode.OneWay);
            ribbonButton.SetupVisibilityBinding(ribbonButtonViewModel);
            ribbonButton.SetupBinding(CheckBox.ImageSourceSmallProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.SmallIcon), BindingMode.OneWay);
            ribbonButton.SetupBinding(CheckBox.ImageSourceLargeProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.LargeIcon), BindingMode.OneWay);
            // IsChecked is left unbound here; each public overload adds it with its own mode.
            ribbonButton.SetupBinding(BindableCheckBox.CustomStyleProperty, ribbonButtonViewModel, nameof(ribbonButtonViewModel.CustomStyle), BindingMode.OneWay);

            return ribbonButton;
        }
    }
}
