/*
 * Creates progress bars and disposes of them through the same factory.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IProgressBarFactory
    {
        IProgressBar CreateProgressBar();

        void DisposeProgressBar(IProgressBar progressBar);
    }
}
