/*
 * Check box view model that pairs IsChecked with a target element and dependency property, and
 * starts checked. The setter ignores unchanged values, so only real changes are announced.
 */
using System.Windows;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonCheckBoxViewModel : RibbonButtonViewModel
    {
        private bool _isChecked;

        /// <summary>
        /// base(name) passes no adapters, so IsEnabled starts false until it is set, and
        /// TooltipContent uses its local field.
        /// </summary>
        public RibbonCheckBoxViewModel(string name, FrameworkElement bindingElement, DependencyProperty bindingProperty) : base(name)
        {
            BindingElement = bindingElement;
            BindingProperty = bindingProperty;
            IsChecked = true;
        }

        public FrameworkElement BindingElement { get; private set; }
        public DependencyProperty BindingProperty { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
    }
}
