/*
 * Wraps a GetSystemMetrics call that takes a metric index and returns an int.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface INativeMethodsProvider
    {
        int GetSystemMetrics(int index);
    }
}
