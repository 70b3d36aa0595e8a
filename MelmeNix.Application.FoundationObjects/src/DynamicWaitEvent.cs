using System;
using System.Threading;
using System.Windows.Threading;

namespace MelmeNix.Application.FoundationObjects
{
    /// <summary>
    /// A manual reset event whose Wait keeps the waiting thread's dispatcher running, so that
    /// messages sent to the GUI thread (progress of a DTM) are still handled while it waits.
    /// It starts unsignaled.
    /// </summary>
    public class DynamicWaitEvent
    {
        private const int PumpInterval = 50;
        private readonly ManualResetEvent _event = new ManualResetEvent(false);

        public void Set()
        {
            _event.Set();
        }

        public void Reset()
        {
            _event.Reset();
        }

        public bool Wait()
        {
            return Wait(Timeout.Infinite);
        }

        /// <summary>
        /// Waits until Set is called or the timeout (milliseconds, -1 for none) has passed. On a
        /// thread with a running dispatcher the dispatcher's queue is worked off meanwhile.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher == null)
            {
                return _event.WaitOne(millisecondsTimeout);
            }

            DateTime start = DateTime.UtcNow;
            while (!_event.WaitOne(PumpInterval))
            {
                if (millisecondsTimeout != Timeout.Infinite && (DateTime.UtcNow - start).TotalMilliseconds >= millisecondsTimeout)
                {
                    return false;
                }

                var frame = new DispatcherFrame();
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }

            return true;
        }
    }
}
