// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Threading;

namespace StandInDtms
{
    /// <summary>
    /// Runs one operation on the thread pool and completes an <see cref="IAsyncResult"/>; End waits
    /// for it and rethrows its exception.
    /// </summary>
    internal sealed class AsyncOperation<TResult> : IAsyncResult
    {
        private readonly ManualResetEvent _completed = new ManualResetEvent(false);
        private readonly AsyncCallback _callback;
        private TResult _result;
        private Exception _exception;
        private volatile bool _isCompleted;

        private AsyncOperation(AsyncCallback callback, object asyncState)
        {
            _callback = callback;
            AsyncState = asyncState;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _completed; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
        }

        /// <summary>
        /// Set by Cancel; the operation reads it between its steps.
        /// </summary>
        public bool CancelRequested { get; private set; }

        public static AsyncOperation<TResult> Start(Func<AsyncOperation<TResult>, TResult> work, AsyncCallback callback, object asyncState)
        {
            var operation = new AsyncOperation<TResult>(callback, asyncState);
            ThreadPool.QueueUserWorkItem(state => operation.Run(work));
            return operation;
        }

        public static TResult End(IAsyncResult asyncResult)
        {
            var operation = asyncResult as AsyncOperation<TResult>;
            if (operation == null)
            {
                throw new ArgumentException("The async result was not returned by this DTM.", "asyncResult");
            }

            operation._completed.WaitOne();
            if (operation._exception != null)
            {
                throw operation._exception;
            }

            return operation._result;
        }

        public static void Cancel(IAsyncResult asyncResult)
        {
            var operation = asyncResult as AsyncOperation<TResult>;
            if (operation != null)
            {
                operation.CancelRequested = true;
            }
        }

        private void Run(Func<AsyncOperation<TResult>, TResult> work)
        {
            try
            {
                _result = work(this);
            }
            catch (Exception exception)
            {
                _exception = exception;
            }

            _isCompleted = true;
            _completed.Set();
            if (_callback != null)
            {
                _callback(this);
            }
        }
    }
}
