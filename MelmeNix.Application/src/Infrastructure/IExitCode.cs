/*
 * Exposes an ExitCode value through a read-only property.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IExitCode
    {
        ExitCode ExitCode { get; }
    }
}
