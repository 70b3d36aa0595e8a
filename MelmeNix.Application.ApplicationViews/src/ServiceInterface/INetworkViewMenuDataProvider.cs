/*
 * Composes menu item lists for the network view, with separate methods for ordinary nodes, the
 * root node and nodes whose DTM is not installed. It also offers prebuilt function items for
 * additional functions and compare, plus an update event.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System;
    using System.Collections.Generic;
    using MelmeNix.Application.Model;

    public interface INetworkViewMenuDataProvider
    {
        event EventHandler OnMenuDataUpdated;

        List<MenuBuilderItem> ComposeMenuItemData();

        List<MenuBuilderItem> ComposeRootNodeMenuItemData();

        List<MenuBuilderItem> ComposeDtmNotInstallMenuItemData();

        FunctionMenuBuilderItem AdditionalFunctionsMenuData { get; }

        FunctionMenuBuilderItem CompareMenuData { get; }
    }
}
