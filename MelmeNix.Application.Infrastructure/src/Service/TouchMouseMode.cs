/*
 * A bindable touch/mouse flag: one boolean backs both properties, which are always opposites, and
 * any set raises change notifications for both.
 */
using System.ComponentModel;
using Cinch;


namespace MelmeNix.Application.Infrastructure.Service
{
    public class TouchMouseMode : ViewModelBase, ITouchMouseMode
    {
        /// <summary>
        /// The event args are built once and reused for every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs _isMouseModeArgs =
            ObservableHelper.CreateArgs<TouchMouseMode>(x => x.IsMouseMode);

        private static readonly PropertyChangedEventArgs _isTouchModeArgs =
            ObservableHelper.CreateArgs<TouchMouseMode>(x => x.IsTouchMode);

        private bool _isTouchMode;

        public bool IsMouseMode
        {
            get { return !_isTouchMode; }
            // Setting IsMouseMode to true stores touch mode false and vice versa; notifications
            // fire even when the value is unchanged.
            set { SetTouchMouseMode(!value); }
        }

        public bool IsTouchMode
        {
            get { return _isTouchMode; }
            set { SetTouchMouseMode(value); }
        }

        private void SetTouchMouseMode(bool isTouchMode)
        {
            _isTouchMode = isTouchMode;
            NotifyPropertyChanged(_isMouseModeArgs);
            NotifyPropertyChanged(_isTouchModeArgs);
        }
    }
}
