/*
 * Event handlers that tailor the ribbon's built-in menus before they open: the Quick Access
 * Toolbar customize popup and the ribbon context menu. Both paths apply the application font, drop
 * the separator just before the mini-ribbon entry, and remove entries whose label contains a
 * localized text. The texts are read once from the ribbon string resources. The font is fetched
 * through the service locator on first need and cached.
 */
using System.Windows;
using ActiproSoftware.Products;
using ActiproSoftware.Products.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationControls.Ribbon.Services
{
    public class RibbonMenuItemService
    {
        private static readonly string _miniRibbonButton = SR.GetString(SRName.RibbonPopupButtonShowMiniRibbonButton);
        private static readonly string _showQatAboveRibbon = SR.GetString(SRName.RibbonPopupButtonShowQuickAccessToolBarAboveRibbon);
        private static readonly string _showBelowRibbon = SR.GetString(SRName.RibbonPopupButtonShowBelowRibbon);
        private static readonly string _showQatBelowRibbon = SR.GetString(SRName.RibbonPopupButtonShowQuickAccessToolBarBelowRibbon);

        private FontFamily _fontFamily;

        public void PopupOpening(object sender, RoutedEventArgs args)
        {
            // OriginalSource must be a FrameworkElement or null for this cast. Anything other than
            // the customize button returns here.
            var button = (FrameworkElement)args.OriginalSource as QuickAccessToolBarCustomizeButton;
            if (button == null)
            {
                return;
            }

            var menu = button.PopupContent as ItemsControl;
            InitializeFontFamily();
            if (_fontFamily != null)
            {
                menu.FontFamily = _fontFamily;
            }

            // The separator is removed before the entry, and only the show-below-ribbon entry is
            // removed from this popup.
            RemoveRedundantSeparator(menu);
            RemoveOneItemInMenu(menu, _showBelowRibbon);
        }

        public void RibbonContextMenuOpening(object sender, RoutedEventArgs args)
        {
            var element = (FrameworkElement)args.Source;
            if (element.ContextMenu != null)
            {
                // Only the first context menu item is used, taken as the ribbon Menu that holds
                // the entries. Both Quick Access Toolbar position entries are removed from it.
                var menu = element.ContextMenu.Items[0] as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;

                InitializeFontFamily();
                if (_fontFamily != null)
                {
                    menu.FontFamily = _fontFamily;
                }

                RemoveRedundantSeparator(menu);
                RemoveOneItemInMenu(menu, _showQatAboveRibbon);
                RemoveOneItemInMenu(menu, _showQatBelowRibbon);
            }
            else
            {
                // With no context menu on the element, the event is marked handled when the sender
                // is the customize button or the element is named FilterModePopupListBox.
                if (sender is QuickAccessToolBarCustomizeButton)
                {
                    args.Handled = true;
                }

                if (element.Name == "FilterModePopupListBox")
                {
                    args.Handled = true;
                }
            }
        }

        private bool ContainsText(string text, ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.ButtonBase item)
        {
            // string.Contains compares ordinally and case-sensitively, so the label must include
            // the text exactly.
            if (item != null && item.Label.Contains(text))
            {
                return true;
            }

            return false;
        }

        private void InitializeFontFamily()
        {
            // The font is cached after the first non-null lookup. A null result leaves the field
            // null, so the next call asks the resource manager again.
            if (_fontFamily != null)
            {
                return;
            }

            var container = ServiceLocator.Current.GetInstance<IOemResourcesManager>();
            _fontFamily = (FontFamily)container.GetObject("ApplicationFontFamily");
        }

        private void RemoveOneItemInMenu(ItemsControl menu, string text)
        {
            var foundIndex = -1;
            if (menu != null && menu.Visibility == Visibility.Visible)
            {
                foreach (var element in menu.Items)
                {
                    var menuItem = element as ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.ButtonBase;
                    if (menuItem != null && ContainsText(text, menuItem))
                    {
                        // Only the first match is removed. Removal waits until after the loop so
                        // Items is not changed while it is being enumerated.
                        foundIndex = menu.Items.IndexOf(menuItem);
                        break;
                    }
                }

                if (foundIndex != -1)
                {
                    menu.Items.RemoveAt(foundIndex);
                }
            }
        }

        private void RemoveRedundantSeparator(ItemsControl menu)
        {
            var foundIndex = -1;
            if (menu != null && menu.Visibility == Visibility.Visible)
            {
                foreach (var element in menu.Items)
                {
                    var menuItem = element as ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.ButtonBase;
                    if (menuItem != null && ContainsText(_miniRibbonButton, menuItem))
                    {
                        foundIndex = menu.Items.IndexOf(menuItem);
                        break;
                    }
                }

                // Example: if the mini-ribbon entry sits at index 4 and index 3 holds a Separator,
                // index 3 is removed. Index 0 or no match (-1) removes nothing, and the exact type
                // test skips separator subclasses.
                if((foundIndex > 0) && (menu.Items.GetItemAt(foundIndex - 1).GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Separator)))
                {
                    menu.Items.RemoveAt(foundIndex - 1);
                }
            }
        }
    }
}
