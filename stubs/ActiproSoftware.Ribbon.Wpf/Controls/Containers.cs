// Stand-in for the Actipro WPF ribbon: tabs, groups, stack panels, menus and separators of the ribbon.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>
    /// How a ribbon stack panel sizes its items.
    /// </summary>
    public enum StackPanelItemVariantBehavior
    {
        AlwaysSmall,
        AlwaysMedium,
        MediumOfBoth,
        MediumThenSmallWhenSmall,
        LargeBeforeMedium,
        LargeThenSmallWhenMedium,
        LargeThenSmallWhenSmall
    }

    /// <summary>
    /// One size step of a group: at the given priority the group's items take the given size.
    /// </summary>
    public class GroupVariant
    {
        public GroupVariant()
        {
        }

        public GroupVariant(int priority, VariantSize size)
        {
            Priority = priority;
            Size = size;
        }

        public int Priority { get; set; }

        public VariantSize Size { get; set; }
    }

    /// <summary>
    /// A ribbon tab: a tab item whose content is a row of groups; in XAML the groups are its items.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Items")]
    public class Tab : TabItem
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(Tab), new FrameworkPropertyMetadata(null, OnLabelChanged));

        public static readonly DependencyProperty KeyTipAccessTextProperty = DependencyProperty.Register(
            "KeyTipAccessText", typeof(string), typeof(Tab), new FrameworkPropertyMetadata(null));

        private readonly ItemsControl _groupsHost;

        public Tab()
        {
            _groupsHost = new ItemsControl { ItemsPanel = RibbonPanels.Horizontal };
            Content = _groupsHost;
        }

        /// <summary>
        /// The groups of the tab.
        /// </summary>
        public ItemCollection Items
        {
            get { return _groupsHost.Items; }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string KeyTipAccessText
        {
            get { return (string)GetValue(KeyTipAccessTextProperty); }
            set { SetValue(KeyTipAccessTextProperty, value); }
        }

        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Tab)d).Header = e.NewValue;
        }
    }

    /// <summary>
    /// Tab item of the ribbon's tab strip.
    /// </summary>
    public class RibbonTabItem : TabItem
    {
    }

    /// <summary>
    /// A ribbon group: a labelled row of stack panels, separators and controls.
    /// </summary>
    public class Group : HeaderedItemsControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(Group), new FrameworkPropertyMetadata(null, OnLabelChanged));

        public static readonly DependencyProperty ImageSourceLargeProperty = DependencyProperty.Register(
            "ImageSourceLarge", typeof(ImageSource), typeof(Group), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register(
            "ImageSourceSmall", typeof(ImageSource), typeof(Group), new FrameworkPropertyMetadata(null));

        private readonly Collection<GroupVariant> _variants = new Collection<GroupVariant>();

        static Group()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(Group), new FrameworkPropertyMetadata(RibbonPanels.Horizontal));
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(ImageSourceLargeProperty); }
            set { SetValue(ImageSourceLargeProperty, value); }
        }

        public ImageSource ImageSourceSmall
        {
            get { return (ImageSource)GetValue(ImageSourceSmallProperty); }
            set { SetValue(ImageSourceSmallProperty, value); }
        }

        /// <summary>
        /// The size steps the group goes through as the ribbon narrows.
        /// </summary>
        public Collection<GroupVariant> Variants
        {
            get { return _variants; }
        }

        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Group)d).Header = e.NewValue;
        }
    }

    /// <summary>
    /// A group of the ribbon.
    /// </summary>
    public class RibbonGroup : Group
    {
    }

    /// <summary>
    /// A ribbon stack panel: its ribbon buttons take the size its <see cref="ItemVariantBehavior"/> gives;
    /// medium and small items stack in rows, large ones stand side by side.
    /// </summary>
    public class StackPanel : System.Windows.Controls.StackPanel
    {
        public static readonly DependencyProperty ItemVariantBehaviorProperty = DependencyProperty.Register(
            "ItemVariantBehavior", typeof(StackPanelItemVariantBehavior), typeof(StackPanel),
            new FrameworkPropertyMetadata(StackPanelItemVariantBehavior.LargeBeforeMedium, OnItemVariantBehaviorChanged));

        public StackPanel()
        {
            ApplyItemVariantBehavior();
        }

        public StackPanelItemVariantBehavior ItemVariantBehavior
        {
            get { return (StackPanelItemVariantBehavior)GetValue(ItemVariantBehaviorProperty); }
            set { SetValue(ItemVariantBehaviorProperty, value); }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            var button = visualAdded as ButtonBase;
            if (button != null)
            {
                button.VariantSize = GetItemSize();
            }
        }

        private static void OnItemVariantBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StackPanel)d).ApplyItemVariantBehavior();
        }

        private void ApplyItemVariantBehavior()
        {
            var size = GetItemSize();
            Orientation = size == VariantSize.Large ? Orientation.Horizontal : Orientation.Vertical;
            foreach (var child in Children)
            {
                var button = child as ButtonBase;
                if (button != null)
                {
                    button.VariantSize = size;
                }
            }
        }

        private VariantSize GetItemSize()
        {
            switch (ItemVariantBehavior)
            {
                case StackPanelItemVariantBehavior.AlwaysSmall:
                    return VariantSize.Small;
                case StackPanelItemVariantBehavior.AlwaysMedium:
                case StackPanelItemVariantBehavior.MediumOfBoth:
                case StackPanelItemVariantBehavior.MediumThenSmallWhenSmall:
                    return VariantSize.Medium;
                default:
                    return VariantSize.Large;
            }
        }
    }

    /// <summary>
    /// One item of a ribbon stack panel.
    /// </summary>
    public class StackPanelItem : ContentControl
    {
    }

    /// <summary>
    /// A ribbon menu: a vertical list of ribbon buttons and separators, as shown in popups.
    /// </summary>
    public class Menu : ItemsControl
    {
    }

    /// <summary>
    /// Separator between ribbon controls or menu items.
    /// </summary>
    public class Separator : System.Windows.Controls.Separator
    {
    }

    /// <summary>
    /// The text box part of a ribbon combo box.
    /// </summary>
    public class ComboTextBoxElement : TextBox
    {
    }

    /// <summary>
    /// Panel templates the ribbon's containers share.
    /// </summary>
    internal static class RibbonPanels
    {
        internal static readonly ItemsPanelTemplate Horizontal = CreateHorizontal();

        private static ItemsPanelTemplate CreateHorizontal()
        {
            var factory = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            factory.SetValue(System.Windows.Controls.StackPanel.OrientationProperty, Orientation.Horizontal);
            var template = new ItemsPanelTemplate(factory);
            template.Seal();
            return template;
        }
    }
}
