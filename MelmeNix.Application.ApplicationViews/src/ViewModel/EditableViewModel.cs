/*
 * Base class for view models that take part in clipboard editing and report long-running work.
 * Each Cut, Copy and Paste hook is an empty virtual and each CanX query returns false, so a
 * subclass opts in by overriding a pair. Derived classes bracket asynchronous work by calling the
 * two protected raisers.
 */
using System;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    public abstract class EditableViewModel : NotifyPropertyChangedBase
    {
        public virtual bool IsUsingSystemCommand
        {
            get { return false; }
        }
        public event EventHandler AsyncProcessingStarted;
        public event EventHandler AsyncProcessingCompleted;

        public virtual void Cut()
        {
        }

        public virtual bool CanCut()
        {
            return false;
        }

        public virtual void Copy()
        {
        }

        public virtual bool CanCopy()
        {
            return false;
        }

        public virtual void Paste()
        {
        }

        public virtual bool CanPaste()
        {
            return false;
        }

        protected void OnAsyncProcessingStarted()
        {
            // The delegate is copied to a local first, so a handler that unsubscribes between the
            // null check and the call cannot make the invocation throw.
            EventHandler handler = AsyncProcessingStarted;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected void OnAsyncProcessingCompleted()
        {
            EventHandler handler = AsyncProcessingCompleted;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
