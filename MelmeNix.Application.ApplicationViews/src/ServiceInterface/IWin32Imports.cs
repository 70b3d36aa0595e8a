/*
 * Declares a three-state transaction enum and an interface for testing key presses by integer key
 * code and issuing clipboard copy, cut and paste.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    public enum TransactionState
    {
        None = 0,
        TransactionStarted = 1,
        TransactionFinished = 2
    }

    public interface IWin32Imports
    {
        bool IsKeyPressed(int keyCode);

        void Copy();

        void Cut();

        void Paste();
    }
}
