/*
 * Lets a ribbon stack panel item take its Style from a resource key set through CustomStyle. A new
 * non-null key is resolved with TryFindResource. The Style is applied if its TargetType is
 * BindableStackPanelItem or one of its bases; otherwise, as with a missing key, nothing changes.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// This class allows to add binding to <see cref="StackPanelItem"/> controls custom style in Ribbon control.
    /// </summary>
    public class BindableStackPanelItem : StackPanelItem
    {
        public string CustomStyle
        {
            get => (string)GetValue(CustomStyleProperty);
            set => SetValue(CustomStyleProperty, value);
        }

        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var styleKey = e.NewValue as string;
            if (styleKey == null)
            {
                return;
            }

            var panelItem = source as BindableStackPanelItem;
            if (panelItem == null)
            {
                return;
            }

            // TryFindResource returns null when the key is not found.
            var style = panelItem.TryFindResource(styleKey) as Style;
            if (style == null)
            {
                return;
            }

            var baseType = style.TargetType;
            var type = typeof(BindableStackPanelItem);
            if (baseType != type && !type.IsSubclassOf(baseType))
            {
                return;
            }

            panelItem.Style = style;
        }

        /// <summary>
        /// Registered with a null default, so no style lookup runs until a key is assigned.
        /// Assigning the same key twice triggers only one lookup.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register(
            nameof(CustomStyle),
            typeof(string),
            typeof(BindableStackPanelItem),
            new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));
    }
}
