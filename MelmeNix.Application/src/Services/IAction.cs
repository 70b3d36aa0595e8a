/*
 * A command that takes event arguments; callers check CanExecute, then call ExecuteAction, and
 * check again on CanExecuteChanged.
 */
namespace MelmeNix.Application.Services
{
    using System;

    public interface IAction
    {
        void ExecuteAction(EventArgs eventArgs);

        bool CanExecute(EventArgs eventArgs);

        event EventHandler CanExecuteChanged;

        bool Toggle { get; }

        bool Enabled { get; }
    }
}
