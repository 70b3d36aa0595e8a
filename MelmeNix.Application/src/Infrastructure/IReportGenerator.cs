using MelmeNix.Runtime;
using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Exports a PDF report and signals through PdfReportFinished when it is done.
    /// </summary>
    public interface IReportGenerator
    {
        event EventHandler PdfReportFinished;

        /// <summary>
        /// Occurs when the report generator is executing its work
        /// If anyone subscribed this event, the OEM may show a progress bar to protect that user waiting a long time
        /// </summary>
        event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// exportProject chooses the whole project over the single function.
        /// </summary>
        void Export(string functionId, string saveLocation, bool exportProject);

        void Cancel();
    }
}
