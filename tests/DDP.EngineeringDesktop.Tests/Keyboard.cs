using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// Presses keys on the X display the desktop runs on (the XTEST extension of Xvfb), with the
    /// form holding the input focus, as the user's keyboard would: the keys go down in the order
    /// given and come up in the reverse order, so "Control_L", "Alt_L", "c" is Ctrl+Alt+C.
    /// </summary>
    internal static class Keyboard
    {
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XStringToKeysym(string name);

        [DllImport("libX11.so.6")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11.so.6")]
        private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);

        [DllImport("libX11.so.6")]
        private static extern int XSync(IntPtr display, bool discard);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, IntPtr delay);

        internal static void Press(Form form, params string[] keyNames)
        {
            // The form is activated first, as the user's click into it would (a closed dialog leaves
            // no window with the focus).
            form.Activate();
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                XSetInputFocus(display, form.Handle, 2, IntPtr.Zero);
                XSync(display, false);
                Settle();
                uint[] keycodes = new uint[keyNames.Length];
                for (int i = 0; i < keyNames.Length; i++)
                {
                    keycodes[i] = XKeysymToKeycode(display, XStringToKeysym(keyNames[i]));
                    XTestFakeKeyEvent(display, keycodes[i], true, IntPtr.Zero);
                    XSync(display, false);
                }
                Settle();
                for (int i = keycodes.Length - 1; i >= 0; i--)
                {
                    XTestFakeKeyEvent(display, keycodes[i], false, IntPtr.Zero);
                }
                XSync(display, false);
                Settle();
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        private static void Settle()
        {
            System.Threading.Thread.Sleep(100);
            Desktop.Pump();
        }
    }
}
