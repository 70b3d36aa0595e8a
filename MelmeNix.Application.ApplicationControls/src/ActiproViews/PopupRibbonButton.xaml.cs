using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelmeNix.Application.ApplicationControls.Ribbon.Services;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// Popup Ribbon Button
    /// </summary>
    public partial class PopupRibbonButton
    {
        /// <summary>
        /// Identifies the <see cref="KeyTipAccessTextProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty KeyTipAccessTextProperty =
            DependencyProperty.Register("KeyTipAccessText", typeof(string), typeof(PopupRibbonButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="LabelProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(PopupRibbonButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ScreenTipDescriptionProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScreenTipDescriptionProperty =
            DependencyProperty.Register("ScreenTipDescription", typeof(string), typeof(PopupRibbonButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ImageSourceSmallProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageSourceSmallProperty =
            DependencyProperty.Register("ImageSourceSmall", typeof(ImageSource), typeof(PopupRibbonButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ImageSourceLargeProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageSourceLargeProperty =
            DependencyProperty.Register("ImageSourceLarge", typeof(ImageSource), typeof(PopupRibbonButton),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="CustomStyleProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty =
            DependencyProperty.Register("CustomStyle", typeof(string), typeof(PopupRibbonButton),
                new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));

        private readonly RibbonMenuItemService _ribbonMenuItemService;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PopupRibbonButton()
        {
            // InitializeComponent loads the four styles in UserControl.Resources. CustomStyle can
            // name RibbonButtonLarge, RibbonButtonSmall, PopupRibbonButtonLarge or
            // PopupRibbonButtonSmall. Each replaces the whole template with an Actipro Button or
            // PopupButton bound to the properties below. Only the popup styles show Content, as
            // PopupContent; the plain button styles ignore it.
            InitializeComponent();
            // Each instance gets its own service, which handles the context menu of the button
            // inside its template.
            _ribbonMenuItemService = new RibbonMenuItemService();
        }

        /// <summary>
        /// Defined KeyTipAccessText
        /// </summary>
        public string KeyTipAccessText
        {
            get { return (string)GetValue(KeyTipAccessTextProperty); }
            set { SetValue(KeyTipAccessTextProperty, value); }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// LScreen Tip Description
        /// </summary>
        public string ScreenTipDescription
        {
            get { return (string)GetValue(ScreenTipDescriptionProperty); }
            set { SetValue(ScreenTipDescriptionProperty, value); }
        }

        /// <summary>
        /// Imagesource small
        /// </summary>
        public ImageSource ImageSourceSmall
        {
            get { return (ImageSource)GetValue(ImageSourceSmallProperty); }
            set { SetValue(ImageSourceSmallProperty, value); }
        }

        /// <summary>
        /// Imagesource large
        /// </summary>
        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(ImageSourceLargeProperty); }
            set { SetValue(ImageSourceLargeProperty, value); }
        }

        /// <summary>
        /// Custom Style
        /// </summary>
        public string CustomStyle
        {
            // Label, KeyTipAccessText, ScreenTipDescription and the images reach the screen only
            // through the templates in the four styles. Until one is applied, they have no visible
            // effect.
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        /// <summary>
        /// Open the Ribbon Context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Hooked up from the templates, so sender is the inner ribbon button, not this
            // control.
            _ribbonMenuItemService.RibbonContextMenuOpening(sender, e);
        }

        /// <summary>
        /// When the CustomStyle property changed update the Style property
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Null or non-string values keep the current style.
            if (!(e.NewValue is string style))
            {
                return;
            }

            var currentButton = source as PopupRibbonButton;
            if (currentButton == null)
            {
                return;
            }

            // The four styles live in this control's own resources, so their keys are found here
            // before any ancestor's. An unknown key makes TryFindResource return null.
            var newStyle = currentButton.TryFindResource(style) as Style;
            if (newStyle == null)
            {
                return;
            }

            var targetType = newStyle.TargetType;
            var expectedType = typeof(PopupRibbonButton);
            // Assigning a style for an unrelated type would throw, so such a style is skipped and
            // the previous one stays.
            if (targetType != expectedType && !expectedType.IsSubclassOf(targetType))
            {
                return;
            }

            currentButton.Style = newStyle;
        }
    }
}
