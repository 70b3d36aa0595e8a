/*
 * Runs an IProgressAction and blocks the caller until it is done. Synchronous actions run inline;
 * asynchronous ones run on a thread-pool task while StartWork waits on a DynamicWaitEvent. For
 * actions that spawn their own threads, completion is signalled by their
 * IsMultipleThreadWorkFinished event instead of by PerformAction returning, and StartWork returns
 * false for such actions and true otherwise.
 */
using System;
using System.Threading;
using MelmeNix.Application.FoundationObjects;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;

namespace MelmeNix.Application.Infrastructure.Service
{
    public class ProgressHandler
    {
        private readonly IProgressAction _progressAction;
        private readonly DynamicWaitEvent _waitEvent;
        private Exception _actionException;

        /// <summary>
        /// True from the start of PerformAction until the action is treated as finished or has
        /// failed.
        /// </summary>
        public bool ExecuteStarted { get; set; }

        public ProgressHandler(IProgressAction progressAction)
        {
            _progressAction = progressAction;
            _waitEvent = new DynamicWaitEvent();
        }

        public bool StartWork()
        {
            if (!_progressAction.IsAsynchronous)
            {
                ExecuteAction();
                // Inline run: exceptions propagate directly, and false tells the caller that inner
                // threads may still be working.
                return !_progressAction.IsMultipleThreadInsideAction;
            }

            var task = new TaskFactory();
            task.StartNew(ExecuteAction);
            // Blocks until ExecuteAction or the finish handler sets the event.
            _waitEvent.Wait(Timeout.Infinite);
            var error = _actionException;
            // Cleared before rethrowing so a later StartWork does not rethrow a stale error;
            // ExceptionDispatchInfo keeps the original stack trace.
            _actionException = null;
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return !_progressAction.IsMultipleThreadInsideAction;
        }

        private void ExecuteAction()
        {
            try
            {
                ExecuteStarted = true;
                if (_progressAction.IsMultipleThreadInsideAction)
                {
                    // Subscribed before PerformAction so a finish event raised during the call is
                    // not missed.
                    _progressAction.IsMultipleThreadWorkFinished += IsMultipleThreadWorkFinished;
                }
                _progressAction.PerformAction();
            }
            catch (Exception ex)
            {
                // An asynchronous action with inner threads that throws never raises its finish
                // event, so the waiting caller is released here and StartWork rethrows the
                // exception on the caller's thread.
                if (!_progressAction.IsAsynchronous || !_progressAction.IsMultipleThreadInsideAction)
                {
                    throw;
                }
                _progressAction.IsMultipleThreadWorkFinished -= IsMultipleThreadWorkFinished;
                ExecuteStarted = false;
                _actionException = ex;
                _waitEvent.Set();
            }
            finally
            {
                // Actions without inner threads are finished once PerformAction returns or throws,
                // so the waiter is released here; the others wait for the finish event.
                if (!_progressAction.IsMultipleThreadInsideAction)
                {
                    ExecuteStarted = false;
                    _waitEvent.Set();
                }
            }
        }

        private void IsMultipleThreadWorkFinished(object sender, EventArgs e)
        {
            ExecuteStarted = false;
            _waitEvent.Set();
            // Unsubscribes itself so the handler does not fire again if the same action is reused.
            _progressAction.IsMultipleThreadWorkFinished -= IsMultipleThreadWorkFinished;
        }
    }
}
