/*
 * Toggle button view model. IsChecked is delegated to a check-state adapter when one is given,
 * with its IsCheckedChanged event forwarded as a property change; otherwise a local field holds
 * it. Enablement is inherited from RibbonButtonViewModel.
 */
using System;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonStateButtonViewModel : RibbonButtonViewModel
    {
        private readonly IButtonCheckStateAdapter _buttonStateAdapter;
        private bool _isChecked;

        /// <summary>
        /// Passes a null enable-state adapter, so IsEnabled falls back to the inherited local field
        /// and starts false.
        /// </summary>
        public RibbonStateButtonViewModel(string name, IButtonCheckStateAdapter buttonStateAdapter) : this(name, null, buttonStateAdapter) { }

        /// <summary>
        /// No tooltip adapter reaches the base from these constructors.
        /// </summary>
        public RibbonStateButtonViewModel(string name, IButtonEnableStateAdapter buttonEnableStateAdapter, IButtonCheckStateAdapter buttonStateAdapter) : base(name, buttonEnableStateAdapter)
        {
            _buttonStateAdapter = buttonStateAdapter;
            if (_buttonStateAdapter != null)
            {
                _buttonStateAdapter.IsCheckedChanged += OnIsCheckedChanged;
            }
        }

        public bool IsChecked
        {
            get
            {
                if (_buttonStateAdapter != null)
                {
                    return _buttonStateAdapter.IsChecked;
                }

                return _isChecked;
            }
            set
            {
                if (_buttonStateAdapter != null)
                {
                    _buttonStateAdapter.IsChecked = value;
                }
                else
                {
                    // Only the local path skips equal values; writes to the adapter are always
                    // forwarded.
                    if (_isChecked == value)
                    {
                        return;
                    }

                    _isChecked = value;
                    NotifyPropertyChanged(nameof(IsChecked));
                }
            }
        }

        private void OnIsCheckedChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged(nameof(IsChecked));
        }
    }
}
