using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.KeyboardHook
{
    /// <summary>
    /// Observes the keys of the desktop's thread and hands each key press to
    /// <see cref="NotifyKeyDown"/> (wParam: virtual key code; lParam: key flags). Installs a thread keyboard hook and, where the system delivers none, a message
    /// filter of the application.
    /// </summary>
    public class DFLKeyboardHook : IMessageFilter, IDisposable
    {
        private const int WH_KEYBOARD = 2;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        private NativeAPI.HookProc _hookProc;
        private IntPtr _hook = IntPtr.Zero;
        private bool _filterAdded;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, NativeAPI.HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern int CallNextHookEx(IntPtr hhk, int nCode, int wParam, int lParam);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// Raised for each key press; a nonzero return of a handler filters the key.
        /// </summary>
        public event NativeAPI.HookProc NotifyKeyDown;

        /// <summary>
        /// Starts observing the keys of the calling thread.
        /// </summary>
        public void SetHook()
        {
            if (_hook != IntPtr.Zero || _filterAdded)
            {
                return;
            }
            _hookProc = new NativeAPI.HookProc(HookCallback);
            _hook = SetWindowsHookEx(WH_KEYBOARD, _hookProc, IntPtr.Zero, GetCurrentThreadId());
            if (_hook == IntPtr.Zero)
            {
                Application.AddMessageFilter(this);
                _filterAdded = true;
            }
        }

        /// <summary>
        /// Hands a key press to the observers.
        /// </summary>
        /// <returns>Nonzero if an observer filtered the key.</returns>
        public int RaiseKeyEvent(int virtualKey, int keyFlags)
        {
            int result = 0;
            NativeAPI.HookProc handlers = NotifyKeyDown;
            if (handlers != null)
            {
                foreach (NativeAPI.HookProc handler in handlers.GetInvocationList())
                {
                    result |= handler(0, virtualKey, keyFlags);
                }
            }
            return result;
        }

        private int HookCallback(int nCode, int wParam, int lParam)
        {
            // Bit 31 of lParam is set when the key is released; only presses are handed on.
            if (nCode >= 0 && (lParam & unchecked((int)0x80000000)) == 0 && RaiseKeyEvent(wParam, lParam) != 0)
            {
                return 1;
            }
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                case WM_SYSKEYDOWN:
                    return RaiseKeyEvent(m.WParam.ToInt32(), 0) != 0;
            }
            return false;
        }

        /// <summary>
        /// Stops observing.
        /// </summary>
        public void Dispose()
        {
            if (_hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hook);
                _hook = IntPtr.Zero;
            }
            if (_filterAdded)
            {
                Application.RemoveMessageFilter(this);
                _filterAdded = false;
            }
        }
    }
}
