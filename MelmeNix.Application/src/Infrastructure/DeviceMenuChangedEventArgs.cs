/*
 * Bundles the additional-functions and compare menu items for a device menu change; the
 * constructor stores both without checks, so either may be null.
 */
using System;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public class DeviceMenuChangedEventArgs : EventArgs
    {
        public DeviceMenuChangedEventArgs(MenuBuilderItem additionalMenuItems, MenuBuilderItem compareMenuItem)
        {
            AdditionalFunctionsMenuItem = additionalMenuItems;
            CompareMenuItem = compareMenuItem;
        }

        public MenuBuilderItem AdditionalFunctionsMenuItem { get; set; }

        public MenuBuilderItem CompareMenuItem { get; set; }
    }
}
