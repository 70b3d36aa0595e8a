/*
 * Extends the ribbon group with a CustomStyle resource key, applied the same way as in the other
 * bindable ribbon controls. It also binds the visibility of stack panels that arrive after
 * initialization. The constructor waits for Initialized and then subscribes to the Items
 * collection. The content of each added stack panel item is walked, and every BindableStackPanel
 * found gets its Visibility bound to its own IsVisible. Items already present before Initialized
 * fires are not processed by this path.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// This class allows to add binding to <see cref="RibbonGroup"/> controls.
    /// </summary>
    public class BindableRibbonGroup : RibbonGroup
    {
        public BindableRibbonGroup()
        {
            base.Initialized += OnInitializationFinished;
        }

        public string CustomStyle
        {
            get => (string)GetValue(CustomStyleProperty);
            set => SetValue(CustomStyleProperty, value);
        }

        private void OnInitializationFinished(object sender, EventArgs eventArgs)
        {
            ((INotifyCollectionChanged)Items).CollectionChanged += OnCollectionChanged;
        }

        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var styleKey = e.NewValue as string;
            if (styleKey == null)
            {
                return;
            }

            var group = source as BindableRibbonGroup;
            if (@group == null)
            {
                return;
            }

            // TryFindResource returns null when the key is not found.
            var style = group.TryFindResource(styleKey) as Style;
            if (style == null)
            {
                return;
            }

            var baseType = style.TargetType;
            var type = typeof(BindableRibbonGroup);
            // The style is applied only when it targets this type or a base type such as
            // RibbonGroup; anything else is ignored.
            if (baseType != type && !type.IsSubclassOf(baseType))
            {
                return;
            }

            group.Style = style;
        }
        
        private static void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }

            // Removals and resets carry no NewItems and return above. Each added item is cast to
            // BindableStackPanelItem and its Content is enumerated, so additions must satisfy
            // both.
            foreach (BindableStackPanelItem stackPanelItem in e.NewItems)
            {
                foreach (object child in (IEnumerable)stackPanelItem.Content)
                {
                    ApplyBindingOnChild(child);
                }
            }
        }

        private static void ApplyBindingOnChild(object child)
        {
            var panel = child as BindableStackPanel;
            if (panel == null)
            {
                return;
            }

            // The source is the panel itself, and BooleanToVisibilityConverter turns true into
            // Visible and false into Collapsed.
            var binding = new Binding();
            binding.Path = new PropertyPath(IsVisibleProperty);
            binding.Source = child;
            binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            BindingOperations.SetBinding(panel, VisibilityProperty, binding);
        }

        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register(
            nameof(CustomStyle),
            typeof(string),
            typeof(BindableRibbonGroup),
            new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));
    }
}
