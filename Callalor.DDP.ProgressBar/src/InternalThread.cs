/*
 * Runs one job at a time on a BackgroundWorker for a progress bar. Subscribing through
 * IProgressBarThread.ProgressBarJob replaces the job, clears the stored exception, marks the
 * thread active, rewires the worker's handlers and starts it. worker_DoWork then calls the job
 * with a ProgressBarThreadData that wraps the worker and its DoWork arguments. Active turns false
 * on completion, on Stop, or when a progress report arrives while cancellation is pending. Any
 * exception the job throws is kept for the Exception property instead of surfacing through the
 * worker.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Callalor.DDP.ProgressBar
{
  internal class InternalThread : IProgressBarThread
  {
    private readonly BackgroundWorker _worker = new BackgroundWorker();
    private bool _active;
    private Exception _exception;

    public InternalThread()
    {
      _worker.WorkerReportsProgress = true;
      _worker.WorkerSupportsCancellation = true;
      _worker.DoWork += worker_DoWork;
      _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
      _worker.ProgressChanged += worker_ProgressChanged;
    }

    ~InternalThread()
    {
      Stop();
    }

    public bool Active
    {
      get { return _active; }
    }

    public void Stop()
    {
      lock (this)
      {
        _active = false;
        _worker.CancelAsync();
        // The handlers are detached here, so the worker does no job work until the interface add
        // rewires them. Removing before re-adding there also avoids duplicate subscriptions.
        _worker.DoWork -= worker_DoWork;
        _worker.RunWorkerCompleted -= worker_RunWorkerCompleted;
        _worker.ProgressChanged -= worker_ProgressChanged;
      }
    }

    public BackgroundWorker Worker
    {
      get { return _worker; }
    }

    private EventHandler<ProgressBarThreadData> _job;

    /// <summary> handle the progress-changes  </summary>
    private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      var worker = sender as BackgroundWorker;
      if ((worker == null) || worker.CancellationPending) _active = false;
    }

    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      _active = false;
    }

    /// <summary> Job Executed </summary>
    private void worker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        var worker = sender as BackgroundWorker;
        if ((worker == null) || worker.CancellationPending) return;

        if (_job != null)
          _job(this, new ProgressBarThreadData(worker, e));
      } catch (Exception ex)
      {
        // Caught here, so RunWorkerCompleted sees no error and callers must read
        // IProgressBarThread.Exception.
        _exception = ex;
      }
    }

    #region IProgressBarThread ///////////////////////////////////////////////////////////////

    #region events of IProgressBarThread

    #region IProgressBarThread.ProgressBarJob

    /// <summary>
    /// The public add only combines the handler and does not start the worker.
    /// </summary>
    public event EventHandler<ProgressBarThreadData> ProgressBarJob
    {
      [MethodImpl(MethodImplOptions.Synchronized)] add { _job += value; }

      [MethodImpl(MethodImplOptions.Synchronized)] remove { _job -= value; }
    }

    event EventHandler<ProgressBarThreadData> IProgressBarThread.ProgressBarJob
    {
      add
      {
        _job = value;
        _active = true;
        _exception = null;
        _worker.DoWork -= worker_DoWork;
        _worker.DoWork += worker_DoWork;
        _worker.RunWorkerCompleted -= worker_RunWorkerCompleted;
        _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        _worker.ProgressChanged -= worker_ProgressChanged;
        _worker.ProgressChanged += worker_ProgressChanged;
        // If the worker is still busy, this throws InvalidOperationException after the fields
        // above have already been reset.
        _worker.RunWorkerAsync();
      }

      remove { _job -= value; }
    }

    #endregion IProgressBarThread.ProgressBarJob

    #endregion events of IProgressBarThread

    #region properties of IProgressBarThread

    Exception IProgressBarThread.Exception
    {
      get { return _exception; }
    }

    #endregion properties of IProgressBarThread

    #endregion IProgressBarThread  ///////////////////////////////////////////////////////////
  }
}
