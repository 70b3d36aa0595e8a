/*
 * Defines the shared flow for clipboard actions, where subclasses supply Validate,
 * InvolveClipboard and NotifyUser. Validate decides both whether the action is enabled, after the
 * user account check, and whether the prepare step passes, where a failure calls NotifyUser.
 * Execute only calls InvolveClipboard.
 */
using System;
using System.ComponentModel.Composition;

using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    public abstract class ClipboardProgressAction : DeviceProgressAction
    {
        #region Imports

        [Import]
        protected IClipboardService ClipboardService { get; set;}

        #endregion

        #region Abstract methods

        protected abstract bool Validate();
        protected abstract void InvolveClipboard();
        protected abstract void NotifyUser();

        #endregion

        #region Constructors

        public ClipboardProgressAction(string title, string label)
            : base(title, label)
        {
        }

        #endregion

        #region Overrides

        public override void Execute(EventArgs eventArgs)
        {
            InvolveClipboard();
        }

        /// <summary>
        /// Clipboard operations cannot be cancelled once they have started.
        /// </summary>
        public override bool IsCancelable
        {
            get { return false; }
        }

        /// <summary>
        /// Validate runs again here because the clipboard or project state may have changed since
        /// CanExecute; a false result is reported back to the caller.
        /// </summary>
        protected override bool PrepareExecute()
        {
            if (!Validate())
            {
                NotifyUser();
                return false;
            }

            return true;
        }

        public override bool CanExecute(EventArgs eventArgs)
        {
            return IsExecutable;
        }

        protected override bool IsExecutable
        {
            get
            {
                if (!_userAccountService.IsOperationValid(base.Operation))
                {
                    return false;
                }

                return Validate();
            }
        }

        #endregion
    }
}
