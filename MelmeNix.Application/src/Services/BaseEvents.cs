using System;
using System.Diagnostics;
using System.Threading;
using CommonServiceLocator;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Base of the services' event classes. It remembers the thread that created it (the UI
    /// thread) and its synchronization context; raisers on other threads hand their call to that
    /// context.
    /// </summary>
    public class BaseEvents
    {
        private readonly SynchronizationContext _context;
        private readonly int _ownerThreadId;

        public BaseEvents()
        {
            _context = SynchronizationContext.Current;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public event ProgressEventHandler Progress;

        /// <summary>
        /// True on another thread than the creating one, when that thread had a synchronization
        /// context to hand calls to.
        /// </summary>
        public bool InvokeRequired
        {
            get { return _context != null && Thread.CurrentThread.ManagedThreadId != _ownerThreadId; }
        }

        /// <summary>
        /// Queues the call on the creating thread's context and returns at once.
        /// </summary>
        public void BeginInvoke(Delegate method, object[] args)
        {
            _context.Post(state => method.DynamicInvoke(args), null);
        }

        /// <summary>
        /// Runs the call on the creating thread's context and returns once it has run.
        /// </summary>
        public void Invoke(Delegate method, object[] args)
        {
            _context.Send(state => method.DynamicInvoke(args), null);
        }

        public void OnProgress(object sender, ProgressEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ProgressEventHandler(OnProgress), new object[] { sender, args });
                return;
            }

            try
            {
                ProgressEventHandler handler = Progress;
                if (handler != null)
                {
                    handler(sender, args);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        /// <summary>
        /// Writes a subscriber's exception to the application log.
        /// </summary>
        protected void LogException(Exception exception)
        {
            if (ServiceLocator.IsLocationProviderSet)
            {
                ServiceLocator.Current.GetInstance<ILog4NetService>().LogError(this, exception.ToString());
            }
            else
            {
                Trace.TraceError(exception.ToString());
            }
        }
    }
}
