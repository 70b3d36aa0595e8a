/*
 * Builds the device catalogue ribbon group. Build first creates the group with two vertical
 * orientation groups, then appends four items in a fixed order: update catalogue, the
 * filter-on-allowed toggle, device type info, and export. Each item refers to an orientation group
 * by the string id set in CreateDeviceCatalogGroup, so the first three go to "DeviceCatalog" and
 * the export button goes to "DeviceCatalogExport". Captions and tooltips come from the Ribbon
 * resource category of the localize service. Commands come from the injected command and filter
 * objects. The toggle's checked state is tied to the catalogue filter through a nested adapter
 * that relays the filter's property change notifications.
 */
using System;
using System.ComponentModel;
using System.Windows.Automation;
using Cinch;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.UiAutomation;
using MelmeNix.Application.WindowsManagement.Util;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    internal class DeviceCatalogGroupViewModelBuilder
    {
        #region Private Fields

        /// <summary>
        /// Serves two roles: it supplies the toggle's command, and it holds the UseFilterOnAllowed
        /// flag that the nested adapter reads and writes as the checked state.
        /// </summary>
        private readonly IDeviceCatalogueFilter _deviceCatalogueFilter;
        private readonly IDeviceCommands _deviceCommands;
        private readonly ILocalizeService _localizeService;

        #endregion Private Fields

        #region Public Constructors

        public DeviceCatalogGroupViewModelBuilder(IDeviceCatalogueFilter deviceCatalogueFilter, IDeviceCommands deviceCommands, ILocalizeService localizeService)
        {
            _deviceCatalogueFilter = deviceCatalogueFilter;
            _deviceCommands = deviceCommands;
            _localizeService = localizeService;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Each call creates a new group and new item view models. The order of the Add calls below
        /// is the order of the items in GroupItems.
        /// </summary>
        public RibbonGroupViewModel Build()
        {
            RibbonGroupViewModel ribbonGroupViewModel = CreateDeviceCatalogGroup();

            RibbonButtonViewModel ribbonButtonViewModel = CreateUpdateCatalogViewModel();
            ribbonGroupViewModel.GroupItems.Add(ribbonButtonViewModel);

            // CreateFilterOnAllowedViewModel returns a RibbonStateButtonViewModel typed as its
            // base RibbonButtonViewModel, so it can reuse the same local variable.
            ribbonButtonViewModel = CreateFilterOnAllowedViewModel();
            ribbonGroupViewModel.GroupItems.Add(ribbonButtonViewModel);

            ribbonButtonViewModel = CreateShowDtmInfoViewModel();
            ribbonGroupViewModel.GroupItems.Add(ribbonButtonViewModel);

            ribbonButtonViewModel = CreateExportDeviceIdentInfoViewModel();
            ribbonGroupViewModel.GroupItems.Add(ribbonButtonViewModel);

            return ribbonGroupViewModel;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The orientation group ids are plain strings, and each item factory below must use
        /// exactly the same string in OrientationGroupId. Renaming one here means renaming it in
        /// every item that uses it.
        /// </summary>
        private RibbonGroupViewModel CreateDeviceCatalogGroup()
        {
            RibbonGroupViewModel ribbonGroupViewModel = new RibbonGroupViewModel("DeviceCatalogue")
            {
                Label = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ribbon, "RibbonGroup_Text_Catalogue"),
                LargeIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image32/catalogue_normal.png"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image16/catalogue_normal.png")
            };

            RibbonGroupOrientationGroup ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("DeviceCatalog", GroupChildrenOrientation.Vertical, false);
            ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            // Only the export orientation group is created with the third argument set to true.
            ribbonGroupOrientationGroup = new RibbonGroupOrientationGroup("DeviceCatalogExport", GroupChildrenOrientation.Vertical, true);
            ribbonGroupViewModel.OrientationGroups.Add(ribbonGroupOrientationGroup);

            return ribbonGroupViewModel;
        }

        private RibbonButtonViewModel CreateUpdateCatalogViewModel()
        {
            // The caption and the tooltip header use the same resource key, so the tooltip heading
            // always matches the button text.
            RibbonButtonViewModel ribbonButtonViewModel = new RibbonButtonViewModel("UpdateCatalog")
            {
                AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.UpdateCatalogue,
                Caption = GetLocalizedString(_localizeService, "RibbonButton_Text_Update"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image16/update_catalogue_normal.png"),
                TooltipHeader = GetLocalizedString(_localizeService, "RibbonButton_Text_Update"),
                TooltipContent = GetLocalizedString(_localizeService, "RibbonButton_Description_Update"),
                KeyAccessTip = "UC",
                Command = _deviceCommands.UpdateCatalogue,
                OrientationGroupId = "DeviceCatalog"
            };

            return ribbonButtonViewModel;
        }

        /// <summary>
        /// The toggle has two separate links to the filter: the adapter reads and writes
        /// UseFilterOnAllowed for the checked state, while Command is the filter's own
        /// FilterOnAllowedCommand.
        /// </summary>
        private RibbonButtonViewModel CreateFilterOnAllowedViewModel()
        {
            // Each call creates a new adapter, and its constructor subscribes to the filter's
            // PropertyChanged. The filter therefore keeps every adapter built by repeated Build
            // calls referenced.
            FilterOnAllowedStateAdapter toggleStateAdapter = new FilterOnAllowedStateAdapter(_deviceCatalogueFilter);

            RibbonStateButtonViewModel ribbonStateButtonViewModel = new RibbonStateButtonViewModel("FilterOnAllowed", toggleStateAdapter)
            {
                AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.FilterOnAllowed,
                Caption = GetLocalizedString(_localizeService, "RibbonCheckBox_Text_FilterOnAllowed"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image16/filter_on_allowed.png"),
                TooltipHeader = GetLocalizedString(_localizeService, "RibbonCheckBox_Text_FilterOnAllowed"),
                TooltipContent = GetLocalizedString(_localizeService, "RibbonButton_Description_FilterOnAllowed"),
                KeyAccessTip = "FA",
                Command = _deviceCatalogueFilter.FilterOnAllowedCommand,
                OrientationGroupId = "DeviceCatalog"
            };

            return ribbonStateButtonViewModel;
        }

        private RibbonButtonViewModel CreateShowDtmInfoViewModel()
        {
            RibbonButtonViewModel ribbonButtonViewModel = new RibbonButtonViewModel("ShowDtmInfo")
            {
                AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.DTMInfo,
                Caption = GetLocalizedString(_localizeService, "Catalogue_ContextMenu_DeviceTypeInfo"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image16/dtm_information_normal.png"),
                TooltipHeader = GetLocalizedString(_localizeService, "Catalogue_ContextMenu_DeviceTypeInfo"),
                TooltipContent = GetLocalizedString(_localizeService, "Catalogue_Description_DeviceTypeInfo"),
                KeyAccessTip = "DI",
                Command = _deviceCommands.GetDtmInfoForCatalogue,
                OrientationGroupId = "DeviceCatalog"
            };

            return ribbonButtonViewModel;
        }

        private RibbonButtonViewModel CreateExportDeviceIdentInfoViewModel()
        {
            // This is the only item placed in the DeviceCatalogExport orientation group.
            RibbonButtonViewModel ribbonButtonViewModel = new RibbonButtonViewModel("ExportDeviceIdentInfo")
            {
                AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.ExportDeviceIdentInfo,
                Caption = GetLocalizedString(_localizeService, "Catalogue_ContextMenu_ExportDeviceIdentInfo"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Image16/import_export.png"),
                TooltipHeader = GetLocalizedString(_localizeService, "Catalogue_ContextMenu_ExportDeviceIdentInfo"),
                TooltipContent = GetLocalizedString(_localizeService, "Catalogue_Description_ExportDeviceIdentInfo"),
                KeyAccessTip = "ED",
                Command = _deviceCommands.ExportDeviceIdentInfo,
                OrientationGroupId = "DeviceCatalogExport"
            };

            return ribbonButtonViewModel;
        }

        /// <summary>
        /// Fixes the resource category to Ribbon for the item texts; CreateDeviceCatalogGroup calls
        /// the service directly with that same category.
        /// </summary>
        private static string GetLocalizedString(ILocalizeService localizeService, string resourceKey)
        {
            return localizeService.GetLocalizedStringByKey(ResourceCategory.Ribbon, resourceKey);
        }

        #endregion Private Methods

        #region Private Class

        /// <summary>
        /// Exposes the filter's UseFilterOnAllowed flag as a check state. Setting IsChecked writes
        /// straight through to the filter. The change only comes back as IsCheckedChanged if the
        /// filter then raises PropertyChanged for that property.
        /// </summary>
        private class FilterOnAllowedStateAdapter : IButtonCheckStateAdapter
        {
            #region Private Fields

            private readonly IDeviceCatalogueFilter _deviceCatalogFilter;

            #endregion Private Fields

            #region Public Constructors

            public FilterOnAllowedStateAdapter(IDeviceCatalogueFilter deviceCatalogFilter)
            {
                _deviceCatalogFilter = deviceCatalogFilter;

                // Subscribing to the filter itself means the adapter also reports changes made to
                // the flag elsewhere, not only those made through IsChecked.
                _deviceCatalogFilter.PropertyChanged += OnPropertyChanged;
            }

            #endregion Public Constructors

            #region Public Properties

            public bool IsChecked
            {
                get => _deviceCatalogFilter.UseFilterOnAllowed;
                set => _deviceCatalogFilter.UseFilterOnAllowed = value;
            }

            #endregion Public Properties

            #region Public Events

            public event EventHandler IsCheckedChanged;

            #endregion Public Events

            #region Private Methods

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // The property name is matched as a literal string, so renaming the filter
                // property silently stops IsCheckedChanged. A null or empty name, which signals
                // that all properties changed, does not match and raises nothing.
                if (e.PropertyName == "UseFilterOnAllowed")
                {
                    IsCheckedChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            #endregion Private Methods
        }

        #endregion Private Class
    }
}
