/*
 * Sets the waiting or normal cursor, restores the earlier state, or runs an action under the
 * waiting cursor.
 */
namespace MelmeNix.Application.Services
{
    using System;

    public interface ICursorStateService
    {
        ICursor Cursor { get; }

        void ExecuteWithWaitingStateCursor(Action action);

        void SetCursorToWaitingState();        

        void SetCursorToNormalState();

        void RestoreCursorState();
    }
}
