/*
 * Describes what a dialog view model exposes: result, position, title, topmost flag, a close event
 * and initialization.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDialogViewModel
    {
        event EventHandler DialogClosed;
        bool? DialogResult { get; set; }

        bool IsTopMost { get; set; }

        DialogPosition DialogPosition { get; set; }

        string Title { get; set; }

        /// <summary>
        /// Takes an untyped argument list, so each implementation defines what it expects.
        /// </summary>
        void Initialize(params object[] parameters);
    }
}
