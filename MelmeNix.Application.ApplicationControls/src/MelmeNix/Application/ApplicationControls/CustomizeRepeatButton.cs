/*
 * Ribbon button that keeps executing its Command while the mouse button or the Space key is held.
 * A press resets a DispatcherTimer to the initial delay and starts it. Each tick executes the
 * command and then shortens the interval to the repeat rate. Mouse up, mouse leave, lost capture
 * and Space release all stop the timer.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

namespace MelmeNix.Application.ApplicationControls
{
    public class CustomizeRepeatButton : Button
    {
        private readonly DispatcherTimer _timer;
        private readonly int _initialDelay;
        private readonly int _repeatInterval;


        public CustomizeRepeatButton()
        {
            // Delays are in milliseconds: the first tick comes 300 ms after the press and later
            // ones every 30 ms. Holding for one second therefore gives about 1 + (1000 - 300) /
            // 30, roughly 24 executions.
            _initialDelay = 300;
            _repeatInterval = 30;

            _timer = new DispatcherTimer();
            _timer.Tick += TimerTickMethod;
        }

        private void StartTimer()
        {
            _timer.Start();
        }

        private void TimerTickMethod(object sender, EventArgs e)
        {
            if (Command != null)
            {
                // The tick's EventArgs is passed as the command parameter.
                Command.Execute(e);
            }


            if (_timer.IsEnabled)
            {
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

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            ResetTimerInterval();
            StartTimer();
        }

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

            // Auto-repeat key events are ignored, so holding Space does not keep resetting the
            // interval to the initial delay. Hover click mode never starts repeating.
            if (e.Key != Key.Space || e.IsRepeat || ClickMode == System.Windows.Controls.ClickMode.Hover)
            {
                return;
            }

            ResetTimerInterval();
            StartTimer();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Space && ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                StopTimer();
            }

            base.OnKeyUp(e);
        }
    }
}
