using System;
using Fdt.Frame.Ui;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The interface which indicates the progress bar
    /// </summary>
    /// <remarks>Introduced for FRAME-174</remarks>
    public interface IProgressBarDialog : IProgressBar, IDisposable
    {
        /// <summary>
        /// Overload that takes a cancel callback instead of an action and returns the FDT progress
        /// UI.
        /// </summary>
        IProgressUi Initialize(CancelEventHandler cancelCallback);

        void Show();
    }
}
