// Stand-in for the DevExpress WPF bars library (DevExpress.Xpf.Bars): command items of menus and bars.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    /// <summary>
    /// What an item shows: its content, or content and glyph side by side.
    /// </summary>
    public enum BarItemDisplayMode
    {
        Default,
        Content,
        ContentAndGlyph
    }

    /// <summary>
    /// The item a click went to.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    /// <summary>
    /// A command item that a menu or bar shows; Click runs the command with the command parameter
    /// and raises ItemClick.
    /// </summary>
    public abstract class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(BarItem));

        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarItem));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(BarItem));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(BarItem));

        public static readonly DependencyProperty BarItemDisplayModeProperty =
            DependencyProperty.Register("BarItemDisplayMode", typeof(BarItemDisplayMode), typeof(BarItem), new PropertyMetadata(BarItemDisplayMode.Default));

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public ImageSource Glyph
        {
            get { return (ImageSource)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public BarItemDisplayMode BarItemDisplayMode
        {
            get { return (BarItemDisplayMode)GetValue(BarItemDisplayModeProperty); }
            set { SetValue(BarItemDisplayModeProperty, value); }
        }

        /// <summary>
        /// Runs the item as a click would: ItemClick, then the command when it can execute.
        /// </summary>
        public virtual void PerformClick()
        {
            var handler = ItemClick;
            if (handler != null)
            {
                handler(this, new ItemClickEventArgs(this));
            }
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// Button item with a check state that each click flips before the command runs.
    /// </summary>
    public class BarCheckItem : BarButtonItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(BarCheckItem), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public override void PerformClick()
        {
            IsChecked = IsChecked != true;
            base.PerformClick();
        }
    }
}
