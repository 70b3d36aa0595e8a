/*
 * Declares how device ribbon menus and context menus are built as WPF elements, with an event that
 * reports menu changes.
 */
using System;
using System.Windows;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDeviceRibbonMenuBuilder
    {
        event EventHandler<DeviceMenuChangedEventArgs> DeviceMenuChanged;

        void UpdateRibbonDeviceMenus();

        FrameworkElement ComposeAdditionalFunctionContextMenu();

        /// <summary>
        /// Looks up a menu item by application id; its result is the input type BuildContextMenu
        /// takes.
        /// </summary>
        MenuBuilderItem GetMenuItem(string appId);

        FrameworkElement BuildContextMenu(MenuBuilderItem item);
    }
}
