// Stand-in for the Actipro WPF ribbon: the base of the ribbon's buttons, on WPF's own ButtonBase.
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>
    /// A ribbon button: a label, small and large images, key tip and screen tip texts, a checked state
    /// and an id by which the quick access toolbar layout finds it again.
    /// </summary>
    public abstract class ButtonBase : System.Windows.Controls.Primitives.ButtonBase
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register(
            "Id", typeof(string), typeof(ButtonBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool?), typeof(ButtonBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(ButtonBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register(
            "ImageSourceSmall", typeof(ImageSource), typeof(ButtonBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourceLargeProperty = DependencyProperty.Register(
            "ImageSourceLarge", typeof(ImageSource), typeof(ButtonBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty KeyTipAccessTextProperty = DependencyProperty.Register(
            "KeyTipAccessText", typeof(string), typeof(ButtonBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ScreenTipHeaderProperty = DependencyProperty.Register(
            "ScreenTipHeader", typeof(object), typeof(ButtonBase), new FrameworkPropertyMetadata(null, OnScreenTipChanged));

        public static readonly DependencyProperty ScreenTipDescriptionProperty = DependencyProperty.Register(
            "ScreenTipDescription", typeof(object), typeof(ButtonBase), new FrameworkPropertyMetadata(null, OnScreenTipChanged));

        public static readonly DependencyProperty VariantSizeProperty = DependencyProperty.Register(
            "VariantSize", typeof(VariantSize), typeof(ButtonBase), new FrameworkPropertyMetadata(VariantSize.Large));

        protected ButtonBase()
        {
        }

        protected ButtonBase(ICommand command)
        {
            Command = command;
        }

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ImageSource ImageSourceSmall
        {
            get { return (ImageSource)GetValue(ImageSourceSmallProperty); }
            set { SetValue(ImageSourceSmallProperty, value); }
        }

        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(ImageSourceLargeProperty); }
            set { SetValue(ImageSourceLargeProperty, value); }
        }

        public string KeyTipAccessText
        {
            get { return (string)GetValue(KeyTipAccessTextProperty); }
            set { SetValue(KeyTipAccessTextProperty, value); }
        }

        public object ScreenTipHeader
        {
            get { return GetValue(ScreenTipHeaderProperty); }
            set { SetValue(ScreenTipHeaderProperty, value); }
        }

        public object ScreenTipDescription
        {
            get { return GetValue(ScreenTipDescriptionProperty); }
            set { SetValue(ScreenTipDescriptionProperty, value); }
        }

        public VariantSize VariantSize
        {
            get { return (VariantSize)GetValue(VariantSizeProperty); }
            set { SetValue(VariantSizeProperty, value); }
        }

        /// <summary>
        /// Runs the command with the given parameter, the way WPF's buttons run theirs.
        /// </summary>
        protected void ExecuteCommand(object parameter)
        {
            var command = Command;
            if (command == null)
            {
                return;
            }

            var routedCommand = command as RoutedCommand;
            if (routedCommand != null)
            {
                var target = CommandTarget ?? this;
                if (routedCommand.CanExecute(parameter, target))
                {
                    routedCommand.Execute(parameter, target);
                }

                return;
            }

            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// The screen tip shows as the tool tip: the header, and the description below it when there is one.
        /// </summary>
        private static void OnScreenTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonBase)d;
            var header = button.ScreenTipHeader;
            var description = button.ScreenTipDescription;
            // This stub shows the screen tip as a plain text tool tip, with the header and
            // description joined by a line break, and overwrites any ToolTip set on the button
            // before. The Actipro ribbon shows these properties in its own screen tip popup
            // instead.
            if (header == null || description == null)
            {
                button.ToolTip = header ?? description;
                return;
            }

            button.ToolTip = string.Format("{0}\n{1}", header, description);
        }
    }
}
