/*
 * Keeps the device menu data from the network-view menu provider and turns it into WPF context
 * menus and ribbon-update notifications. The constructor subscribes to two events: the provider's
 * menu-data update and the dock site's active-document change. Both handlers end in
 * UpdateRibbonDeviceMenus, which raises DeviceMenuChanged with the provider's additional-functions
 * and compare menus. The composed menu tree is cached in _menuItems, filled on first read through
 * MenuItems and replaced whenever the provider reports new data. GetMenuItem searches that cache
 * by application ID. As a Shared MEF part, one instance serves every importer in a container.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// 设备 Tree 中菜单生成类
    /// </summary>
    [Export(typeof (IDeviceRibbonMenuBuilder))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceRibbonMenuBuilder : ContextMenuBuilderBase, IDeviceRibbonMenuBuilder
    {
        /// <summary>
        /// Source of the LastActiveDocumentChanged event, which can trigger a ribbon menu refresh.
        /// </summary>
        private readonly IDockSiteHelper _dockSiteHelper;

        /// <summary>
        /// Supplies the composed menu tree and the additional-functions and compare menus; those
        /// two menus are read from it on every access rather than kept here.
        /// </summary>
        private readonly INetworkViewMenuDataProvider _networkViewMenuDataProvider;

        /// <summary>
        /// Cached menu tree, where null means not composed yet. It is filled lazily by MenuItems
        /// and overwritten by OnMenuDataUpdated, so GetMenuItem searches the latest data the
        /// provider reported.
        /// </summary>
        private System.Collections.Generic.List<MenuBuilderItem> _menuItems;

        /// <summary>
        /// DTM 设备菜单改变
        /// </summary>
        public event System.EventHandler<DeviceMenuChangedEventArgs> DeviceMenuChanged;

        #region Constructors

        /// <summary>
        /// 获取网络节点右键菜单数据提供者
        /// 执行菜单菜单完成消息
        /// 窗口激活消息
        /// </summary>
        /// <param name="networkViewMenuDataProvider">
        /// 网络节点右键菜单数据提供
        /// </param>
        /// <param name="dockSiteHelper">
        /// 执行菜单菜单完成消息
        /// </param>
        [ImportingConstructor]
        public DeviceRibbonMenuBuilder(
            INetworkViewMenuDataProvider networkViewMenuDataProvider, IDockSiteHelper dockSiteHelper)
        {
            _dockSiteHelper = dockSiteHelper;
            _networkViewMenuDataProvider = networkViewMenuDataProvider;
            // The subscriptions are made after both fields are set, since the handlers use
            // _networkViewMenuDataProvider.
            _dockSiteHelper.LastActiveDocumentChanged += LastActiveDocumentChanged;
            _networkViewMenuDataProvider.OnMenuDataUpdated += OnMenuDataUpdated;
        }

        /// <summary>
        ///  重新更新菜单数据
        /// </summary>
        /// <param name="sender">
        /// 消息发送对象
        /// </param>
        /// <param name="e">
        /// 事件参数
        /// </param>
        private void OnMenuDataUpdated(object sender, System.EventArgs e)
        {
            // Recomposing before raising the event means a later GetMenuItem sees the new tree
            // rather than the old cache.
            _menuItems = _networkViewMenuDataProvider.ComposeMenuItemData();
            UpdateRibbonDeviceMenus();
        }

        #endregion Constructors

        /// <summary>
        /// 获取之前已经生成的菜单
        /// </summary>
        /// <param name="appId">
        /// 菜单对应程序 ID
        /// </param>
        /// <returns>
        /// 之前生成的菜单
        /// </returns>
        public MenuBuilderItem GetMenuItem(string appId)
        {
            try
            {
                // Reading MenuItems composes the tree on first use, so this call may reach the
                // provider.
                return WentThroughSubItems(MenuItems, appId);
            }
            catch (System.InvalidOperationException)
            {
                //重置对象会抛出无效操作异常。
                return null;
            }
        }

        /// <summary>
        /// 取菜单项的子集
        /// </summary>
        /// <param name="menuItems">
        /// 菜单项
        /// </param>
        /// <param name="appId">
        /// 菜单对应程序 ID
        /// </param>
        /// <returns>
        /// 之前生成的菜单
        /// </returns>
        private MenuBuilderItem WentThroughSubItems(System.Collections.Generic.IList<MenuBuilderItem> menuItems, string appId)
        {
            // A null list yields no match, which also ends the recursion on that branch.
            if (menuItems == null)
            {
                return null;
            }

            // A direct match at the current level wins over any deeper match. For example, with
            // top-level items A (whose child B has ID x) and C (ID x), a search for x returns C,
            // not B.
            var menuBuilderItems = menuItems.Where(x => x.ApplicationId == appId);
            var builderItemArray = menuBuilderItems as MenuBuilderItem[] ?? menuBuilderItems.ToArray();
            if (builderItemArray.Any())
            {
                return builderItemArray.First();
            }

            MenuBuilderItem item = null;
            // With no match at this level, the search descends into each item's children in list
            // order and stops at the first subtree that yields a match, giving the earliest match
            // in this depth-first order.
            foreach (var menuBuilderItem in menuItems)
            {
                var ri = WentThroughSubItems(menuBuilderItem.Children, appId);
                if (ri != null)
                {
                    item = ri;
                    break;
                }
            }

            return item;
        }

        /// <summary>
        /// 构造 Menu 的绑定
        /// </summary>
        /// <param name="item">
        /// 构造菜单的数据
        /// </param>
        /// <returns>
        /// 菜单栏
        /// </returns>
        public FrameworkElement BuildContextMenu(MenuBuilderItem item)
        {
            // A new ContextMenu is built on every call, and nothing is cached.
            var copySubMenu = new ContextMenu();
            var fontFamily = (FontFamily) OEMResourcesManager.Current.GetObject("ApplicationFontFamily");
            // The font is applied only when the OEM resource lookup returns one; otherwise the
            // menu keeps the default font.
            if (fontFamily != null)
            {
                copySubMenu.FontFamily = fontFamily;
            }
            // item must not be null. An item without children gives an empty menu, and input
            // bindings are attached before the menu items for the same child list.
            if (item.HasChildren)
            {
                AppendInputBindings(copySubMenu, item.Children);
                AppendMenuItem(copySubMenu, item.Children, true);
            }

            return copySubMenu;
        }

        /// <summary>
        /// 构建附加菜单
        /// </summary>
        /// <returns>
        /// 菜单栏容器
        /// </returns>
        public FrameworkElement ComposeAdditionalFunctionContextMenu()
        {
            // Same as BuildContextMenu applied to the provider's additional-functions menu, which
            // is read fresh on each call.
            return BuildContextMenu(_networkViewMenuDataProvider.AdditionalFunctionsMenuData);
        }

        ///<summary>
        /// 菜单项
        ///</summary>
        private System.Collections.Generic.List<MenuBuilderItem> MenuItems
        {
            get
            {
                // The provider is asked only when nothing has been cached yet.
                if (_menuItems == null)
                {
                    _menuItems = _networkViewMenuDataProvider.ComposeMenuItemData();
                }
                return _menuItems;
            }
        }

        /// <summary>
        /// 操作窗体发生了变化
        /// </summary>
        /// <param name="sender">
        /// 消息发送对象
        /// </param>
        /// <param name="e">
        /// 事件参数
        /// </param>
        private void LastActiveDocumentChanged(object sender, DockingWindowPropertyChangedEventArgs e)
        {
            // Only leaving a DtmDocumentWindow triggers a refresh; switches between other windows
            // are ignored.
            if (e.OldWindow is DtmDocumentWindow)
            {
                UpdateRibbonDeviceMenus();
            }
        }

        ///<summary>
        /// 附加菜单项
        ///</summary>
        private MenuBuilderItem AdditionFunctionsBuilderItem
        {
            get { return _networkViewMenuDataProvider.AdditionalFunctionsMenuData; }
        }

        /// <summary>
        /// 比较菜单项
        /// </summary>
        private MenuBuilderItem CompareSubMenu
        {
            get { return _networkViewMenuDataProvider.CompareMenuData; }
        }

        /// <summary>
        /// 更新菜单项
        /// </summary>
        public void UpdateRibbonDeviceMenus()
        {
            // Nothing is raised until both menus exist, so subscribers always receive two non-null
            // menus.
            if (AdditionFunctionsBuilderItem == null || CompareSubMenu == null)
            {
                return;
            }

            // With no subscribers the update is dropped.
            if (DeviceMenuChanged == null)
            {
                return;
            }

            DeviceMenuChanged(this, new DeviceMenuChangedEventArgs(AdditionFunctionsBuilderItem, CompareSubMenu));
        }
    }
}
