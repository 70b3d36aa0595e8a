using System;
using MelmeNix.Application.FoundationObjects.WinApi;
using System.ComponentModel.Composition;
using MelmeNix.Application.ApplicationViews.ServiceInterface;

namespace MelmeNix.Application.ApplicationViews.View
{
    [Export(typeof(IWin32Imports))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Win32Imports :IWin32Imports
    {
        /// <summary>
        /// Edit-control messages: EM_CUT is 0x0300, EM_COPY 0x0301, EM_PASTE 0x0302.
        /// </summary>
        private const int EmCopy = 0x0301;
        private const int EmCut = 0x0300;
        private const int EmPaste = 0x0302;
        /// <summary>
        /// The high bit of GetAsyncKeyState's result means the key is currently down.
        /// </summary>
        private const int KeyPressedMask = 0x8000;

        /// <summary>
        /// Copies the selection from an edit control to the clipboard
        /// </summary>
        public void Copy()
        {            
            // Sent to the window with keyboard focus; controls that do not handle EM_COPY ignore
            // it.
            NativeMethods.SendMessage(NativeMethods.GetFocus(), EmCopy, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Moves the selection from an edit control to the clipboard
        /// </summary>
        public void Cut()
        {
            NativeMethods.SendMessage(NativeMethods.GetFocus(), EmCut, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Determines whether a key is down at the time the function is called.
        /// </summary>
        /// <param name="keyCode">The virtual-key code.</param>
        /// <returns>True if the most significant bit of the key state is set, i.e. the key is down.</returns>
        public bool IsKeyPressed(int keyCode)
        {
            return (NativeMethods.GetAsyncKeyState(keyCode) & KeyPressedMask) != 0;
        }

        /// <summary>
        /// Copies the current content of the clipboard to the edit control at the current caret position. Data is inserted only if the clipboard contains data in CF_TEXT format.
        /// </summary>
        public void Paste()
        {
            NativeMethods.SendMessage(NativeMethods.GetFocus(), EmPaste, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
