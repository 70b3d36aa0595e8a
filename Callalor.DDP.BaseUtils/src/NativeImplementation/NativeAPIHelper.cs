namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Small helpers over the Windows API the desktop uses: the state of the left mouse button and
    /// switching the drawing of a window off and on again.
    /// </summary>
    public static class NativeAPIHelper
    {
        /// <summary>
        /// True while the left mouse button is held down.
        /// </summary>
        public static bool IsLButtonDown()
        {
            return (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left;
        }

        /// <summary>
        /// Stops the window from redrawing until ResumeWindowDrawing.
        /// </summary>
        public static void SuspendWindowDrawing(IntPtr hWnd)
        {
            NativeAPI.SendMessage(hWnd, NativeAPI.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Lets the window redraw again and repaints it with its children.
        /// </summary>
        public static void ResumeWindowDrawing(IntPtr hWnd)
        {
            NativeAPI.SendMessage(hWnd, NativeAPI.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            Control control = Control.FromHandle(hWnd);
            if (control != null)
            {
                control.Refresh();
            }
        }
    }
}
