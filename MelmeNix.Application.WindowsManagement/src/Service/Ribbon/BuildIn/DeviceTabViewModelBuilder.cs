/*
 * Assembles the Device ribbon tab. BuildTab receives an edit group and a device catalogue group
 * already built by the caller and places them first and last, around two groups built here:
 * communication operations and device functions. Most buttons are plain command buttons made
 * through base-class helpers from a name, resource keys, an automation id, a key tip, icon paths
 * and an orientation group id. The Compare menu and the Additional Functions button are different:
 * their enabled state, and for Compare its menu items, come from adapters that listen to the menu
 * builder's DeviceMenuChanged event. Both adapters start disabled until that event first arrives.
 * Pressing Additional Functions composes a context menu from the menu builder at that moment and
 * opens it under the pressed popup button.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Cinch;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Model;
using MelmeNix.Application.UiAutomation;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    internal class DeviceTabViewModelBuilder : BuildInTabViewModelBuilder
    {
        #region Private Fields

        private readonly IDeviceCommands _deviceCommands;
        private readonly IDeviceRibbonMenuBuilder _deviceRibbonMenuBuilder;

        #endregion Private Fields

        #region Public Constructors

        public DeviceTabViewModelBuilder(IDeviceCommands deviceCommands, ILocalizeService localizeService, IDeviceRibbonMenuBuilder deviceRibbonMenuBuilder) : base(localizeService)
        {
            _deviceCommands = deviceCommands;
            _deviceRibbonMenuBuilder = deviceRibbonMenuBuilder;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// The caller owns the two groups passed in, and they are added as given. The resulting
        /// group order is edit, device operations, device functions, catalogue.
        /// </summary>
        public RibbonTabViewModel BuildTab(RibbonGroupViewModel editGroupViewModel, RibbonGroupViewModel deviceCatalogGroupViewModel)
        {
            RibbonTabViewModel ribbonTabViewModel = CreateTabViewModel("DEVICE", "RibbonTab_Text_Home",
                AutomationId.MainPage.Ribbon.RibbonElements.DeviceTab, "D");

            ribbonTabViewModel.Groups.Add(editGroupViewModel);

            RibbonGroupViewModel ribbonGroupViewModel = CreateDeviceOperationGroup();
            ribbonTabViewModel.Groups.Add(ribbonGroupViewModel);

            ribbonGroupViewModel = CreateDeviceFunctionsGroup();
            ribbonTabViewModel.Groups.Add(ribbonGroupViewModel);

            ribbonTabViewModel.Groups.Add(deviceCatalogGroupViewModel);
            return ribbonTabViewModel;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sets up three orientation groups: Connection holds connect and disconnect, LoadStore
        /// holds load and store, and OnlineOfflineUi holds the two parameterize buttons. Each
        /// button's last argument must match one of these ids.
        /// </summary>
        private RibbonGroupViewModel CreateDeviceOperationGroup()
        {
            RibbonGroupViewModel ribbonGroupViewModel = CreateGroupViewModel("DeviceOperations", "RibbonGroup_Text_Communication",
                "/MelmeNix.Application.Resources;component/Images/Image16/communication_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/communication_normal.png");

            RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("Connection", GroupChildrenOrientation.Horizontal, false);
            ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("LoadStore", GroupChildrenOrientation.Horizontal, true);
            ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("OnlineOfflineUi", GroupChildrenOrientation.Vertical, true);
            ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            // Every button in this group passes a 32-pixel icon path after the 16-pixel one. The
            // device function buttons pass string.Empty in that position instead.
            RibbonGroupItemViewModel ribbonGroupItemViewModel =
                CreateButtonViewModel("Connect", "DeviceAction_Text_Connect",
                    AutomationId.MainPage.Ribbon.Device.DeviceElements.Connect, "CN", "DeviceAction_Tooltip_Connect",
                    "/MelmeNix.Application.Resources;component/Images/Image16/connect_normal.png",
                    "/MelmeNix.Application.Resources;component/Images/Image32/connect_normal.png",
                    _deviceCommands.GoOnline, "Connection");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("Disconnect", "DeviceAction_Text_Disconnect",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.Disconnect, "DC", "DeviceAction_Tooltip_Disconnect",
                "/MelmeNix.Application.Resources;component/Images/Image16/disconnect_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/disconnect_normal.png",
                _deviceCommands.GoOffline, "Connection");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("LoadFromDevice", "DeviceAction_Text_LoadFromDevice",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.LoadfromDevice, "LD", "DeviceAction_Tooltip_LoadFromDevice",
                "/MelmeNix.Application.Resources;component/Images/Image16/load_from_device_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/load_from_device_normal.png",
                _deviceCommands.LoadFromDevice, "LoadStore");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("StoreToDevice", "DeviceAction_Text_StoreToDevice",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.StoreToDevice, "SD", "DeviceAction_Tooltip_StoreToDevice",
                "/MelmeNix.Application.Resources;component/Images/Image16/store_to_device_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/store_to_device_normal.png",
                _deviceCommands.StoreToDevice, "LoadStore");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("OfflineUI", "DeviceAction_Text_Parameterize",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.SetOfflineParameter, "OF", "DeviceAction_Tooltip_Parameterize",
                "/MelmeNix.Application.Resources;component/Images/Image16/offline_parameters_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/offline_parameters_normal.png",
                _deviceCommands.Parameterize, "OnlineOfflineUi");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("OnlineUI", "DeviceAction_Text_ParameterizeOnline",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.SetOnlineParameter, "ON", "DeviceAction_Tooltip_ParameterizeOnline",
                "/MelmeNix.Application.Resources;component/Images/Image16/online_parameters_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/online_parameters_normal.png",
                _deviceCommands.ParameterizeOnline, "OnlineOfflineUi");
            ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            return ribbonGroupViewModel;
        }

        /// <summary>
        /// Sets up two vertical orientation groups. Configuration, Observe and Compare go to
        /// CompareConfigObserver; Diagnosis, Channel Functions and Additional Functions go to
        /// DiagAdditionFuncChannelFunc.
        /// </summary>
        private RibbonGroupViewModel CreateDeviceFunctionsGroup()
        {
            RibbonGroupViewModel proEditGroupViewModel = CreateGroupViewModel("DeviceFunctions", "RibbonGroup_Text_DeviceFunctions",
                "/MelmeNix.Application.Resources;component/Images/Image16/device_functions_normal.png",
                "/MelmeNix.Application.Resources;component/Images/Image32/device_functions_normal.png");

            RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("CompareConfigObserver", GroupChildrenOrientation.Vertical, false);
            proEditGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("DiagAdditionFuncChannelFunc", GroupChildrenOrientation.Vertical, false);
            proEditGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            RibbonGroupItemViewModel ribbonGroupItemViewModel =
                CreateButtonViewModel("ConfigurationUI", "DeviceAction_Text_Configuration",
                    AutomationId.MainPage.Ribbon.Device.DeviceElements.Configuration, "CF", "DeviceAction_Tooltip_Configuration",
                    "/MelmeNix.Application.Resources;component/Images/Image16/configuration_normal.png", string.Empty,
                    _deviceCommands.Configuration, "CompareConfigObserver");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("ObserveUI", "DeviceAction_Text_Observe",
                                       AutomationId.MainPage.Ribbon.Device.DeviceElements.Observe, "OB", "DeviceAction_Tooltip_Observe",
                                       "/MelmeNix.Application.Resources;component/Images/Image16/observe_normal.png", string.Empty,
                                       _deviceCommands.Observe, "CompareConfigObserver");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            // One adapter object serves as both the enable-state adapter and the menu adapter. Its
            // menu items and enabled flag are therefore updated together from the same
            // DeviceMenuChanged event.
            CompareMenuAdapter compareMenuAdapter = new CompareMenuAdapter(_deviceRibbonMenuBuilder);
            ribbonGroupItemViewModel = CreateMenuButtonViewModel("CompareUI", compareMenuAdapter, compareMenuAdapter,
                "DeviceAction_Text_Compare", AutomationId.MainPage.Ribbon.Device.DeviceElements.Compare, "CM", "DeviceAction_Tooltip_Compare",
                "/MelmeNix.Application.Resources;component/Images/Image16/compare_normal.png", string.Empty, "CompareConfigObserver");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("DiagnosisUI", "DeviceAction_Text_Diagnosis",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.Diagnosis, "DG", "DeviceAction_Tooltip_Diagnosis",
                "/MelmeNix.Application.Resources;component/Images/Image16/diagnosis_normal.png", string.Empty,
                _deviceCommands.Diagnosis, "DiagAdditionFuncChannelFunc");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            ribbonGroupItemViewModel = CreateButtonViewModel("ChannelFunctions", "DeviceAction_Text_ChannelFunctions",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.ChannelFunctions, "CH", "DeviceAction_Tooltip_ChannelFunctions",
                "/MelmeNix.Application.Resources;component/Images/Image16/channel_functions_normal.png", string.Empty,
                _deviceCommands.ChannelFunctions, "DiagAdditionFuncChannelFunc");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            // The enabled flag is shared: the adapter drives the button's state, and the command's
            // can-execute lambda reads enableAdapter.IsEnabled each time it is queried. Execution
            // is routed to PreviewSelectAdditionalFunctions with the command parameter.
            AdditionalFuncEnableAdapter enableAdapter = new AdditionalFuncEnableAdapter(_deviceRibbonMenuBuilder);
            SimpleCommand<object, object> showAdditionalFunctionsMenu = new SimpleCommand<object, object>(((obj) => enableAdapter.IsEnabled), PreviewSelectAdditionalFunctions);
            ribbonGroupItemViewModel = CreateStateButtonViewModel("AdditionalFunctions", enableAdapter, "DeviceAction_Text_AdditionalFunctions",
                AutomationId.MainPage.Ribbon.Device.DeviceElements.AdditionalFunctions, "AF", "DeviceAction_Tooltip_AdditionalFunctions",
                "/MelmeNix.Application.Resources;component/Images/Image16/additional_functions_normal.png", string.Empty,
                showAdditionalFunctionsMenu, "DiagAdditionFuncChannelFunc");
            proEditGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);

            return proEditGroupViewModel;
        }

        /// <summary>
        /// Expects the command parameter to be an EventToCommandArgs whose Sender is a PopupButton.
        /// For any other parameter, another sender type, or a menu builder result that is not a
        /// ContextMenu, it returns without showing anything.
        /// </summary>
        private void PreviewSelectAdditionalFunctions(object obj)
        {
            EventToCommandArgs eventToCommandArgs = obj as EventToCommandArgs;
            if (eventToCommandArgs == null)
            {
                return;
            }

            PopupButton popupButton = eventToCommandArgs.Sender as PopupButton;

            if (popupButton == null)
            {
                return;
            }

            // The menu is composed again on every press, so it reflects the menu builder's state
            // at that moment rather than when the tab was built.
            if (!(_deviceRibbonMenuBuilder.ComposeAdditionalFunctionContextMenu() is ContextMenu contextMenu))
            {
                return;
            }

            // The application font family from the OEM resources is applied only when a value is
            // found; otherwise the menu keeps its default font.
            FontFamily fontFamily = (FontFamily)OEMResourcesManager.Current.GetObject("ApplicationFontFamily");
            if (fontFamily != null)
            {
                contextMenu.FontFamily = fontFamily;
            }

            SetKeyboardAsPrimaryInputDevice();
            // The menu is attached to the button and placed 5 units below it before IsOpen is set,
            // so that placement is already in effect when it opens.
            popupButton.ContextMenu = contextMenu;
            contextMenu.PlacementTarget = popupButton;
            contextMenu.Placement = PlacementMode.Bottom;
            contextMenu.VerticalOffset = 5;
            contextMenu.IsOpen = true;
            // UIAutomation binding
            contextMenu.SetBinding(AutomationProperties.AutomationIdProperty, AutomationId.ContextMenu.ContextMenuElements.AdditionalFunctionsContextMenu);
            // The handler captures the button and detaches the menu once it closes. Each press
            // then attaches a newly composed menu rather than keeping an old one on the button.
            contextMenu.Closed += (o, args) => { popupButton.ContextMenu = null; };
            // Gives the opened menu keyboard focus.
            contextMenu.Focus();
        }

        /// <summary>
        /// Uses reflection to look up the non-public _mostRecentInputDevice field of InputManager,
        /// searching both instance and static members, and sets it to the current primary keyboard
        /// device. The first match is used. If that member is not a FieldInfo, the null-conditional
        /// call skips the write.
        /// </summary>
        private void SetKeyboardAsPrimaryInputDevice()
        {
            MemberInfo[] members = typeof(InputManager).GetMember("_mostRecentInputDevice", MemberTypes.Field,
                                                                  BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

            (members[0] as FieldInfo)?.SetValue(InputManager.Current, InputManager.Current.PrimaryKeyboardDevice);
        }

        #endregion Private Methods

        #region Adapter Class

        /// <summary>
        /// Starts disabled with an empty item collection. Each DeviceMenuChanged replaces both with
        /// the Compare entry's children and enabled flag.
        /// </summary>
        private class CompareMenuAdapter : IButtonEnableStateAdapter, IRibbonMenuAdapter
        {
            public CompareMenuAdapter(IDeviceRibbonMenuBuilder deviceRibbonMenuBuilder)
            {
                // The subscription is made here and never removed, so the menu builder keeps this
                // adapter referenced for as long as the builder lives.
                deviceRibbonMenuBuilder.DeviceMenuChanged += OnDeviceMenuChanged;
                IsEnabled = false;
                MenuItems = new AddRangeObservableCollection<MenuBuilderItem>();
            }

            /// <summary>
            /// This is a plain auto-property, so assigning it from outside raises no
            /// IsEnabledChanged; only OnDeviceMenuChanged raises that event.
            /// </summary>
            public bool IsEnabled { get; set; }

            public event EventHandler IsEnabledChanged;

            public AddRangeObservableCollection<MenuBuilderItem> MenuItems { get; set; }

            public event EventHandler MenuItemsChanged;

            /// <summary>
            /// The same collection instance is kept and refilled with Clear and AddRange, so
            /// anything holding MenuItems sees the new children. MenuItemsChanged is raised after
            /// the refill and IsEnabledChanged after the flag is set, and both pass on the original
            /// sender and event args.
            /// </summary>
            private void OnDeviceMenuChanged(object sender, DeviceMenuChangedEventArgs e)
            {
                MenuItems.Clear();
                MenuItems.AddRange(e.CompareMenuItem.Children);
                MenuItemsChanged?.Invoke(sender, e);

                IsEnabled = e.CompareMenuItem.Enabled;
                IsEnabledChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Works like CompareMenuAdapter but tracks only the Additional Functions entry's enabled
        /// flag. That menu's items are composed on demand in PreviewSelectAdditionalFunctions
        /// instead of being held here.
        /// </summary>
        private class AdditionalFuncEnableAdapter : IButtonEnableStateAdapter
        {
            public AdditionalFuncEnableAdapter(IDeviceRibbonMenuBuilder deviceRibbonMenuBuilder)
            {
                deviceRibbonMenuBuilder.DeviceMenuChanged += OnDeviceMenuChanged;
                IsEnabled = false;
            }

            public bool IsEnabled { get; set; }

            public event EventHandler IsEnabledChanged;

            private void OnDeviceMenuChanged(object sender, DeviceMenuChangedEventArgs e)
            {
                // The flag is assigned before the event is raised, so handlers and the command's
                // can-execute lambda already read the new value.
                IsEnabled = e.AdditionalFunctionsMenuItem.Enabled;
                IsEnabledChanged?.Invoke(sender, e);
            }
        }

        #endregion Adapter Class
    }
}
