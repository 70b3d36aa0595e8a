/*
 * Trims and restyles ribbon popup menus as they open. One handler serves the Quick Access Toolbar
 * customize popup and one serves ribbon context menus. Each applies the shared application font,
 * drops the separator directly before the mini-ribbon entry and deletes entries whose labels
 * contain given localized texts. Both rely on two private helpers that scan a visible ItemsControl
 * for the first ButtonBase whose Label contains a text, then remove by index after the scan. Items
 * are matched only by label text, so the localized strings decide what gets removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ActiproSoftware.Products.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

using MelmeNix.Application.Infrastructure.Service;

using Menu = ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;
using Separator = ActiproSoftware.Windows.Controls.Ribbon.Controls.Separator;

namespace MelmeNix.Application.WindowsManagement.Service
{
    /// <summary>
    /// The RibbonMenuItemService class.
    /// </summary>
    public class RibbonMenuItemService
    {
        #region Fields

        /// <summary>
        /// Localized texts are looked up once, when the type is first used; menu entries are
        /// matched against them by substring, so they must agree with the labels the ribbon shows
        /// in the current language.
        /// </summary>
        private static readonly string _miniRibbonButton = SR.GetString(SRName.CommandListControl_MiniRibbonButton);

        private static readonly string _showBelowRibbon = SR.GetString(SRName.MenuItemConstants_ShowBelowRibbon);

        private static readonly string _showQatAboveRibbon = SR.GetString(SRName.MenuItemConstants_ShowQatAboveRibbon);

        private static readonly string _showQatBelowRibbon = SR.GetString(SRName.MenuItemConstants_ShowQatBelowRibbon);
        /// <summary>
        /// May be null when the resource is missing; both handlers then leave the menu's font
        /// unchanged.
        /// </summary>
        private static readonly FontFamily _fontFamily = (FontFamily)OEMResourcesManager.Current.GetObject("ApplicationFontFamily");
        #endregion Fields

        #region function

        /// <summary>
        /// The popup opening.
        /// 删除部分菜单显示信息
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        public void PopupOpening(object sender, RoutedEventArgs args)
        {
            // The original source is cast to FrameworkElement before the as-casts, so a
            // non-element source throws, while any other element type yields null and the handler
            // does nothing.
            QuickAccessToolBarCustomizeButton source = (FrameworkElement)args.OriginalSource as ButtonBase as QuickAccessToolBarCustomizeButton;
            if (source != null)
            {
                ItemsControl control = source.PopupContent as ItemsControl;
                if (_fontFamily != null)
                {
                    control.FontFamily = _fontFamily;
                }
                // Separator cleanup runs before any entry is removed; after it, only the first
                // entry whose label contains the show-below text is deleted.
                this.RemoveRedundantSeparator(control);
                this.RemoveOneItemInMenu(control, _showBelowRibbon);
            }
        }

        /// <summary>
        /// 菜单项右键
        /// </summary>
        public void RibbonContextMenuOpening(object sender, RoutedEventArgs args)
        {
            var source = (FrameworkElement)args.Source;

            if (source.ContextMenu != null)
            {
                // This assumes the ribbon puts its menu as the first item of the context menu; a
                // different first item, or an empty menu, gives null, and the font is then not set.
                Menu control = source.ContextMenu.Items.Count > 0 ? source.ContextMenu.Items[0] as Menu : null;
                if (_fontFamily != null && control != null)
                {
                    control.FontFamily = _fontFamily;
                }
                this.RemoveRedundantSeparator(control);
                this.RemoveOneItemInMenu(control, _showQatAboveRibbon);
                this.RemoveOneItemInMenu(control, _showQatBelowRibbon);
            }
            else
            {
                if (sender is QuickAccessToolBarCustomizeButton)
                {
                    // Marking ContextMenuOpening handled stops WPF from showing a context menu, so
                    // the customize button and the element named FilterModePopupListBox open none.
                    args.Handled = true;
                }
                else
                {
                    if (source.Name == "FilterModePopupListBox")
                    {
                        args.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 判断菜单项是否有指定的字符
        /// </summary>
        /// <param name="text">指定字符</param>
        /// <param name="item">菜单项</param>
        private bool ContainsText(string text, ButtonBase item)
        {
            // This is a substring match, not equality: a label containing the text anywhere
            // counts, so a short text can match several entries, and a null item gives false.
            if ((item != null) && item.Label.Contains(text))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移除某个菜单项
        /// </summary>
        /// <param name="menu">菜单集合</param>
        /// <param name="text">移除的菜单项的字符</param>
        private void RemoveOneItemInMenu(ItemsControl menu, string text)
        {
            int index = -1;
            if (menu != null && menu.Visibility == Visibility.Visible)
            {
                foreach (object item in menu.Items)
                {
                    ButtonBase source = item as ButtonBase;
                    if ((source != null) && this.ContainsText(text, source))
                    {
                        // Only the index is kept here, because removing inside the foreach would
                        // change Items during enumeration and throw InvalidOperationException.
                        index = menu.Items.IndexOf(source);
                        break;
                    }
                }

                if (index != -1)
                {
                    menu.Items.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// 过滤掉多余的Separator
        /// </summary>
        /// <param name="menu">菜单集合</param>
        private void RemoveRedundantSeparator(ItemsControl menu)
        {
            int index = -1;
            if (menu != null && menu.Visibility == Visibility.Visible)
            {
                foreach (object item in menu.Items)
                {
                    ButtonBase source = item as ButtonBase;
                    if ((source != null) && this.ContainsText(_miniRibbonButton, source))
                    {
                        index = menu.Items.IndexOf(source);
                        break;
                    }
                }

                // For example, items [A, Separator, MiniRibbon] give index 2, and item 1 is
                // exactly Separator, so it is removed, leaving [A, MiniRibbon]. An index of 0 or
                // -1 (not found) removes nothing, and the GetType equality ignores subclasses of
                // Separator.
                if (index > 0 && menu.Items.GetItemAt(index - 1).GetType() == typeof(Separator))
                {
                    menu.Items.RemoveAt(index - 1);
                }
            }
        }

        #endregion function
    }
}
