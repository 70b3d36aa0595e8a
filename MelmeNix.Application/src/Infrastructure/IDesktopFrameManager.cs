/*
 * Controls the desktop's life cycle: starting it with a main window and arguments, reporting its
 * state, raising start, close-query and shutdown events, and shutting down with a reason.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDesktopFrameManager
    {
        /// <summary>
        /// Occurs before the desktop shutdown.
        /// </summary>
        event DesktopQueryCloseEventHandler DesktopQueryClose;

        event EventHandler DesktopShuttingdown;

        event EventHandler DesktopShutdown;

        event EventHandler DesktopStarted;

        /// <summary>
        /// DesktopStarting carries WindowStartupArgs, unlike the plain EventHandler events beside
        /// it.
        /// </summary>
        event EventHandler<WindowStartupArgs> DesktopStarting;

        event UnhandledExceptionEventHandler UnhandledException;

        string WindowTitle { get; set; }

        Dispatcher CurrentDispatcher { get; }

        Window CurrentMainWindow { get; }

        /// <summary>
        /// DesktopState is a flags enum, so several states can be set at once; test bits with
        /// HasFlag rather than equality.
        /// </summary>
        DesktopState DesktopState { get; }

        /// <summary>
        /// Is desktop started.
        /// </summary>
        bool IsDesktopStarted { get; }

        bool IsMainWindowAlive { get; }

        /// <summary>
        /// Gets the main window.
        /// </summary>
        IMainWindow MainWindow { get; }

        void HandleUnhandledException(Exception unhandledException, bool isTerminating);

        /// <summary>
        /// Shutdown the application.
        /// </summary>
        bool Shutdown(DesktopShutdownReasons reason);

        void ShutdownWithoutNotification(DesktopShutdownReasons reason);

        void StartDesktop(IMainWindow mainWidow, CommandLineArgs args);
    }
}
