/*
 * Wraps process launching behind an interface that returns the started Process.
 */
using System.Diagnostics;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDiagnosticsProcess
    {
        Process Start(ProcessStartInfo processStartInfo);
    }
}
