/*
 * Declares clipboard cut, copy and paste, each paired with a check for whether it can run.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    public interface IApplicationEditCommands
    {
        void Cut();

        bool CanCut();

        void Paste();

        bool CanPaste();

        void Copy();

        bool CanCopy();
    }
}
