// Stand-in for the Actipro WPF ribbon: a ribbon button that opens a popup.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>
    /// A click opens or closes a popup below the button that shows <see cref="PopupContent"/>.
    /// </summary>
    public abstract class PopupButtonBase : ButtonBase
    {
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            "IsPopupOpen", typeof(bool), typeof(PopupButtonBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenChanged));

        public static readonly DependencyProperty PopupContentProperty = DependencyProperty.Register(
            "PopupContent", typeof(object), typeof(PopupButtonBase), new FrameworkPropertyMetadata(null, OnPopupContentChanged));

        public static readonly DependencyProperty StaysOpenOnClickProperty = DependencyProperty.Register(
            "StaysOpenOnClick", typeof(bool), typeof(PopupButtonBase), new FrameworkPropertyMetadata(false));

        private Popup _popup;

        private ContentPresenter _popupPresenter;

        public event EventHandler PopupOpened;

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        public object PopupContent
        {
            get { return GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }

        /// <summary>
        /// When false, a click on a button inside the popup closes it.
        /// </summary>
        public bool StaysOpenOnClick
        {
            get { return (bool)GetValue(StaysOpenOnClickProperty); }
            set { SetValue(StaysOpenOnClickProperty, value); }
        }

        protected override void OnClick()
        {
            IsPopupOpen = !IsPopupOpen;
            base.OnClick();
        }

        protected virtual void OnPopupOpened(EventArgs e)
        {
            var handler = PopupOpened;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (PopupButtonBase)d;
            if ((bool)e.NewValue)
            {
                button.EnsurePopup();
                button._popup.IsOpen = true;
                button.OnPopupOpened(EventArgs.Empty);
            }
            else if (button._popup != null && button._popup.IsOpen)
            {
                button._popup.IsOpen = false;
            }
        }

        private static void OnPopupContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (PopupButtonBase)d;
            if (button._popupPresenter != null)
            {
                button._popupPresenter.Content = e.NewValue;
            }
        }

        private void EnsurePopup()
        {
            if (_popup != null)
            {
                return;
            }

            _popupPresenter = new ContentPresenter { Content = PopupContent };
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = _popupPresenter
            };
            _popup.Closed += OnPopupClosedInternal;
            // The popup is the button's logical child: its content takes the button's DataContext.
            AddLogicalChild(_popup);
            _popupPresenter.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(OnPopupContentClick));
        }

        private void OnPopupContentClick(object sender, RoutedEventArgs e)
        {
            if (!StaysOpenOnClick)
            {
                IsPopupOpen = false;
            }
        }

        private void OnPopupClosedInternal(object sender, EventArgs e)
        {
            IsPopupOpen = false;
        }
    }
}
