// Stand-in for the Actipro WPF ribbon: the ribbon control and the ribbon window.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Serialization;

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>
    /// The ribbon: a tab control of ribbon tabs, with a quick access toolbar and an application menu.
    /// </summary>
    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty IsApplicationMenuOpenProperty = DependencyProperty.Register(
            "IsApplicationMenuOpen", typeof(bool), typeof(Ribbon),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsApplicationMenuOpenChanged));

        public static readonly RoutedEvent IsApplicationMenuOpenChangedEvent = EventManager.RegisterRoutedEvent(
            "IsApplicationMenuOpenChanged", RoutingStrategy.Bubble, typeof(EventHandler<BooleanPropertyChangedRoutedEventArgs>), typeof(Ribbon));

        private readonly ObservableCollection<object> _quickAccessToolBarItems = new ObservableCollection<object>();

        /// <summary>
        /// Raised after the application menu opened or closed.
        /// </summary>
        public event EventHandler<BooleanPropertyChangedRoutedEventArgs> IsApplicationMenuOpenChanged
        {
            add { AddHandler(IsApplicationMenuOpenChangedEvent, value); }
            remove { RemoveHandler(IsApplicationMenuOpenChangedEvent, value); }
        }

        public bool IsApplicationMenuOpen
        {
            get { return (bool)GetValue(IsApplicationMenuOpenProperty); }
            set { SetValue(IsApplicationMenuOpenProperty, value); }
        }

        /// <summary>
        /// The ribbon's tabs.
        /// </summary>
        public ItemCollection Tabs
        {
            get { return Items; }
        }

        public Tab SelectedTab
        {
            get { return SelectedItem as Tab; }
        }

        /// <summary>
        /// The controls on the quick access toolbar, in their order.
        /// </summary>
        public ObservableCollection<object> QuickAccessToolBarItems
        {
            get { return _quickAccessToolBarItems; }
        }

        /// <summary>
        /// Replaces the quick access toolbar items with the controls a saved layout names: the layout is
        /// read as XAML (a XamlParseException tells it cannot be read), and each entry is looked up by id
        /// and type among the ribbon's controls and the current toolbar items.
        /// </summary>
        public void DeserializeQuickAccessToolBarItems(string layout)
        {
            var items = QuickAccessToolBarLayoutReader.Read(layout, this);
            _quickAccessToolBarItems.Clear();
            foreach (var item in items)
            {
                _quickAccessToolBarItems.Add(item);
            }
        }

        private static void OnIsApplicationMenuOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ribbon = (Ribbon)d;
            ribbon.RaiseEvent(new BooleanPropertyChangedRoutedEventArgs(IsApplicationMenuOpenChangedEvent, ribbon, (bool)e.OldValue, (bool)e.NewValue));
        }
    }

    /// <summary>
    /// A window that hosts a ribbon.
    /// </summary>
    public class RibbonWindow : Window
    {
    }
}
