/*
 * Builds WPF context menus and menu items from trees of MenuBuilderItem, wiring up commands,
 * enabled state, automation ids and keyboard shortcuts. CreateContextMenu creates the menu and
 * keeps it in _currentContextMenu. AppendMenuItem then walks the items recursively through
 * BuildMenuItem and adds separators between groups. Every item command is wrapped so that it runs
 * through ExecuteCommand. For the active node's DTM vendor in SpecialDTMVendorName, ExecuteCommand
 * first hides the current menu and defers the command to the dispatcher. After the command runs,
 * ExecuteAction queues a refresh of the ribbon device menus at idle priority. Captions containing
 * '&' get a '_' access key, and AppendInputBindings turns that access key into Ctrl+key and
 * plain-key bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cinch;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// This is the base class of all kinds of context menu builder.
    /// </summary>
    [Export]
    public class ContextMenuBuilderBase
    {
        /// <summary>
        /// the character "&"
        /// </summary>
        private const string AndCharacter = "&";

        /// <summary>
        /// the character "_"
        /// </summary>
        private const string UnderlineCharacter = "_";

        /// <summary>
        /// contains the value of the special DTM vendor name
        /// </summary>
        private const string SpecialDTMVendorName = "ifm electronic";
 
        /// <summary>
        /// Set by CreateContextMenu and read by ExecuteCommand. It holds only the most recently
        /// created menu, so a builder that made several menus hides the latest one.
        /// </summary>
        private ContextMenu _currentContextMenu;
        
        /// <summary>
        /// Gets or sets ResourceService.
        /// </summary>
        [Import]
        public IResourceService ResourceService { get; set; }

        /// <summary>
        /// Gets or sets Device RibbonMenu Builder
        /// </summary>
        [Import]
        public IDeviceRibbonMenuBuilder DeviceRibbonMenuBuilder { get; set; }

        /// <summary> Gets or sets the FdtProject  </summary>
        [Import]
        public IFdtProject FdtProject { get; set; }

        /// <summary>
        /// Gets or sets DtmInfoService
        /// </summary>
        [Import]
        public IDtmInfoService DtmInfoService { get; set; }

        #region private methods
        /// <summary>
        /// Resolve the vaule of Shortcut.
        /// </summary>
        /// <param name="charToResolve">the input value.</param>
        /// <returns>target value</returns>
        private static Key ResolveKey(string charToResolve)
        {
            Key result;

            // Enum.TryParse also accepts names, not just single letters. A single digit such as
            // "1" is mapped to D1, and letters are matched regardless of case.
            if (charToResolve.Length == 1 && charToResolve[0] >= '0' && charToResolve[0] <= '9')
            {
                // Without the "D" prefix, Enum.TryParse would read "7" as the numeric underlying
                // value and return whatever Key has the value 7, not the digit key. With the
                // prefix, "7" becomes "D7", which gives Key.D7.
                charToResolve = "D" + charToResolve;
            }

            // The ignoreCase argument is true, so "x" resolves to Key.X. A character with no
            // matching Key name, such as "?", fails here.
            if(Enum.TryParse(charToResolve, true, out result))
            {
                return result;
            }           

            // Key.None is the "no shortcut" signal. AppendInputBindings stops adding bindings when
            // it sees it.
            return Key.None;            
        }
        #endregion
        #region protected methods

        /// <summary>
        /// Create a context menu in the common style.
        /// </summary>
        /// <returns>a created context menu.</returns>
        protected ContextMenu CreateContextMenu()
        {
            // The cast throws if the resource exists but is not a FontFamily. A null result leaves
            // the menu with its inherited font.
            var defaultFontFamily = (FontFamily)OEMResourcesManager.Current.GetObject("ApplicationFontFamily");

            // The menu is kept in the field so that ExecuteCommand can hide it later. Focusable is
            // false, so the menu itself does not take keyboard focus.
            _currentContextMenu = new ContextMenu
            {
                Focusable = false
            };

            if (defaultFontFamily != null)
            {
                _currentContextMenu.FontFamily = defaultFontFamily;
            }

            return _currentContextMenu;
        }

        /// <summary>
        /// Append MenuItems to a ItemsControl.
        /// </summary>
        /// <param name="itemsControl">an ItemsControl.</param>
        /// <param name="menuBuilderItems">source datas to append.</param>
        /// <param name="isAppendInputBinding">true, if append InputBinding</param>
        protected void AppendMenuItem(ItemsControl itemsControl, IEnumerable<MenuBuilderItem> menuBuilderItems, bool isAppendInputBinding)
        {
            // Items are added in input order. Children are appended to their MenuItem before that
            // item joins the parent, so each submenu is complete when it is inserted.
            foreach (var subMenuBuilderItem in menuBuilderItems)
            {
                var menu = BuildMenuItem(subMenuBuilderItem);

                if (subMenuBuilderItem.Children.Any())
                {
                    AppendMenuItem(menu, subMenuBuilderItem.Children, isAppendInputBinding);
                }

                // A separator goes only before a group start that is not the first entry. For
                // example, A, B (first of group), C gives A, separator, B, C. A group start in
                // first position gets no leading separator.
                if (subMenuBuilderItem.IsFirstOfGroup && !itemsControl.Items.IsEmpty)
                {
                    itemsControl.Items.Add(new Separator
                    {
                        BorderBrush = Brushes.LightGray,
                        Margin = new Thickness(38, 0, 3, 0)
                    });
                }
                menu.IsManipulationEnabled = true;
                itemsControl.Items.Add(menu);
            }
        }

        /// <summary>
        /// Build a MenuItem.
        /// </summary>
        /// <param name="menuBuilderItem">a target.</param>
        /// <returns>a created MenuItem.</returns>
        protected MenuItem BuildMenuItem(MenuBuilderItem menuBuilderItem)
        {
            // This writes back to the source item. Any '&' in the caption marks it as carrying an
            // access key.
            menuBuilderItem.IsRecognizesAccessKey = menuBuilderItem.Caption.Contains(AndCharacter);
            var menuItem = new MenuItem
            {
                Header = menuBuilderItem.Caption,
                Icon = menuBuilderItem.CaptionIcon,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = menuBuilderItem.Visible ? Visibility.Visible : Visibility.Collapsed,
                ToolTip = menuBuilderItem.Tooltip,
                UseLayoutRounding = true
            };

            // The binding has a Source and no Path, so the target receives that object itself.
            // Here that is the wrapped command from ReComposeCommand, not the item's original
            // command.
            var binding = new Binding
            {
                Source = ReComposeCommand(menuBuilderItem.Command)
            };
            BindingOperations.SetBinding(menuItem, MenuItem.CommandProperty, binding);

            // The Enabled value is copied when the item is built. Later changes on the
            // MenuBuilderItem do not reach this MenuItem through this binding.
            var bindingEnabled = new Binding
            {
                Source = menuBuilderItem.Enabled
            };
            BindingOperations.SetBinding(menuItem, MenuItem.IsEnabledProperty, bindingEnabled);

            var bindingAutomationId = new Binding
            {
                Source = menuBuilderItem.AutomationId
            };
            BindingOperations.SetBinding(menuItem, AutomationProperties.AutomationIdProperty, bindingAutomationId);

            menuItem.DataContext = menuBuilderItem;
            // The header is rewritten after the bindings are set. For example, "E&xit" becomes
            // "E_xit", which WPF shows with x as the access key.
            menuItem.Header = AdjustShortcutValue(menuItem.Header.ToString());
            // The shortcuts of the children are registered on this parent MenuItem, not on the
            // children themselves.
            AppendInputBindings(menuItem, menuBuilderItem.Children);
            return menuItem;
        }
        
        /// <summary>
        /// The returned command keeps the original CanExecute but routes Execute through
        /// ExecuteCommand and discards the parameter. A null command gives the MenuItem no command.
        /// </summary>
        private ICommand ReComposeCommand(ICommand originalCommand)
        {
            if (originalCommand == null)
            {
                return null;
            }
            return new SimpleCommand<object, object>(originalCommand.CanExecute, x => ExecuteCommand(originalCommand));
        }

        /// <summary>
        /// The command runs at once unless the active node has a DTM item whose vendor starts with
        /// SpecialDTMVendorName. That match uses an ordinal, case-sensitive comparison.
        /// </summary>
        private void ExecuteCommand(ICommand originalCommand)
        {
            if (FdtProject.ActiveNode == null)
            {
                ExecuteAction(originalCommand);
                return;
            }

            if (FdtProject.ActiveNode.DtmListItem == null)
            {
                ExecuteAction(originalCommand);
                return;
            }

            if (!FdtProject.ActiveNode.DtmListItem.DTMTypeInfo.Vendor.StartsWith(SpecialDTMVendorName, StringComparison.Ordinal))
            {
                ExecuteAction(originalCommand);
                return;
            }

            // For that vendor, the menu is hidden and the thread sleeps 150 ms. The command is
            // then queued at Background priority, which is below Render, so the hidden menu is
            // rendered before the command runs.
            if (_currentContextMenu != null)
            {
                _currentContextMenu.Visibility = Visibility.Hidden;
            }
            Thread.Sleep(150);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    ExecuteAction(originalCommand);
                }), DispatcherPriority.Background);
        }

        private void ExecuteAction(ICommand originalCommand)
        {
            // The command always receives a null parameter.
            originalCommand.Execute(null);
         
            // The ribbon refresh is skipped when no WPF Application object exists.
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            //We need to update the ribbon menu buttons
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    // ApplicationIdle priority lets the dispatcher work already queued by the
                    // command finish before the ribbon menus are updated.
                    DeviceRibbonMenuBuilder.UpdateRibbonDeviceMenus();
                }),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Make the Shortcut within a menu item to be ensurable
        /// </summary>
        /// <param name="header">Header value of a menu item</param>
        /// <returns>Adjusted Header value</returns>
        private string AdjustShortcutValue(string header)
        {
            // Only the last '&' is replaced. "&Open &File" becomes "&Open _File", and the earlier
            // '&' stays as a literal character.
            if (header.Contains(AndCharacter))
            {
                var indexOfAndChar = header.LastIndexOf(AndCharacter, StringComparison.Ordinal);
                header = header.Remove(indexOfAndChar, 1);
                header = header.Insert(indexOfAndChar, UnderlineCharacter);
            }

            return header;
        }

        /// <summary>
        /// Each child with a shortcut character gets two key bindings on the element: Ctrl+key and
        /// the plain key. Both use the item's original command, so these shortcuts do not pass
        /// through ExecuteCommand or the ribbon refresh.
        /// </summary>
        protected void AppendInputBindings(UIElement element, IEnumerable<MenuBuilderItem> menuBuilderItems)
        {
            foreach (var menuBuilderItem in menuBuilderItems)
            {
                var caption = AdjustShortcutValue(menuBuilderItem.Caption);

                if (string.IsNullOrEmpty(caption))
                {
                    continue;
                }

                // This takes the last '_', which may be one already present in the caption. For
                // example, "Save_As" with no '&' yields 'A'.
                var endIdx = caption.LastIndexOf(UnderlineCharacter, StringComparison.Ordinal);
                if (endIdx < 0)
                {
                    continue;
                }

                // A caption ending in '_', such as "Name_", has no character after it and is
                // skipped.
                if (caption.Length <= endIdx + 1)
                {
                    continue;
                }
                var separatedChar = caption[endIdx + 1];
                // For example, "&1st" becomes "_1st", and '1' resolves to Key.D1.
                var keyChar = ResolveKey(separatedChar.ToString(CultureInfo.CurrentCulture));

                if (keyChar == Key.None)
                {
                    // Key not found => no further InputBindings are created.
                    return;
                }

                element.InputBindings.Add(new KeyBinding(menuBuilderItem.Command, new KeyGesture(keyChar, ModifierKeys.Control)));

                // This second binding has no modifiers, so the bare key triggers the same command.
                var inputBinding = new KeyBinding
                {
                    Command = menuBuilderItem.Command,
                    Key = keyChar
                };

                element.InputBindings.Add(inputBinding);
            }
        }

        #endregion
    }
}
