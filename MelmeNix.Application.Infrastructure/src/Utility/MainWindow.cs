/*
 * Wraps a WPF Window so it can act both as the application's IMainWindow and as a Windows Forms
 * IWin32Window owner for dialogs.
 */
using System;
using System.Windows;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class MainWindow : IMainWindow, System.Windows.Forms.IWin32Window
    {
        public MainWindow(Window window)
        {
            Window = window;
        }

        public Window Window { get; private set; }

        public IntPtr Handle
        {
            get
            {
                // Handle is IntPtr.Zero until the window's native handle has been created.
                var wih = new System.Windows.Interop.WindowInteropHelper(Window);
                return wih.Handle;
            }
        }

        public void SetAsOwnerOf(Window childWindow)
        {
            // Owner is assigned only after the window has loaded; before that, the call throws
            // instead.
            if (Window.IsLoaded)
            {
                childWindow.Owner = Window;
            }
            else
            {
                throw new InvalidOperationException("The main window is not opened!");
            }
        }
    }
}
