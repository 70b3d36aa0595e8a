/*
 * Places one ribbon control for each device-function view model into a stack panel of the
 * device-functions group, choosing the panel and the control by the view model's Name.
 * Configuration, observe and compare entries go into the "CompareConfigObserver" panel, and
 * diagnosis, channel and additional-functions entries go into "DiagAdditionFuncChannelFunc". Any
 * other name is handed to PluginButtonsCreator. The panels must already be in the group, as
 * DeviceRibbonGroupCreator builds them; when the panel lookup fails, or the view model is not the
 * type a name expects, nothing is added. Compare and additional-functions popups are built and
 * bound here, and the other names use RibbonButtonCreator.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Device
{
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    using ActiproSoftware.Windows.Controls.Ribbon.Controls;
    using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

    using Cinch;

    using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
    using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

    using EventTrigger = System.Windows.Interactivity.EventTrigger;

    /// <summary>
    /// Class for the creation od the device function buttons
    /// </summary>
    internal class DeviceFunctionButtonsCreator
    {
        /// <summary>
        /// Creates the button.
        /// </summary>
        /// <param name="deviceFunctionGroup">The ribbon group.</param>
        /// <param name="tabGroupItemViewModel">The tab group item view model.</param>
        public static void CreateButton(
            BindableRibbonGroup deviceFunctionGroup,
            RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // The name picks the helper; any name not listed, null included, falls to the default
            // branch and the plugin path.
            switch (tabGroupItemViewModel.Name)
            {
                case "ConfigurationUI":
                case "ObserveUI":
                case "CompareUI":
                    CreateConfigObserverCompareButton(deviceFunctionGroup, tabGroupItemViewModel);
                    break;

                case "DiagnosisUI":
                case "ChannelFunctions":
                case "AdditionalFunctions":
                    CreateDiagChannelAdditionalFuncsButton(deviceFunctionGroup, tabGroupItemViewModel);
                    break;

                default:
                    CreateCustomButton(deviceFunctionGroup, tabGroupItemViewModel);
                    break;
            }
        }

        private static void CreateConfigObserverCompareButton(
            BindableRibbonGroup deviceOpGroup,
            RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // The panel is found by name; if the group was built without it, the item gets no
            // button and no error is raised.
            var stackPanel = StackPanelFinder.Find(deviceOpGroup, "CompareConfigObserver");
            if (stackPanel == null)
            {
                return;
            }

            // The second switch on the same name picks the control type; the caller sends only the
            // three names handled here.
            switch (tabGroupItemViewModel.Name)
            {
                case "ConfigurationUI":
                case "ObserveUI":
                    // A configuration or observe entry must be a RibbonButtonViewModel; any view
                    // model not of that type is dropped silently.
                    var viewModel = tabGroupItemViewModel as RibbonButtonViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }

                    var ribbonButton = RibbonButtonCreator.CreatePopupButton(viewModel);
                    stackPanel.Children.Add(ribbonButton);

                    break;
                case "CompareUI":
                    // Compare needs a menu view model, because its MenuItems feed the popup's
                    // device menu.
                    var ribbonMenuButtonViewModel = tabGroupItemViewModel as RibbonMenuButtonViewModel;
                    if (ribbonMenuButtonViewModel == null)
                    {
                        return;
                    }

                    var popupButton = CreateCompareButton(ribbonMenuButtonViewModel);
                    stackPanel.Children.Add(popupButton);

                    break;
            }
        }

        /// <summary>
        /// Builds the compare popup from the shared base button. IsEnabled is bound two-way to the
        /// view model, and a RibbonDeviceMenu becomes the popup content.
        /// </summary>
        private static PopupButton CreateCompareButton(RibbonMenuButtonViewModel ribbonMenuButtonViewModel)
        {
            var popupButton = CreatePopupButton(ribbonMenuButtonViewModel);

            BindingCreator.SetupBinding(popupButton, UIElement.IsEnabledProperty, ribbonMenuButtonViewModel, nameof(RibbonMenuButtonViewModel.IsEnabled), BindingMode.TwoWay);

            var deviceMenu = new RibbonDeviceMenu();
            // The menu's DataContext is the view model's MenuItems, set through a one-way binding
            // rather than a direct assignment.
            BindingCreator.SetupBinding(deviceMenu, FrameworkElement.DataContextProperty, ribbonMenuButtonViewModel, nameof(RibbonMenuButtonViewModel.MenuItems), BindingMode.OneWay);
            popupButton.PopupContent = deviceMenu;

            return popupButton;
        }

        private static void CreateDiagChannelAdditionalFuncsButton(
            BindableRibbonGroup deviceOpGroup,
            RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // Same lookup pattern as the other panel; a missing "DiagAdditionFuncChannelFunc"
            // panel means no button.
            var stackPanel = StackPanelFinder.Find(deviceOpGroup, "DiagAdditionFuncChannelFunc");
            if (stackPanel == null)
            {
                return;
            }

            switch (tabGroupItemViewModel.Name)
            {
                case "DiagnosisUI":
                case "ChannelFunctions":
                    var viewModel = tabGroupItemViewModel as RibbonButtonViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }

                    var ribbonButton = RibbonButtonCreator.CreatePopupButton(viewModel);
                    stackPanel.Children.Add(ribbonButton);

                    break;
                case "AdditionalFunctions":
                    // Additional functions needs a state view model, because its IsChecked value
                    // drives whether the popup is open.
                    var ribbonMenuButtonViewModel = tabGroupItemViewModel as RibbonStateButtonViewModel;
                    if (ribbonMenuButtonViewModel == null)
                    {
                        return;
                    }

                    var popupButton = CreateAdditionalFunctionsButton(ribbonMenuButtonViewModel);
                    stackPanel.Children.Add(popupButton);

                    break;
            }
        }

        /// <summary>
        /// Builds a popup whose open state is bound two-way to IsChecked: opening or closing the
        /// popup updates IsChecked, and a change of IsChecked opens or closes it. StaysOpenOnClick
        /// is false, so a click inside the popup lets it close.
        /// </summary>
        private static PopupButton CreateAdditionalFunctionsButton(RibbonStateButtonViewModel ribbonStateButtonViewModel)
        {
            var popupButton = CreatePopupButton(ribbonStateButtonViewModel);
            popupButton.StaysOpenOnClick = false;

            BindingCreator.SetupBinding(popupButton, UIElement.IsEnabledProperty, ribbonStateButtonViewModel, nameof(RibbonStateButtonViewModel.IsEnabled), BindingMode.TwoWay);
            BindingCreator.SetupBinding(popupButton, PopupButtonBase.IsPopupOpenProperty, ribbonStateButtonViewModel, nameof(RibbonStateButtonViewModel.IsChecked), BindingMode.TwoWay);

            // The same command is wired to two events, a mouse press on the button and the popup
            // opening, and each has its own trigger attached to the button.
            CreateEventTrigger("PreviewMouseDown", ribbonStateButtonViewModel.Command).Attach(popupButton);
            CreateEventTrigger("PopupOpened", ribbonStateButtonViewModel.Command).Attach(popupButton);

            return popupButton;
        }

        /// <summary>
        /// Copies the caption, icons, key tip, tooltip, name and automation id of any group item
        /// view model onto a new BindableRibbonPopupButton. These are plain assignments, not
        /// bindings, so the button keeps the values it had at creation, and only the callers add
        /// live bindings. The "TouchRibbonPopupButton" style is set as a resource reference, so it
        /// is resolved by resource lookup rather than fixed here.
        /// </summary>
        private static PopupButton CreatePopupButton(RibbonGroupItemViewModel ribbonGroupItemViewModel)
        {
            var popupButton = new BindableRibbonPopupButton();

            popupButton.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, ribbonGroupItemViewModel.AutomationId);
            popupButton.Name = ribbonGroupItemViewModel.Name;
            popupButton.Label = ribbonGroupItemViewModel.Caption;
            popupButton.ImageSourceSmall = ribbonGroupItemViewModel.SmallIcon;
            popupButton.ImageSourceLarge = ribbonGroupItemViewModel.LargeIcon;
            popupButton.KeyTipAccessText = ribbonGroupItemViewModel.KeyAccessTip;
            popupButton.ScreenTipDescription = ribbonGroupItemViewModel.TooltipContent;
            popupButton.SetResourceReference(FrameworkElement.StyleProperty, "TouchRibbonPopupButton");

            return popupButton;
        }

        /// <summary>
        /// Returns a System.Windows.Interactivity EventTrigger (aliased at the top to avoid the
        /// System.Windows type of the same name) that listens for the named event on the element it
        /// is attached to. Its single action, an EventToCommandTrigger, carries the given command.
        /// </summary>
        private static EventTrigger CreateEventTrigger(
            string eventName,
            ICommand command)
        {
            var parent = new EventTrigger()
                             {
                                 EventName = eventName
                             };

            var child = new EventToCommandTrigger();
            child.Command = command;

            parent.Actions.Add(child);

            return parent;
        }

        /// <summary>
        /// Names this creator does not know are forwarded with the device-functions group, so
        /// plugin buttons land in that group.
        /// </summary>
        private static void CreateCustomButton(BindableRibbonGroup deviceFunctionGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            PluginButtonsCreator.CreateButton(deviceFunctionGroup, tabGroupItemViewModel);
        }
    }
}
