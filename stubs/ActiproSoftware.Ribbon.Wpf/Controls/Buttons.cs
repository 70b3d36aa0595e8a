// Stand-in for the Actipro WPF ribbon: the ribbon's buttons, check box and popup buttons.
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon.Input;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>
    /// Sizes a ribbon control takes when its group has more or less room.
    /// </summary>
    public enum VariantSize
    {
        Large,
        Medium,
        Small,
        Collapsed,
        Priority0
    }

    /// <summary>
    /// Holds the command property that the ribbon's controls share with WPF's buttons.
    /// </summary>
    public abstract class ControlBase : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty CommandProperty =
            System.Windows.Controls.Primitives.ButtonBase.CommandProperty.AddOwner(typeof(ControlBase));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    /// <summary>
    /// A ribbon button; a click runs its command.
    /// </summary>
    public class Button : ButtonBase
    {
        public static readonly DependencyProperty InputGestureTextProperty = DependencyProperty.Register(
            "InputGestureText", typeof(string), typeof(Button), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourceSmallSizeProperty = DependencyProperty.Register(
            "ImageSourceSmallSize", typeof(Size), typeof(Button), new FrameworkPropertyMetadata(new Size(16, 16)));

        public Button()
        {
        }

        public Button(ICommand command)
            : base(command)
        {
        }

        /// <summary>
        /// Shortcut text shown beside the label, e.g. "Ctrl+C".
        /// </summary>
        public string InputGestureText
        {
            get { return (string)GetValue(InputGestureTextProperty); }
            set { SetValue(InputGestureTextProperty, value); }
        }

        public Size ImageSourceSmallSize
        {
            get { return (Size)GetValue(ImageSourceSmallSizeProperty); }
            set { SetValue(ImageSourceSmallSizeProperty, value); }
        }
    }

    /// <summary>
    /// A ribbon check box: a click toggles IsChecked and runs the command with a
    /// <see cref="CheckableCommandParameter"/> carrying the new state, unless a CommandParameter is set.
    /// </summary>
    public class CheckBox : ButtonBase
    {
        public CheckBox()
        {
        }

        public CheckBox(ICommand command)
            : base(command)
        {
        }

        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            ExecuteCommand(CommandParameter ?? new CheckableCommandParameter(IsChecked));
        }
    }

    /// <summary>
    /// A ribbon button that opens a popup with <see cref="PopupButtonBase.PopupContent"/>.
    /// </summary>
    public class PopupButton : PopupButtonBase
    {
    }

    /// <summary>
    /// The button at the end of the quick access toolbar whose popup holds the customize menu.
    /// </summary>
    public class QuickAccessToolBarCustomizeButton : PopupButton
    {
    }
}
