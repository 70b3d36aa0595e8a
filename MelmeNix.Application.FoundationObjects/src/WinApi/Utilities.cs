using System;
using System.Drawing;

namespace MelmeNix.Application.FoundationObjects.WinApi
{
    /// <summary>
    /// Screen facts read from the system.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Horizontal dots per inch of the desktop.
        /// </summary>
        public static int DpiForX
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)graphics.DpiX;
                }
            }
        }

        /// <summary>
        /// Vertical dots per inch of the desktop.
        /// </summary>
        public static int DpiForY
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)graphics.DpiY;
                }
            }
        }

        /// <summary>
        /// Brings the application's main window to the front, restoring it when minimized.
        /// </summary>
        public static void BringWindowToFront()
        {
            System.Windows.Application application = System.Windows.Application.Current;
            if (application == null)
            {
                return;
            }

            application.Dispatcher.Invoke(() =>
            {
                System.Windows.Window window = application.MainWindow;
                if (window == null)
                {
                    return;
                }

                if (window.WindowState == System.Windows.WindowState.Minimized)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }

                window.Activate();
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();
            });
        }
    }
}
