/*
 * Actions that show the error log and the FDT monitor.
 */
namespace MelmeNix.Application.Services
{
    public interface ILoggingActions
    {
        IAction ViewErrorLog { get; }

        IAction ViewFDTMonitor { get; }
    }
}
