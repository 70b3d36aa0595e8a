/*
 * Turns a ribbon Button into a repeat button: pressing it with the mouse or the Space key starts a
 * DispatcherTimer that executes the button's Command on every tick. The first tick comes after 300
 * ms, and the tick handler then shortens the interval to 30 ms. Releasing, leaving, losing mouse
 * capture or releasing Space stops the timer. Each new press resets the interval to 300 ms before
 * starting, so every hold begins with the longer delay.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class CustomizeRepeatButton : Button
    {
        #region Fields
        private readonly DispatcherTimer _timer;
        private readonly int _initialDelay;
        private readonly int _repeatInterval;
        #endregion

        #region Constructor
        /// <summary>
        /// Delays are in milliseconds. The timer is created without an interval and gets one from
        /// ResetTimerInterval before every start.
        /// </summary>
        public CustomizeRepeatButton()
        {
            _initialDelay = 300;
            _repeatInterval = 30;

            _timer = new DispatcherTimer();
            _timer.Tick += TimerTickMethod;
        }
        #endregion

        #region Events
        private void StartTimer()
        {
            _timer.Start();
        }

        private void TimerTickMethod(object sender, EventArgs e)
        {
            // A button without a Command only runs the timer. The EventArgs is passed as the command
            // parameter.
            if (Command != null)
            {
                Command.Execute(e);
            }
            if (_timer.IsEnabled)
            {
                // Worked example: pressing at 0 ms gives ticks at about 300, 330 and 360 ms and so
                // on until the button is released.
                _timer.Interval = TimeSpan.FromMilliseconds(_repeatInterval);
            }
        }

        private void StopTimer()
        {
            _timer.Stop();
        }

        private void ResetTimerInterval()
        {
            _timer.Interval = TimeSpan.FromMilliseconds(_initialDelay);
        }
        #endregion

        #region Overrides
        
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            ResetTimerInterval();
            StartTimer();
        }

        /// <summary>
        /// Mouse-up, mouse-leave and lost capture all stop the timer, so dragging off the button
        /// while holding it ends the repeat.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            StopTimer();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            StopTimer();
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            StopTimer();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // In Hover click mode Space does not drive the repeat, so the key path matches the
            // button's click mode. A held key's repeated key-down events leave the running timer
            // alone.
            if (e.Key == Key.Space && !e.IsRepeat && ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                ResetTimerInterval();
                StartTimer();        
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Space && ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                StopTimer();
            }

            base.OnKeyUp(e);
        }
        #endregion
    }
}
