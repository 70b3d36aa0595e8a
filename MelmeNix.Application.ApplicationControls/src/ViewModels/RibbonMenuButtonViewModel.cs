/*
 * View model of a ribbon button that opens a menu. MenuItems and IsEnabled each read and write
 * through an adapter when one was given, and the adapters' change events are re-raised as property
 * notifications. Without an adapter, each value lives in a local field and its setter notifies
 * directly.
 */
using System;
using Cinch;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonMenuButtonViewModel : RibbonGroupItemViewModel
    {
        private readonly IButtonEnableStateAdapter _enableStateAdapter;
        private readonly IRibbonMenuAdapter _ribbonMenuAdapter;
        private AddRangeObservableCollection<MenuBuilderItem> _menuItems;

        private bool _isEnabled;

        public RibbonMenuButtonViewModel(string name, IRibbonMenuAdapter ribbonMenuAdapter) : this(name, ribbonMenuAdapter, null) { }

        /// <summary>
        /// No tooltip adapter is passed to the base, so TooltipContent always uses its local field
        /// here.
        /// </summary>
        public RibbonMenuButtonViewModel(string name, IRibbonMenuAdapter ribbonMenuAdapter, IButtonEnableStateAdapter enableStateAdapter) : base(name)
        {
            _ribbonMenuAdapter = ribbonMenuAdapter;
            if (_ribbonMenuAdapter != null)
            {
                _ribbonMenuAdapter.MenuItemsChanged += OnMenuItemsChanged;
            }

            _enableStateAdapter = enableStateAdapter;
            if (_enableStateAdapter != null)
            {
                _enableStateAdapter.IsEnabledChanged += OnIsEnabledChanged;
            }
        }

        public AddRangeObservableCollection<MenuBuilderItem> MenuItems
        {
            // Without a menu adapter, this is null until a collection is assigned.
            get => _ribbonMenuAdapter != null ? _ribbonMenuAdapter.MenuItems : _menuItems;
            set
            {
                if (_ribbonMenuAdapter != null)
                {
                    // The setter raises nothing when an adapter is present; the change is
                    // announced only if the adapter raises MenuItemsChanged.
                    _ribbonMenuAdapter.MenuItems = value;
                }
                else
                {
                    _menuItems = value;
                    NotifyPropertyChanged(nameof(MenuItems));
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                if (_enableStateAdapter != null)
                {
                    return _enableStateAdapter.IsEnabled;
                }

                // Without an enable-state adapter, the button starts disabled.
                return _isEnabled;
            }
            set
            {
                if (_enableStateAdapter != null)
                {
                    _enableStateAdapter.IsEnabled = value;
                }
                else
                {
                    _isEnabled = value;
                    NotifyPropertyChanged(nameof(IsEnabled));
                }
            }
        }

        private void OnIsEnabledChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged(nameof(IsEnabled));
        }

        private void OnMenuItemsChanged(object sender, EventArgs e)
        {
            // The literal name equals nameof(MenuItems).
            NotifyPropertyChanged("MenuItems");
        }
    }
}
