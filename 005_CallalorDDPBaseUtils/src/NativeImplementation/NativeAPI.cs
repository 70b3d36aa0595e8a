namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declarations of the Windows API the desktop uses.
    /// </summary>
    public partial class NativeAPI
    {
        /// <summary>
        /// Information on the control or menu item for which help was requested (lParam of WM_HELP).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HELPINFO
        {
            public int cbSize;
            public int iContextType;
            public int iCtrlId;
            public IntPtr hItemHandle;
            public IntPtr dwContextId;
            public Point MousePos;
        }
    }
}
