/*
 * Starts and stops flashing of the error log view and exposes the current flashing state.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IErrorLogFlashingController
    {
        IErrorLogFlashingState CurrentFlashingState { get; }

        void FlashErrorLogView();

        void StopFlashErrorLogView(bool isContentVisible);
    }
}
