namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Application cursor state service.
    /// </summary>
    [Export(typeof(ICursorStateService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CursorStateService : ICursorStateService
    {
        /// <summary>
        /// The marshal DI parameter.
        /// </summary>
        private readonly IMarshal _marshal;

        /// <summary>
        /// The cursor DI parameter.
        /// </summary>
        private readonly ICursor _cursor;

        /// <summary>
        /// The Cursor Stack
        /// </summary>
        private readonly Stack<System.Windows.Input.Cursor> _cursors;

        /// <summary>
        /// Initializes a new instance of the <see cref="CursorStateService"/> class.
        /// </summary>
        /// <param name="marshal">The marshal DI parameter.</param>
        /// <param name="cursor">The cursor DI parameter.</param>
        [ImportingConstructor]
        public CursorStateService(IMarshal marshal, ICursor cursor)
        {
            _marshal = marshal;
            _cursor = cursor;
            // A stack lets nested wait calls restore cursors in reverse order.
            _cursors = new Stack<System.Windows.Input.Cursor>();
        }

        /// <summary>
        /// Gets the cursor.
        /// </summary>
        public ICursor Cursor
        {
            get
            {
                return _cursor;
            }
        }

        /// <summary>
        /// Show waiting cursor while executing method.
        /// </summary>
        /// <param name="action">The method that need to execute.</param>
        public void ExecuteWithWaitingStateCursor(Action action)
        {
            try
            {
                // The wait cursor is set inside the try so the restore still runs when the action
                // throws.
                SetCursorToWaitingState();
                action();
            }
            finally
            {
                RestoreCursorState();
            }
        }

        /// <summary>
        /// Restore cursor to previous state.
        /// </summary>
        public void RestoreCursorState()
        {
            // Count, pop and cursor change go through AsyncToUiThread, as the pushes do, so a push
            // queued before this call is counted.
            _marshal.AsyncToUiThread(
                () =>
                {
                    // Return when no old cursor have been saved.
                    if (_cursors.Count <= 0)
                    {
                        return;
                    }

                var cursor = _cursors.Pop();

                    // restore old cursor.
                _cursor.ApplicationCursor = cursor;
                });
        }

        /// <summary>
        /// Set Cursor to normal status.
        /// </summary>
        public void SetCursorToNormalState()
        {
            _marshal.AsyncToUiThread(
                () =>
                {
                    // save old cursor.
                    _cursors.Push(_cursor.ApplicationCursor);
                    // A null override lets elements show their own cursors.
                    _cursor.ApplicationCursor = null;
                });
        }

        /// <summary>
        /// Set Cursor to waiting status.
        /// </summary>
        public void SetCursorToWaitingState()
        {
            _marshal.AsyncToUiThread(
                () =>
                {
                    // save old cursor.
                    _cursors.Push(_cursor.ApplicationCursor);
                    // Each Set call pushes one entry, so each needs one matching
                    // RestoreCursorState for the stack to end empty.
                    _cursor.ApplicationCursor = Cursors.Wait;
                });
        }
    }
}
