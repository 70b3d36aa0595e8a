/*
 * Checks UI thread access and hands actions to the UI thread; one async overload takes a
 * DispatcherPriority.
 */
using System;
using System.Windows.Threading;

namespace MelmeNix.Application.Infrastructure
{
    public interface IMarshal
    {
        bool CheckAccess();
        void ToUiThread(Action action);
        void AsyncToUiThread(Action action);
        void AsyncToUiThread(Action action, DispatcherPriority dispatcherPriority);
    }
}
