/*
 * Exposes the window title and an event raised when it changes.
 */
namespace MelmeNix.Application.Services
{
    using System;

    public interface IDefaultTitleBarManager
    {
        event EventHandler WindowTitleChanged;

        string WindowTitle { get; }

        void RegistTitleBarEvents();
    }
}
