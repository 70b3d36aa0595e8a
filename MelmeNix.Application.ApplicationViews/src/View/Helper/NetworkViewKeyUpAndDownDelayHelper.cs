namespace MelmeNix.Application.ApplicationViews.View.Helper
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Handles delay when the user presses and holds up or down key
    /// </summary>
    [Export]
    public class NetworkViewKeyUpAndDownDelayHelper : IDisposable
    {
        /// <summary>
        /// The interval number
        /// </summary>
        private const int IntervalNumber = 200;

        /// <summary>
        /// The timeinterval before the device is started after a key is pressed
        /// </summary>
        private readonly TimeSpan _delayTime = TimeSpan.FromMilliseconds(IntervalNumber);

        /// <summary>
        /// Used to measure user pressing and holding the up key
        /// </summary>
        private readonly System.Windows.Forms.Timer _delayTimer;

        /// <summary>
        /// Time when the <see cref="_delayTimer"/> has started 
        /// </summary>
        private DateTime _lastDelayTimerStartTime;

        /// <summary>
        /// The action that should be invoked when <see cref="_delayTimer"/> started before moving to a previous node is passed here.
        /// </summary>
        private Action _delayedAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkViewKeyUpAndDownDelayHelper"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Timer interval can less than one second, by design.")]
        public NetworkViewKeyUpAndDownDelayHelper()
        {
            // A Windows Forms timer raises Tick on the thread that created it, so the delayed
            // action runs there.
            this._delayTimer = new System.Windows.Forms.Timer { Interval = IntervalNumber };
            this._delayTimer.Tick += this.OnDelayTimerTickEventHandler;
        }

        /// <summary>
        /// Starts the delay timer. This has to be called if the user has the up key pressed down. Releasing this should cancel or end the delay when the action is invoked.
        /// </summary>
        /// <param name="delayAction">The action to pass.</param>
        public void StartDelayTimer(Action delayAction)
        {
            // A new call replaces any pending action, so only the last key press within the delay
            // fires.
            this._delayedAction = delayAction;
            this._delayTimer.Start();
            // Restarting records a fresh start time, so holding the key keeps pushing the action
            // back.
            this._lastDelayTimerStartTime = DateTime.Now;
        }

        /// <summary>
        /// Called by the self timer. Starts delayed actions when the delay has reached the right time.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">the event arguments.</param>
        private void OnDelayTimerTickEventHandler(object sender, EventArgs e)
        {
            // Tick can fire before the full delay has passed since the latest restart; e.g. a
            // restart at 150 ms of a running 200 ms timer can tick 50 ms later, which fails this
            // check and waits for the next tick.
            if (DateTime.Now - this._lastDelayTimerStartTime >= this._delayTime)
            {
                this._lastDelayTimerStartTime = DateTime.Now;
                // Stopping before the invoke means the action runs once per start, not on every
                // tick.
                this._delayTimer.Stop();
                this._delayedAction.Invoke();
            }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        /// <param name="dispose">True, if it is called by <see cref="Dispose()"/>, False otherwise.</param>
        private void Dispose(bool dispose)
        {
            // The false path is only for finalization; the timer is managed and is released only
            // on explicit disposal.
            if (!dispose)
            {
                return;
            }
            this._delayTimer.Dispose();
        }
    }
}
