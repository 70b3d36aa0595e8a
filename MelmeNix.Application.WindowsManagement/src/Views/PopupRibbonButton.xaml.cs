/*
 * A user control exposing five bindable appearance values for a ribbon-style popup button: access
 * text, label, screen tip description, and small and large images. All are registered as
 * dependency properties with a null default and no change callbacks. The constructor builds the
 * XAML-defined content and then its own RibbonMenuItemService. Context menu opening is forwarded
 * to that service, so ribbon menus here are trimmed and restyled the same way as elsewhere.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using MelmeNix.Application.WindowsManagement.Service;

namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// PopupRibbonButton.xaml 的交互逻辑
    /// </summary>
    public partial class PopupRibbonButton : UserControl
    {
        #region Variable Declaration

        private readonly RibbonMenuItemService _ribbonMenuItemService;

        #endregion

        #region Dependency Property

        /// <summary>
        /// The <see cref="KeyTipAccessText"/> description
        /// </summary>
        private static readonly DependencyProperty _keyTipAccessTextProperty =
            DependencyProperty.Register("KeyTipAccessText", typeof(string), typeof(PopupRibbonButton), new PropertyMetadata(null));

        /// <summary>
        /// 菜单按钮显示文本
        /// </summary>
        public string KeyTipAccessText
        {
            // The wrapper only forwards to GetValue and SetValue; WPF bindings, styles and XAML
            // set the value through the dependency property directly, so logic added to these
            // setters would not run for them.
            get { return (string)GetValue(_keyTipAccessTextProperty); }
            set
            {
                SetValue(_keyTipAccessTextProperty, value);
            }
        }

        /// <summary>
        /// The <see cref="Label"/> description
        /// </summary>
        private static readonly DependencyProperty _labelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(PopupRibbonButton), new PropertyMetadata(null));

        /// <summary>
        /// 菜单显示文本
        /// </summary>
        public string Label
        {
            // Registered under the name "Label"; the string passed to Register must keep matching
            // the property name for XAML and bindings to resolve it.
            get { return (string)GetValue(_labelProperty); }
            set
            {
                SetValue(_labelProperty, value);
            }
        }

        /// <summary>
        /// The <see cref="ScreenTipDescription"/> description
        /// </summary>
        private static readonly DependencyProperty _screenTipDescriptionProperty =
            DependencyProperty.Register("ScreenTipDescription", typeof(string), typeof(PopupRibbonButton), new PropertyMetadata(null));

        /// <summary>
        /// 菜单按钮提示描述文本
        /// </summary>
        public string ScreenTipDescription
        {
            get { return (string)GetValue(_screenTipDescriptionProperty); }
            set
            {
                SetValue(_screenTipDescriptionProperty, value);
            }
        }

        /// <summary>
        /// The <see cref="ImageSourceSmall"/> description
        /// </summary>
        private static readonly DependencyProperty _imageSourceSmallProperty =
            DependencyProperty.Register("ImageSourceSmall", typeof(ImageSource), typeof(PopupRibbonButton), new PropertyMetadata(null));
        /// <summary>
        /// 小尺寸的图片（
        /// 在菜单按钮普通状态下显示的图片
        /// </summary>
        public ImageSource ImageSourceSmall
        {
            // Defaults to null until set, and no callback runs when it changes.
            get { return (ImageSource)GetValue(_imageSourceSmallProperty); }
            set
            {
                SetValue(_imageSourceSmallProperty, value);
            }
        }

        /// <summary>
        /// The <see cref="ImageSourceLarge"/> description
        /// </summary>
        private static readonly DependencyProperty _imageSourceLargeProperty =
            DependencyProperty.Register("ImageSourceLarge", typeof(ImageSource), typeof(PopupRibbonButton), new PropertyMetadata(null));
        /// <summary>
        /// 大尺寸的图片（
        /// 在菜单按钮按下按钮状态下显示的图片
        /// </summary>
        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(_imageSourceLargeProperty); }
            set
            {
                SetValue(_imageSourceLargeProperty, value);
            }
        }
        #endregion Dependency Property

        public PopupRibbonButton()
        {
            InitializeComponent();
            // Each control gets its own service instance; OnContextMenuOpening depends on it being
            // set here.
            _ribbonMenuItemService = new RibbonMenuItemService();
        }

        /// <summary>
        /// The context menu opening.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The ContextMenuEventArgs is passed on as RoutedEventArgs; the service reads its
            // Source and may set Handled, which then cancels this context menu opening.
            _ribbonMenuItemService.RibbonContextMenuOpening(sender, e);
        }
    }
}
