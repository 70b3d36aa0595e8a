/*
 * Extends the ribbon button view model with a WPF element and a property name, both passed to the
 * constructor and stored as given.
 */
using System.Windows;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonElementBindingButtonViewModel : RibbonButtonViewModel
    {
        public RibbonElementBindingButtonViewModel(string name, FrameworkElement bindingElement, string bindingProperty)
            : base(name)
        {
            this.BindingElement = bindingElement;
            this.BindingProperty = bindingProperty;
        }

        /// <summary>
        /// Only the constructor assigns these, and null is accepted.
        /// </summary>
        public FrameworkElement BindingElement { get; private set; }
        public string BindingProperty { get; private set; }
    }
}
