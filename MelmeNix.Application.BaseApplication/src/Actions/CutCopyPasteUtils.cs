/*
 * Routes cut, copy and paste to the window that has keyboard focus. GetInterface walks from the
 * focused handle up the parent chain and returns the first Windows Forms control that implements
 * ICutCopyPaste, or null when there is none. The Send methods instead send the standard Win32
 * WM_CUT, WM_COPY or WM_PASTE message straight to the focused handle, so the focused window does
 * the clipboard work itself.
 */
using System;
using System.Runtime.InteropServices;

using CommonServiceLocator;

using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Helper methods for cut, copy and paste on the focused control.
    /// </summary>
    public class CutCopyPasteUtils
    {
        /// <summary>
        /// Standard Win32 clipboard message identifiers passed to SendMessage.
        /// </summary>
        public const int WM_CUT = 0x0300;
        public const int WM_COPY = 0x0301;
        public const int WM_PASTE = 0x0302;
        #region Win32 Helpers

        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        #endregion

        public static ICutCopyPaste GetInterface()
        {
            // With no focused window the handle is zero, so the loop is skipped and null is
            // returned.
            IntPtr hwnd = GetFocus();
            while (hwnd != IntPtr.Zero)
            {
                // FromHandle gives null for native windows that are not Windows Forms controls;
                // they are skipped and the walk continues with the parent.
                System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hwnd);
                if (control != null)
                {
                    var ex = control as ICutCopyPaste;
                    if (ex != null)
                    {
                        return ex;
                    }
                }
                // The walk ends when GetParent returns zero at the top-level window.
                hwnd = GetParent(hwnd);
            }
            return null;
        }


        public static void SendCopyCommand()
        {
            IntPtr hwnd = GetFocus();

            // The result of SendMessage is not checked.
            SendMessage(hwnd, WM_COPY, 0, 0);
        }

        public static void SendCutCommand()
        {
            IntPtr hwnd = GetFocus();

            SendMessage(hwnd, WM_CUT, 0, 0);
        }

        private static bool IsTypeFocused(Type type)
        {
            IntPtr hwnd = GetFocus();

            System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(hwnd);
            bool result = false;
            while (control != null)
            {
                if (control.GetType() == type)
                {
                    result = true;
                    break;
                }

                control = control.Parent;
            }
            return result;
        }

        public static void SendPasteCommand()
        {
            IntPtr hwnd = GetFocus();

            SendMessage(hwnd, WM_PASTE, 0, 0);
        }
    }
}
