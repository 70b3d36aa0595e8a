/*
 * Builds the view model for the ribbon's VIEW tab. It assembles four groups in a fixed order, and
 * each group declares named orientation groups that its items point back to by their last
 * argument. Checkbox items are built against docking tool windows taken from the windows manager
 * service. Button items run commands exposed by the layout commands object. The nested adapter
 * classes wrap properties of that same layout commands object and turn its single PropertyChanged
 * stream into separate check, enable or tooltip events for the ribbon items that use them.
 */
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Application.UiAutomation;
using System;
using System.ComponentModel;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
	/// <summary>
	/// The CreateTabViewModel, CreateGroupViewModel, CreateCheckBoxViewModel, CreateButtonViewModel
	/// and CreateStateButtonViewModel helpers used below are inherited from
	/// BuildInTabViewModelBuilder, which receives the localize service from the constructor.
	/// </summary>
	class ViewTabViewModelBuilder : BuildInTabViewModelBuilder
	{
		private readonly IWindowsManagerService _windowsManagerService;

		private readonly ILayoutCommands _layoutCommands;

		private readonly IMarshal _marshal;

		/// <summary>
		/// Stores the services used while building. Only localizeService goes to the base class,
		/// which the inherited Create* helpers work from.
		/// </summary>
		public ViewTabViewModelBuilder(IWindowsManagerService windowsManagerService, ILayoutCommands layoutCommands, ILocalizeService localizeService, IMarshal marshal) : base(localizeService)
		{
			_windowsManagerService = windowsManagerService;
			_layoutCommands = layoutCommands;
			_marshal = marshal;
		}

		/// <summary>
		/// The single public entry point. Each call builds a fresh tab with new groups, items and
		/// adapters, so the result shares no view model objects with an earlier call.
		/// </summary>
		public RibbonTabViewModel BuildTab()
		{
			// Passes an internal name, a resource key for the tab label, the tab's automation id
			// and the short string "V".
			RibbonTabViewModel ribbonTabViewModel = CreateTabViewModel("VIEW", "Mainview_Text_ViewTabLabel", AutomationId.MainPage.Ribbon.RibbonElements.ViewTab, "V");
			// Groups are appended in the order Show, Workspace, Window, Layout, and the tab's
			// Groups list keeps that order. Reordering these calls reorders the list.
			RibbonGroupViewModel ribbonGroupViewModel = CreateShowGroup();
			ribbonTabViewModel.Groups.Add(ribbonGroupViewModel);
			RibbonGroupViewModel ribbonGroupViewModel2 = CreateWorkSpaceGroup();
			ribbonTabViewModel.Groups.Add(ribbonGroupViewModel2);
			RibbonGroupViewModel ribbonGroupViewModel3 = CreateWindowGroup();
			ribbonTabViewModel.Groups.Add(ribbonGroupViewModel3);
			RibbonGroupViewModel ribbonGroupViewModel4 = CreateLayoutGroup();
			ribbonTabViewModel.Groups.Add(ribbonGroupViewModel4);
			return ribbonTabViewModel;
		}

		/// <summary>
		/// Builds the group of checkboxes that each relate to one docking tool window and a
		/// matching show command.
		/// </summary>
		private RibbonGroupViewModel CreateShowGroup()
		{
			// Empty strings are passed for both image arguments, so this group carries no group
			// image.
			RibbonGroupViewModel ribbonGroupViewModel = CreateGroupViewModel("Show", "RibbonLabel_Text_Show", string.Empty, string.Empty);
			// The third constructor argument is separateWithPrevious, as the named arguments in
			// CreateWindowGroup show. ShowHideWindow is created with it set to true and
			// ShowHideLog with it set to false.
			RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("ShowHideWindow", GroupChildrenOrientation.Vertical, true);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("ShowHideLog", GroupChildrenOrientation.Vertical, false);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			// Each checkbox pairs a tool window's ToolWindow object with
			// DockingWindow.IsOpenProperty and a show command from _layoutCommands. Its final
			// argument must match an orientation group name declared above exactly.
			RibbonCheckBoxViewModel ribbonCheckBoxViewModel = CreateCheckBoxViewModel("ShowNetworkView", _windowsManagerService.NetWorkToolWindow.ToolWindow, ActiproSoftware.Windows.Controls.Docking.DockingWindow.IsOpenProperty, "RibbonCheckBox_Text_NetworkView", AutomationId.MainPage.Ribbon.View.ViewElements.NetworkView, "N", "RibbonCheckBox_Description_NetworkView", string.Empty, string.Empty, _layoutCommands.ShowNetworkViewCommand, "ShowHideWindow");
			ribbonGroupViewModel.GroupItems.Add(ribbonCheckBoxViewModel);
			// The device catalog and info checkboxes also name ShowHideWindow. With the network
			// view checkbox, that puts three items in the first orientation group.
			ribbonCheckBoxViewModel = CreateCheckBoxViewModel("ShowDeviceCatalog", _windowsManagerService.DeviceCatalogToolWindow.ToolWindow, ActiproSoftware.Windows.Controls.Docking.DockingWindow.IsOpenProperty, "RibbonCheckBox_Text_DeviceCatalogue", AutomationId.MainPage.Ribbon.View.ViewElements.DeviceCatalogue, "D", "RibbonCheckBox_Description_DeviceCatalogue", string.Empty, string.Empty, _layoutCommands.ShowDeviceCatalogueViewCommand, "ShowHideWindow");
			ribbonGroupViewModel.GroupItems.Add(ribbonCheckBoxViewModel);
			ribbonCheckBoxViewModel = CreateCheckBoxViewModel("ShowInfoDialog", _windowsManagerService.GeneralInfoToolWindow.ToolWindow, ActiproSoftware.Windows.Controls.Docking.DockingWindow.IsOpenProperty, "RibbonCheckBox_Text_ShowInfoDialog", AutomationId.MainPage.Ribbon.View.ViewElements.GeneralNodeInfo, "I", "RibbonCheckBox_Description_ShowInfoDialog", string.Empty, string.Empty, _layoutCommands.ShowGeneralInfoViewCommand, "ShowHideWindow");
			ribbonGroupViewModel.GroupItems.Add(ribbonCheckBoxViewModel);
			// The error log and FDT monitor checkboxes name ShowHideLog, so the second orientation
			// group holds these two items.
			ribbonCheckBoxViewModel = CreateCheckBoxViewModel("ShowErrorLog", _windowsManagerService.ErrorLogToolWindow.ToolWindow, ActiproSoftware.Windows.Controls.Docking.DockingWindow.IsOpenProperty, "RibbonCheckBox_Text_ErrorLog", AutomationId.MainPage.Ribbon.View.ViewElements.ErrorLog, "E", "RibbonCheckBox_Description_ErrorLog", string.Empty, string.Empty, _layoutCommands.ShowErrorLogViewCommand, "ShowHideLog");
			ribbonGroupViewModel.GroupItems.Add(ribbonCheckBoxViewModel);
			ribbonCheckBoxViewModel = CreateCheckBoxViewModel("ShowFdtMonitor", _windowsManagerService.MonitorToolWindow.ToolWindow, ActiproSoftware.Windows.Controls.Docking.DockingWindow.IsOpenProperty, "RibbonCheckBox_Text_FDTMonitor", AutomationId.MainPage.Ribbon.View.ViewElements.FDTMonitor, "M", "RibbonCheckBox_Description_FDTMonitor", string.Empty, string.Empty, _layoutCommands.ShowFdtMonitorViewCommand, "ShowHideLog");
			ribbonGroupViewModel.GroupItems.Add(ribbonCheckBoxViewModel);
			return ribbonGroupViewModel;
		}

		/// <summary>
		/// Builds a group of three window-arrangement buttons that share one vertical orientation
		/// group.
		/// </summary>
		private RibbonGroupViewModel CreateWorkSpaceGroup()
		{
			RibbonGroupViewModel ribbonGroupViewModel = CreateGroupViewModel("Workspace", "RibbonGroup_Text_Workspace", string.Empty, string.Empty);
			// The orientation group is named "Workspace", the same string as the group's internal
			// name. The three buttons below reference it by that string.
			RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("Workspace", GroupChildrenOrientation.Vertical, false);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			// The item named SingleTabGroup runs CascadeWindowCommand and uses the cascade image,
			// so its name and its command differ.
			RibbonGroupItemViewModel ribbonGroupItemViewModel = CreateButtonViewModel("SingleTabGroup", "RibbonButton_Text_SingleTabGroup", AutomationId.MainPage.Ribbon.View.ViewElements.SingleTabGroup, "G", "RibbonButton_Description_SingleTabGroup", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/cascade_normal.png", _layoutCommands.CascadeWindowCommand, "Workspace");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			// The TileHorizontally and TileVertically buttons pass image paths directly under
			// Images rather than under Image16.
			ribbonGroupItemViewModel = CreateButtonViewModel("TileHorizontally", "RibbonButton_Text_TileHorizontally", AutomationId.MainPage.Ribbon.View.ViewElements.TileHorizontally, "TH", "RibbonButton_Description_TileHorizontally", string.Empty, "/MelmeNix.Application.Resources;component/Images/Horizontally16.png", _layoutCommands.TileHorizontallyWindowCommand, "Workspace");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			ribbonGroupItemViewModel = CreateButtonViewModel("TileVertically", "RibbonButton_Text_TileVertically", AutomationId.MainPage.Ribbon.View.ViewElements.TileVertically, "V", "RibbonButton_Description_TileVertically", string.Empty, "/MelmeNix.Application.Resources;component/Images/Vertically16.png", _layoutCommands.TileVerticallyWindowCommand, "Workspace");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			return ribbonGroupViewModel;
		}

		/// <summary>
		/// Builds the window-manipulation group. It mixes plain buttons, two state buttons driven
		/// by adapters and one button whose tooltip comes from an adapter.
		/// </summary>
		private RibbonGroupViewModel CreateWindowGroup()
		{
			// Unlike the Show and Workspace groups, this group passes both a 16-pixel and a
			// 32-pixel image path.
			RibbonGroupViewModel ribbonGroupViewModel = CreateGroupViewModel("Window", "RibbonLabel_Text_Window", "/MelmeNix.Application.Resources;component/Images/Image16/window_normal.png", "/MelmeNix.Application.Resources;component/Images/Image32/window_normal.png");
			// Four orientation groups are declared. The first three are vertical with
			// separateWithPrevious true; the last is horizontal with it false.
			RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("WindowCloseAutoHide", GroupChildrenOrientation.Vertical, separateWithPrevious: true);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("WindowChangeWidth", GroupChildrenOrientation.Vertical, separateWithPrevious: true);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("WindowChangeHeight", GroupChildrenOrientation.Vertical, separateWithPrevious: true);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("WindowDeviceUiShowClose", GroupChildrenOrientation.Horizontal, separateWithPrevious: false);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			// The Close button and the AutoHide state button below both go to WindowCloseAutoHide,
			// and both use the window_close image.
			RibbonGroupItemViewModel ribbonGroupItemViewModel = CreateButtonViewModel("CloseDockingWindow", "RibbonButton_Text_Close", AutomationId.MainPage.Ribbon.View.ViewElements.Close, "C", "RibbonButton_Description_Close", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/window_close.png", _layoutCommands.CloseDockingWindowCommand, "WindowCloseAutoHide");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			// A single adapter instance is passed twice below, once as the check-state adapter and
			// once as the enable-state adapter. It implements both interfaces over the same
			// _layoutCommands object.
			AutoHideStateAdapter autoHideStateAdapter = new AutoHideStateAdapter(_layoutCommands);
			ribbonGroupItemViewModel = CreateStateButtonViewModel("AutoHideWindow", autoHideStateAdapter, autoHideStateAdapter, "RibbonCheckBox_Text_AutoHide", AutomationId.MainPage.Ribbon.View.ViewElements.AutoHide, "A", "RibbonCheckBox_Description_AutoHide", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/window_close.png", _layoutCommands.AutoHideWindowCommand, "WindowCloseAutoHide");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			// The width buttons go to WindowChangeWidth and the height buttons go to
			// WindowChangeHeight, pairing increase and decrease in each vertical stack.
			ribbonGroupItemViewModel = CreateButtonViewModel("IncreaseWidth", "RibbonButton_Text_IncreaseWidth", AutomationId.MainPage.Ribbon.View.ViewElements.IncreaseWidth, "WI", "RibbonButton_Description_IncreaseWidth", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/increase_width_normal.png", _layoutCommands.IncreaseWidthCommand, "WindowChangeWidth");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			ribbonGroupItemViewModel = CreateButtonViewModel("DecreaseWidth", "RibbonButton_Text_DecreaseWidth", AutomationId.MainPage.Ribbon.View.ViewElements.DecreaseWidth, "WD", "RibbonButton_Description_DecreaseWidth", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/decrease_width_normal.png", _layoutCommands.DecreaseWidthCommand, "WindowChangeWidth");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			ribbonGroupItemViewModel = CreateButtonViewModel("IncreaseHeight", "RibbonButton_Text_IncreaseHeight", AutomationId.MainPage.Ribbon.View.ViewElements.IncreaseHeight, "HI", "RibbonButton_Description_IncreaseHeight", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/increase_height_normal.png", _layoutCommands.IncreaseHeightCommand, "WindowChangeHeight");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			ribbonGroupItemViewModel = CreateButtonViewModel("DecreaseHeight", "RibbonButton_Text_DecreaseHeight", AutomationId.MainPage.Ribbon.View.ViewElements.DecreaseHeight, "HD", "RibbonButton_Description_DecreaseHeight", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image16/decrease_height_normal.png", _layoutCommands.DecreaseHeightCommand, "WindowChangeHeight");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			// Same pattern as the auto-hide adapter, but over the IsShowSelectedDeviceUiOnly
			// properties. This item passes image paths in both image slots.
			ShowSelectedUiOnlyStateAdapter showSelectedUiOnlyStateAdapter = new ShowSelectedUiOnlyStateAdapter(_layoutCommands);
			ribbonGroupItemViewModel = CreateStateButtonViewModel("ShowSelectDeviceUiOnly", showSelectedUiOnlyStateAdapter, showSelectedUiOnlyStateAdapter, "RibbonButton_Text_ShowSelectedDeviceUiOnly", AutomationId.MainPage.Ribbon.View.ViewElements.ShowSelectedDeviceUIOnly, "O", "RibbonButton_Description_ShowSelectedDeviceUiOnly", "/MelmeNix.Application.Resources;component/Images/ShowSelectedDeviceUiOnly32.png", "/MelmeNix.Application.Resources;component/Images/ShowSelectedDeviceUiOnly38.png", _layoutCommands.ShowSelectedDeviceUiOnlyCommand, "WindowDeviceUiShowClose");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			// This CreateButtonViewModel overload receives the tooltip adapter in place of a
			// description resource key. The tooltip text therefore comes from _layoutCommands at
			// runtime, not from a fixed key.
			CloseAllDocWindowsTooltipAdapter closeAllDocWindowsTooltipAdapter = new CloseAllDocWindowsTooltipAdapter(_layoutCommands);
			// Both this button and the show-selected-UI state button name WindowDeviceUiShowClose,
			// the one horizontal orientation group in this group.
			ribbonGroupItemViewModel = CreateButtonViewModel("CloseAllDeviceWindows", closeAllDocWindowsTooltipAdapter, "RibbonButton_Text_CloseAllDTMWindows", AutomationId.MainPage.Ribbon.View.ViewElements.CloseAllDeviceWindows, "U", "/MelmeNix.Application.Resources;component/Images/CloseAll32.png", "/MelmeNix.Application.Resources;component/Images/CloseAll38.png", _layoutCommands.CloseAllDocumentsCommand, "WindowDeviceUiShowClose");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			return ribbonGroupViewModel;
		}

		/// <summary>
		/// Builds the group for saving and resetting the window layout. Its two buttons share one
		/// horizontal orientation group.
		/// </summary>
		private RibbonGroupViewModel CreateLayoutGroup()
		{
			// Only the 32-pixel group image is given; the 16-pixel slot is an empty string.
			RibbonGroupViewModel ribbonGroupViewModel = CreateGroupViewModel("Layout", "RibbonGroup_Text_Layout", string.Empty, "/MelmeNix.Application.Resources;component/Images/Image32/layout.png");
			RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("WindowsLayout", GroupChildrenOrientation.Horizontal, false);
			ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);
			RibbonGroupItemViewModel ribbonGroupItemViewModel = CreateButtonViewModel("SaveLayout", "RibbonButton_Text_SaveLayout", AutomationId.MainPage.Ribbon.View.ViewElements.SaveLayout, "S", "RibbonButton_Description_SaveLayout", "/MelmeNix.Application.Resources;component/Images/Image16/SaveLayout.png", "/MelmeNix.Application.Resources;component/Images/Image32/SaveLayout.png", _layoutCommands.SaveLayoutCommand, "WindowsLayout");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			ribbonGroupItemViewModel = CreateButtonViewModel("ResetLayout", "RibbonButton_Text_ResetWindowLayout", AutomationId.MainPage.Ribbon.View.ViewElements.ResetLayout, "R", "RibbonButton_Description_ResetWindowLayout", "/MelmeNix.Application.Resources;component/Images/Image16/reset_window_layout_normal.png", "/MelmeNix.Application.Resources;component/Images/Image32/reset_window_layout_normal.png", _layoutCommands.ResetWindowLayoutCommand, "WindowsLayout");
			ribbonGroupViewModel.GroupItems.Add(ribbonGroupItemViewModel);
			return ribbonGroupViewModel;
		}

		/// <summary>
		/// Exposes _layoutCommands.AutoHideWindow as IsChecked and CanAutoHideWindow as IsEnabled.
		/// Both setters write straight through to _layoutCommands, and the adapter keeps no state
		/// of its own.
		/// </summary>
		private class AutoHideStateAdapter : IButtonCheckStateAdapter, IButtonEnableStateAdapter
		{
			private readonly ILayoutCommands _layoutCommands;

			public bool IsChecked
			{
				get
				{
					return _layoutCommands.AutoHideWindow;
				}
				set
				{
					_layoutCommands.AutoHideWindow = value;
				}
			}

			public bool IsEnabled
			{
				get
				{
					return _layoutCommands.CanAutoHideWindow;
				}
				set
				{
					_layoutCommands.CanAutoHideWindow = value;
				}
			}

			/// <summary>
			/// Raised from OnPropertyChanged when _layoutCommands reports a change to
			/// AutoHideWindow. Setting IsChecked raises it only if _layoutCommands itself raises
			/// PropertyChanged for that name.
			/// </summary>
			public event EventHandler IsCheckedChanged;

			/// <summary>
			/// Raised from OnPropertyChanged when _layoutCommands reports a change to
			/// CanAutoHideWindow.
			/// </summary>
			public event EventHandler IsEnabledChanged;

			/// <summary>
			/// Subscribes to PropertyChanged at construction. This subscription is the adapter's
			/// only source of change events, and the handler reference lets _layoutCommands reach
			/// the adapter.
			/// </summary>
			public AutoHideStateAdapter(ILayoutCommands layoutCommands)
			{
				_layoutCommands = layoutCommands;
				_layoutCommands.PropertyChanged += OnPropertyChanged;
			}

			/// <summary>
			/// Matches property names by exact string, so renaming either property on
			/// ILayoutCommands requires updating these literals. Any other name, including a null
			/// PropertyName, matches neither branch and raises nothing.
			/// </summary>
			private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "AutoHideWindow")
				{
					this.IsCheckedChanged?.Invoke(this, EventArgs.Empty);
				}
				else if (e.PropertyName == "CanAutoHideWindow")
				{
					this.IsEnabledChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Exposes IsShowSelectedDeviceUiOnly as IsChecked and IsShowSelectedDeviceUiOnlyEnabled as
		/// IsEnabled on _layoutCommands. The setters write through and no value is cached.
		/// </summary>
		private class ShowSelectedUiOnlyStateAdapter : IButtonCheckStateAdapter, IButtonEnableStateAdapter
		{
			private readonly ILayoutCommands _layoutCommands;

			public bool IsChecked
			{
				get
				{
					return _layoutCommands.IsShowSelectedDeviceUiOnly;
				}
				set
				{
					_layoutCommands.IsShowSelectedDeviceUiOnly = value;
				}
			}

			public bool IsEnabled
			{
				get
				{
					return _layoutCommands.IsShowSelectedDeviceUiOnlyEnabled;
				}
				set
				{
					_layoutCommands.IsShowSelectedDeviceUiOnlyEnabled = value;
				}
			}

			public event EventHandler IsCheckedChanged;

			public event EventHandler IsEnabledChanged;

			/// <summary>
			/// As with the auto-hide adapter, events reach listeners only through this
			/// PropertyChanged subscription.
			/// </summary>
			public ShowSelectedUiOnlyStateAdapter(ILayoutCommands layoutCommands)
			{
				_layoutCommands = layoutCommands;
				_layoutCommands.PropertyChanged += OnPropertyChanged;
			}

			/// <summary>
			/// Only the two exact property names below are forwarded. For example, a change to
			/// AutoHideWindow arrives here too but raises nothing.
			/// </summary>
			private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "IsShowSelectedDeviceUiOnly")
				{
					this.IsCheckedChanged?.Invoke(this, EventArgs.Empty);
				}
				else if (e.PropertyName == "IsShowSelectedDeviceUiOnlyEnabled")
				{
					this.IsEnabledChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Exposes _layoutCommands.CloseDocumentWindowsTooltip as Tooltip, so the close-all
		/// button's tooltip can change while the ribbon is shown.
		/// </summary>
		private class CloseAllDocWindowsTooltipAdapter : ITooltipAdapter
		{
			private readonly ILayoutCommands _layoutCommands;

			public string Tooltip
			{
				get
				{
					return _layoutCommands.CloseDocumentWindowsTooltip;
				}
				set
				{
					_layoutCommands.CloseDocumentWindowsTooltip = value;
				}
			}

			public event EventHandler TooltipChanged;

			/// <summary>
			/// Subscribes to PropertyChanged so that TooltipChanged can follow changes made on
			/// _layoutCommands.
			/// </summary>
			public CloseAllDocWindowsTooltipAdapter(ILayoutCommands layoutCommands)
			{
				_layoutCommands = layoutCommands;
				_layoutCommands.PropertyChanged += OnPropertyChanged;
			}

			/// <summary>
			/// Raises TooltipChanged only for the exact name CloseDocumentWindowsTooltip. Every
			/// other property change, or a null name, is ignored.
			/// </summary>
			private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "CloseDocumentWindowsTooltip")
				{
					this.TooltipChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
	}
}
