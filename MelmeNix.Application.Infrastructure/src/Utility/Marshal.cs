/*
 * Runs delegates on the WPF UI dispatcher of the current Application and is exported through MEF
 * as IMarshal. The dispatching methods first check whether Application.Current exists. Without an
 * application, the action simply runs on the calling thread. Otherwise, the action is either run
 * inline or handed to the dispatcher.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IMarshal))]
    public class Marshal : IMarshal
    {
        /// <summary>
        /// Gets the UI dispatcher.
        /// </summary>
        /// <value>
        /// The UI dispatcher.
        /// </value>
        internal static Dispatcher UiDispatcher
        {
            // Reads Application.Current on every access, so it fails when no Application exists;
            // the dispatching methods below check IsApplicationCurrentNull first for that reason.
            get { return System.Windows.Application.Current.Dispatcher; }
        }

        public bool CheckAccess()
        {
            return UiDispatcher.CheckAccess();
        }

        private bool IsApplicationCurrentNull()
        {
            return System.Windows.Application.Current == null;
        }
        /// <summary>
        /// Performs the action on the UI thread synchronously
        /// </summary>
        /// <param name="action"></param>
        public void ToUiThread(Action action)
        {
            if (IsApplicationCurrentNull())
            {
                action();
            }
            else if (UiDispatcher.CheckAccess())
            {
                // Already on the UI thread, so the action runs inline.
                action();
            }
            else
            {
                // Invoke blocks the caller until the action has finished on the UI thread.
                UiDispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Performs the action on the UI thread asynchronously
        /// </summary>
        /// <param name="action"></param>
        public void AsyncToUiThread(Action action)
        {
            if (IsApplicationCurrentNull())
            {
                action();
            }
            else if (UiDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // BeginInvoke queues the action and returns at once; an exception the action
                // throws surfaces on the UI thread, not to this caller.
                UiDispatcher.BeginInvoke(action);
            }
        }

        public void AsyncToUiThread(Action action, DispatcherPriority dispatcherPriority)
        {
            if (IsApplicationCurrentNull())
            {
                action();
            }
            else
            {
                // Unlike the overload above, this overload queues the action at the given priority
                // even when called from the UI thread, so it never runs inline while an
                // Application exists.
                UiDispatcher.BeginInvoke(action, dispatcherPriority);
            }
        }
    }
}
