namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declarations of the Windows API the menu editor's tree views use: the custom draw
    /// notification, tree view items and GDI text output.
    /// </summary>
    public partial class NativeAPI
    {
        public const int TRUE = 1;
        public const int FALSE = 0;

        /// <summary>
        /// Window messages.
        /// </summary>
        public enum WM
        {
            SETREDRAW = 0x000B
        }

        /// <summary>
        /// Tree view messages.
        /// </summary>
        public enum TV
        {
            GETITEMRECT = 0x1104
        }

        /// <summary>
        /// Valid members of a TVITEM.
        /// </summary>
        public enum TVIF
        {
            TEXT = 0x0001
        }

        /// <summary>
        /// Notification codes sent by a tree view.
        /// </summary>
        public enum TreeViewNotifications
        {
            NM_CUSTOMDRAW = -12
        }

        /// <summary>
        /// Drawing stages of a custom draw notification.
        /// </summary>
        [Flags]
        public enum CDDS
        {
            PREPAINT = 0x00000001,
            POSTPAINT = 0x00000002,
            ITEM = 0x00010000
        }

        /// <summary>
        /// Return values of a custom draw notification.
        /// </summary>
        public enum CDRF
        {
            DODEFAULT = 0x00000000,
            SKIPDEFAULT = 0x00000004,
            NOTIFYITEMDRAW = 0x00000020
        }

        /// <summary>
        /// Item states of a custom draw notification.
        /// </summary>
        [Flags]
        public enum CDIS
        {
            FOCUS = 0x0010
        }

        /// <summary>
        /// Background modes of a device context.
        /// </summary>
        public enum BackgroundMode
        {
            TRANSPARENT = 1,
            OPAQUE = 2
        }

        /// <summary>
        /// Header of a notification message.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }

        /// <summary>
        /// Custom draw notification.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NMCUSTOMDRAW
        {
            public NMHDR hdr;
            public int dwDrawStage;
            public IntPtr hdc;
            public RECT rc;
            public IntPtr dwItemSpec;
            public int uItemState;
            public IntPtr lItemlParam;
        }

        /// <summary>
        /// Custom draw notification of a tree view.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NMTVCUSTOMDRAW
        {
            public NMCUSTOMDRAW nmcd;
            public uint clrText;
            public uint clrTextBk;
            public int iLevel;
        }

        /// <summary>
        /// A tree view item.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TVITEM
        {
            public uint mask;
            public IntPtr hItem;
            public uint state;
            public uint stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref RECT lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref TVITEM lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "DrawTextW")]
        public static extern int DrawText(IntPtr hdc, string lpString, int nCount, ref RECT lpRect, int uFormat);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(IntPtr hdc, BackgroundMode iBkMode);
    }
}
