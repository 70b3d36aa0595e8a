/*
 * Runs a batch of external processes in parallel. StartProcesses queues the start infos and starts
 * up to twice the CPU core count of background worker threads, and each worker dequeues, starts
 * and waits for one process at a time. Progress and the final TasksFinished event are marshalled
 * to the UI thread through IMarshal. Cancel aborts the workers, empties the queue and kills
 * running processes. All workers share the queue, the bag of running processes and the worker
 * count.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Threading;
using CommonServiceLocator;

namespace MelmeNix.Application.Infrastructure.Service
{
    public class ProcessRunner
    {
        private readonly ConcurrentQueue<ProcessStartInfo> _processStartTasks;
        private readonly ConcurrentBag<Process> _runningProcesses;
        private readonly int _countOfCpuCores;
        private readonly IMarshal _marshal;
        /// <summary>
        /// Queue length at the start of the batch; the denominator for progress.
        /// </summary>
        private int _countOfOrigionalProcessTasks;
        /// <summary>
        /// Number of workers started for the current batch; each worker decrements it once when it
        /// runs out of work.
        /// </summary>
        private int _activeWorkerCount;
        private readonly ConcurrentBag<Thread> _workThreads;
        /// <summary>
        /// Set by Cancel so that a worker ending after cancellation does not raise TasksFinished;
        /// cleared by StartProcesses.
        /// </summary>
        private bool _isProcessCanceled;

        public event EventHandler TasksFinished = (sender, e) => { };
        public event EventHandler ProgressUpdated = (sender, e) => { };
        /// <summary>
        /// Set when a process could not be started or had to be killed after its time limit; it is
        /// never reset here, so it carries over between batches.
        /// </summary>
        public bool SomeErrorOccured { get; set; }

        public ProcessRunner()
        {
            _processStartTasks = new ConcurrentQueue<ProcessStartInfo>();
            _countOfCpuCores = GetCoreCount();
            _marshal = ServiceLocator.Current.GetInstance<IMarshal>();
            _workThreads = new ConcurrentBag<Thread>();
            _runningProcesses = new ConcurrentBag<Process>();
        }

        public void Cancel()
        {
            // The flag is set first, then workers are stopped before the queue is emptied so none
            // dequeues a new task, then whatever is still running is killed.
            _isProcessCanceled = true;
            StopRunningThread();
            CleanProcessQueue();
            CleanRunningProcess();
        }

        private void StopRunningThread()
        {
            foreach (var workThread in _workThreads)
            {
                try
                {
                    workThread.Abort();
                }
                catch (ThreadAbortException)
                {
                    // Reached only if Abort targets the calling thread; resetting the abort lets
                    // Cancel go on to clean up.
                    Thread.ResetAbort();
                }
            }
        }

        private void CleanProcessQueue()
        {
            while (_processStartTasks.Any())
            {
                ProcessStartInfo processInfo;
                _processStartTasks.TryDequeue(out processInfo);
            }
        }

        private void CleanRunningProcess()
        {
            foreach (var runningProcess in _runningProcesses)
            {
                try
                {
                    // Kill errors for processes that already exited, cannot be ended or are not
                    // local are ignored, so each process in the bag gets a kill attempt.
                    runningProcess.Kill();
                }
                catch (InvalidOperationException)
                { }
                catch (NotSupportedException)
                { }
                catch (Win32Exception)
                { }
            }
            while (!_runningProcesses.IsEmpty)
            {
                Process process;
                _runningProcesses.TryTake(out process);
            }
        }

        public void StartProcesses(List<ProcessStartInfo> arguments)
        {
            _isProcessCanceled = false;
            foreach (var startInfo in arguments)
            {
                _processStartTasks.Enqueue(startInfo);
            }

            if (_processStartTasks.Count == 0)
            {
                // An empty batch finishes at once on the caller's thread, and no worker is started
                // because the loop below breaks immediately.
                TasksFinished(this, new EventArgs());
            }
            _countOfOrigionalProcessTasks = _processStartTasks.Count;
            while (!_runningProcesses.IsEmpty)
            {
                Process process;
                _runningProcesses.TryTake(out process);
            }

            // Equals the number of threads the loop starts: with 4 cores and 3 tasks, min(8, 3) =
            // 3 workers; with 20 tasks, 8 workers.
            _activeWorkerCount = Math.Min(_countOfCpuCores * 2, _countOfOrigionalProcessTasks);
            for (var i = 0; i < _countOfCpuCores * 2; i++)
            {
                if (i >= _countOfOrigionalProcessTasks) break;

                var workThread = new Thread(DoWork) { Name = "Working Process Starter Thread", IsBackground = true };
                workThread.Start();
                _workThreads.Add(workThread);
            }
        }

        private void DoWork()
        {
            // TryDequeue can still fail when another worker takes the last item between the count
            // check and the dequeue; the loop then re-checks.
            while (_processStartTasks.Count != 0)
            {
                ProcessStartInfo startInfo;
                if (_processStartTasks.TryDequeue(out startInfo))
                {
                    Process process;
                    try
                    {
                        process = Process.Start(startInfo);
                    }
                    catch (Win32Exception)
                    {
                        SomeErrorOccured = true;
                        // A start failure counts as an error and is skipped without a progress
                        // event.
                        continue;
                    }
                    _runningProcesses.Add(process);
                    // Each process gets 300 * 1000 ms, five minutes, before it is killed.
                    process.WaitForExit(300 * 1000);
                    if (!process.HasExited)
                    {
                        SomeErrorOccured = true;
                        process.Kill();
                    }
                    _runningProcesses.TryTake(out process);

                    // Progress counts dequeued tasks, including ones still running on other
                    // workers: 10 tasks with 3 still queued gives 0.7.
                    var progressEventArgs = new ProgressEventArgs
                    {
                        Progress =
                            (_countOfOrigionalProcessTasks - _processStartTasks.Count)*1.0/
                            _countOfOrigionalProcessTasks
                    };
                    _marshal.ToUiThread(() => ProgressUpdated(this, progressEventArgs));
                }
            }
            var remainingWorkers = Interlocked.Decrement(ref _activeWorkerCount);
            if (_processStartTasks.Count == 0 && _runningProcesses.Count == 0)
            {
                // Only the last worker to finish raises TasksFinished; each worker decrements the
                // shared worker count atomically, so exactly one sees it reach zero.
                if (remainingWorkers == 0 && !_isProcessCanceled)
                    _marshal.ToUiThread(() => TasksFinished(this, new EventArgs()));
            }
        }

        /// <summary>
        /// Sums NumberOfCores over every Win32_Processor instance through WMI, so two 4-core
        /// sockets give 8; a WMI failure or a zero total falls back to Environment.ProcessorCount,
        /// which counts logical processors.
        /// </summary>
        private static int GetCoreCount()
        {
            try
            {
                var cpuCoreCount = 0;
                using (var searcher = new ManagementObjectSearcher("Select * from Win32_Processor"))
                {
                    foreach (var item in searcher.Get())
                    {
                        cpuCoreCount += int.Parse(item["NumberOfCores"].ToString(), CultureInfo.InvariantCulture);
                    }
                }
                if (cpuCoreCount > 0)
                {
                    return cpuCoreCount;
                }
            }
            catch
            { }
            return Environment.ProcessorCount;
        }
    }
}
