namespace Callalor.DDP.BaseUtils.Win32APIHelper
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Callalor.DDP.BaseUtils.NativeImplementation;

    /// <summary>
    /// Window messages the desktop posts.
    /// </summary>
    public enum WindowsMessages
    {
        WM_SETFOCUS = 0x0007
    }

    /// <summary>
    /// Helpers around the Windows API: hiding windows and showing them again, tick count.
    /// </summary>
    public class Win32APIHelper
    {
        private const int SW_SHOWNA = 8;

        /// <summary>Determines the windows hidden through this helper, to be shown again.</summary>
        private static readonly List<IntPtr> _hiddenWindows = new List<IntPtr>();

        [DllImport("kernel32.dll", EntryPoint = "GetTickCount")]
        private static extern uint NativeGetTickCount();

        /// <summary>
        /// Gets the milliseconds since the system started.
        /// </summary>
        /// <returns>The tick count.</returns>
        public static long GetTickCount()
        {
            return NativeGetTickCount();
        }

        /// <summary>
        /// Hides the frame window.
        /// </summary>
        /// <param name="frameHandle">The handle of the frame window.</param>
        public static void HideFrame(IntPtr frameHandle)
        {
            NativeAPI.ShowWindow(frameHandle, NativeAPI.SW_HIDE);
        }

        /// <summary>
        /// Hides a window until <see cref="ShowAllWindows"/> is called.
        /// </summary>
        /// <param name="windowHandle">The handle of the window.</param>
        public static void HideWindow(IntPtr windowHandle)
        {
            lock (_hiddenWindows)
            {
                if (!_hiddenWindows.Contains(windowHandle))
                {
                    _hiddenWindows.Add(windowHandle);
                }
            }
            NativeAPI.ShowWindow(windowHandle, NativeAPI.SW_HIDE);
        }

        /// <summary>
        /// Shows again the windows hidden by <see cref="HideWindow"/>.
        /// </summary>
        public static void ShowAllWindows()
        {
            IntPtr[] windows;
            lock (_hiddenWindows)
            {
                windows = _hiddenWindows.ToArray();
                _hiddenWindows.Clear();
            }
            foreach (IntPtr window in windows)
            {
                NativeAPI.ShowWindow(window, SW_SHOWNA);
            }
        }
    }
}
