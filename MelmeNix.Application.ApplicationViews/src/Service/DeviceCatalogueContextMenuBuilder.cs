using System.ComponentModel.Composition;
using System.Windows.Controls;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.UiAutomation;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;
using Item = MelmeNix.Application.Model.MenuBuilderItem;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Builder class for the device catalog context menu.
    /// </summary>
    [Export]
    public class DeviceCatalogueContextMenuBuilder : ContextMenuBuilderBase
    {
        /// <summary>
        /// Gets or sets the localize service.
        /// </summary>
        [Import]
        public ILocalizeService LocalizeService { get; set; }

        /// <summary>
        /// Gets or sets the device commands.
        /// </summary>
        [Import]
        public IDeviceCommands DeviceCommands { get; set; }

        /// <summary>
        /// Gets or sets the device catalogue filter.
        /// </summary>
        [Import]
        public IDeviceCatalogueFilter DeviceCatalogueFilter { get; set; }

        /// <summary>
        /// Create the context menu.
        /// </summary>
        /// <returns>
        /// A context menu.
        /// </returns>
        public ContextMenu CreateContext()
        {
            // Items are added in a fixed order: add, type info, update catalogue, then the filter
            // toggle. That is the order they appear in the menu.
            ContextMenu ret = this.CreateContextMenu();
            var item = this.BuildAddDeviceMenuItem();
            ret.Items.Add(item);
            var deviceTypeItem = this.BuildDtmInfoMenuItem();
            ret.Items.Add(deviceTypeItem);
            var updateItem = this.BuildUpdateCatalogueMenuItem();
            ret.Items.Add(updateItem);
            var filterOnAllowedItem = this.BuildFilterOnAllowedMenuItem();
            ret.Items.Add(filterOnAllowedItem);
            return ret;
        }

        /// <summary>
        /// Builds the add device context menu item.
        /// </summary>
        /// <returns>
        /// A menu item.
        /// </returns>
        private MenuItem BuildAddDeviceMenuItem()
        {
            string enabledCaption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Catalogue_ContextMenu_Add");
            // The string passed to the item is an image key. Each item uses its own icon key.
            var menuItem = new Item("add_to_network_normal16");
            menuItem.Command = this.DeviceCommands.AddDevice;
            menuItem.Caption = enabledCaption;
            menuItem.AutomationId = AutomationId.ContextMenu.DeviceCatalog.DeviceCatalogElements.AddDevice;
            // Enabled is always set to true here. Whether the action can run is decided by the
            // command's CanExecute.
            menuItem.Enabled = true;
            menuItem.Visible = true;
            return this.BuildMenuItem(menuItem);
        }

        /// <summary>
        /// Builds the dtm information context menu item.
        /// </summary>
        /// <returns>
        /// A menu item.
        /// </returns>
        private MenuItem BuildDtmInfoMenuItem()
        {
            string enabledCaption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Catalogue_ContextMenu_DeviceTypeInfo");
            var menuItem = new Item("dtm_information_normal16")
            {
                Command = this.DeviceCommands.GetDtmInfoForCatalogue,
                Caption = enabledCaption,
                AutomationId = AutomationId.ContextMenu.DeviceCatalog.DeviceCatalogElements.DtmInfo,
                Enabled = true,
                Visible = true
            };
            return this.BuildMenuItem(menuItem);
        }

        /// <summary>
        /// Builds the update catalog context menu item.
        /// </summary>
        /// <returns>
        /// A menu item.
        /// </returns>
        private MenuItem BuildUpdateCatalogueMenuItem()
        {
            string enabledCaption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "RibbonButton_Text_Update");
            var menuItem = new Item("update_catalogue_normal")
            {
                Command = this.DeviceCommands.UpdateCatalogue,
                Caption = enabledCaption,
                AutomationId = AutomationId.ContextMenu.DeviceCatalog.DeviceCatalogElements.UpdateCatalog,
                Enabled = true,
                Visible = true
            };
            return this.BuildMenuItem(menuItem);
        }

        /// <summary>
        /// Builds the filter on allowed devices context menu item.
        /// </summary>
        /// <returns>
        /// A menu item.
        /// </returns>
        private MenuItem BuildFilterOnAllowedMenuItem()
        {
            string filterOnAllowedCaption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "RibbonCheckBox_Text_FilterOnAllowed");

            // This item has no icon and is checkable. Its check state is copied from the filter
            // when the menu is built, so a menu built earlier does not follow later changes to the
            // filter.
            MenuBuilderItem menuItem = new MenuBuilderItem
            {
                Command = this.DeviceCatalogueFilter.FilterOnAllowedCommand,
                Caption = filterOnAllowedCaption,
                AutomationId = AutomationId.ContextMenu.DeviceCatalog.DeviceCatalogElements.FilterOnAllowed,
                IsChecked = this.DeviceCatalogueFilter.UseFilterOnAllowed,
                Enabled = true,
                Visible = true
            };
            return this.BuildMenuItem(menuItem);
        }
    }
}
