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
    }
}
