/*
 * A unit of work under progress tracking: it can be performed and cancelled, and it reports
 * completion, asynchrony and multithreading.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public interface IProgressAction
    {
        event EventHandler IsMultipleThreadWorkFinished;

        bool IsCancelable { get; }

        bool IsDone { get; set; }

        bool IsAsynchronous { get; }

        bool IsMultipleThreadInsideAction { get; }

        bool Cancel();

        void PerformAction();
    }
}
