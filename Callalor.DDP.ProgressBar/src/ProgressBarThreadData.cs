/*
 * Event data that carries a BackgroundWorker together with the DoWorkEventArgs of its DoWork call,
 * so a handler can report progress, see cancellation and set a result. Only this assembly can
 * create it, because its constructor is internal.
 */
using System;
using System.ComponentModel;

namespace Callalor.DDP.ProgressBar
{
    public class ProgressBarThreadData : System.EventArgs
    {
        private readonly BackgroundWorker _worker;
        private readonly DoWorkEventArgs _event;
        internal ProgressBarThreadData(BackgroundWorker worker, DoWorkEventArgs args)
        {
            _worker = worker;
            _event = args;
        }

        public BackgroundWorker Worker
        {
            get
            {
                return _worker;
            }
        }

        public DoWorkEventArgs Argument
        {
            get
            {
                return _event;
            }
        }
    }
}
