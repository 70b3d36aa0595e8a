/*
 * Exposes copy-all, copy-selected and clear commands for a log view, plus an auto-scroll flag and
 * its change event.
 */
using System;
using System.Windows.Input;
using Cinch;

namespace MelmeNix.Application.Infrastructure
{
    public interface ILogView
    {
        ICommand CopyAllMessageCommand { get; }
        ICommand CopySelectedMessageCommand { get; }
        ICommand ClearMessageCommand { get; }

        bool AutoScroll { get; set; }
        event EventHandler AutoScrollChanged;
    }
}
