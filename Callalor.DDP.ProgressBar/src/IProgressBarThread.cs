/*
 * Per-bar job hook carrying job data, plus the exception it holds.
 */
using System;

namespace Callalor.DDP.ProgressBar
{
    public interface IProgressBarThread
    {
        event EventHandler<ProgressBarThreadData> ProgressBarJob;

        Exception Exception { get; }
    }
}
