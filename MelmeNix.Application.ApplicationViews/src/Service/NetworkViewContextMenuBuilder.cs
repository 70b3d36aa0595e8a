/*
 * Builds the context menu for the network view from menu data supplied by
 * INetworkViewMenuDataProvider. The project state chooses the item set: no menu without a frame
 * project, root-node items when no node is active, and otherwise either the items for a node whose
 * DTM is not installed or the general item list.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;

    [Export]
    public class NetworkViewContextMenuBuilder : ContextMenuBuilderBase
    {
        [Import]
        public INetworkViewMenuDataProvider NetworkViewMenuDataProvider { get; set; }

        [Import]
        public IProjectService ProjectService { get; set; }

        /// <summary>
        /// Recomposed by the provider on every read; nothing is cached.
        /// </summary>
        public IList<MenuBuilderItem> MenuBuilderItems
        {
            get
            {
                return this.NetworkViewMenuDataProvider.ComposeMenuItemData();
            }
        }

        [Import]
        public IFdtProject FdtProject { get; set; }

        public ContextMenu CreateContextMenuItems()
        {
            if (this.ProjectService.FrameProject == null)
            {
                // Callers get null, not an empty menu, when no frame project is loaded.
                return null;
            }

            var menu = this.CreateContextMenu();
            
            if (this.ProjectService.ActiveNode == null)
            {
                this.AppendMenuItem(menu, this.NetworkViewMenuDataProvider.ComposeRootNodeMenuItemData(), false);
            }
            else
            {
                this.AppendMenuItem(menu, this.FdtProject.ActiveNode.IsDtmNotInstalled ? this.NetworkViewMenuDataProvider.ComposeDtmNotInstallMenuItemData() : this.MenuBuilderItems, false);
            }
            return menu;
        }
    }
}
