/*
 * Button view model that carries a Command and an enabled state. When an enable-state adapter is
 * given, IsEnabled reads and writes through it, and the adapter's IsEnabledChanged event is turned
 * into a property change. Otherwise a local field holds the value and the setter raises the
 * notification itself.
 */
using System;
using System.Windows.Input;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonButtonViewModel : RibbonGroupItemViewModel
    {
        private readonly IButtonEnableStateAdapter _enableStateAdapter;
        private bool _isEnabled;

        /// <summary>
        /// Without an adapter, IsEnabled starts false, so a button built this way stays disabled
        /// until IsEnabled is set.
        /// </summary>
        public RibbonButtonViewModel(string name): this(name, null, null)
        {

        }

        public RibbonButtonViewModel(string name, IButtonEnableStateAdapter enableStateAdapter)
            : this(name, enableStateAdapter, null)
        {

        }

        /// <summary>
        /// This overload takes a tooltip adapter but no enable-state adapter, so the local field
        /// backs IsEnabled.
        /// </summary>
        public RibbonButtonViewModel(string name, ITooltipAdapter tooltipAdapter)
            : base(name, tooltipAdapter)
        {

        }

        public RibbonButtonViewModel(string name, IButtonEnableStateAdapter enableStateAdapter, ITooltipAdapter tooltipAdapter)
            : base(name, tooltipAdapter)
        {
            _enableStateAdapter = enableStateAdapter;
            if (_enableStateAdapter != null)
            {
                _enableStateAdapter.IsEnabledChanged += OnIsEnabledChanged;
            }
        }

        public ICommand Command { get; set; }

        public bool IsEnabled
        {
            get
            {
                if (_enableStateAdapter != null)
                {
                    return _enableStateAdapter.IsEnabled;
                }

                return _isEnabled;
            }
            set
            {
                if (_enableStateAdapter != null)
                {
                    // No notification is raised here; it relies on the adapter raising
                    // IsEnabledChanged.
                    _enableStateAdapter.IsEnabled = value;
                }
                else
                {
                    _isEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        private void OnIsEnabledChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("IsEnabled");
        }
    }
}
