/*
 * Raises events carrying LogEventArgs when log entries and error log entries are added.
 */
using System;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public interface ILogEventEntry
    {
        event EventHandler<LogEventArgs> LogAdded;

        event EventHandler<LogEventArgs> ErrorLogAdded;
    }
}
