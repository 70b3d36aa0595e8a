/*
 * Clipboard actions follow a template: subclasses supply Validate, InvolveClipboard and
 * NotifyUser, and this class decides which of them runs.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.Actions
{
    public abstract class ClipboardAction : DeviceAction
    {
        [Import]
        protected IClipboardService ClipboardService { get; set; }

        protected abstract bool Validate();
        protected abstract void InvolveClipboard();
        protected abstract void NotifyUser();

        /// <summary>
        /// The action is enabled only when the user may perform Operation and Validate passes.
        /// </summary>
        protected override bool IsExecutable
        {
            get
            {
                if (_userAccountService.IsOperationValid(Operation) == false)
                    return false;

                return Validate();
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            // Validate runs again at execution time. A failing check goes to NotifyUser instead of
            // touching the clipboard.
            if (Validate())
            {
                InvolveClipboard();
            }
            else
            {
                NotifyUser();
            }
        }
    }
}
