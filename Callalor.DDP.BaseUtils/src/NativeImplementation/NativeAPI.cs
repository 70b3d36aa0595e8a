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

        /// <summary>Sent to a window to allow or prevent its redrawing.</summary>
        public const int WM_SETREDRAW = 0x000B;

        /// <summary>Hides a window (ShowWindow command).</summary>
        public const int SW_HIDE = 0;

        /// <summary>Asks SystemParametersInfo whether the screen saver is running.</summary>
        public const uint SPI_GETSCREENSAVERRUNNING = 0x0072;

        /// <summary>Parent handle that makes a window a message-only window.</summary>
        public static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        /// <summary>Virtual-key codes of the modifier keys.</summary>
        public enum VIRTKEYS
        {
            VK_SHIFT = 0x10,
            VK_CONTROL = 0x11,
            VK_MENU = 0x12
        }

        /// <summary>Show states of a window placement.</summary>
        public enum ShowWindowCommands : uint
        {
            HIDE = 0,
            SHOWNORMAL = 1,
            SHOWMINIMIZED = 2,
            SHOWMAXIMIZED = 3,
            SHOWNOACTIVATE = 4,
            SHOW = 5,
            MINIMIZE = 6,
            SHOWMINNOACTIVE = 7,
            SHOWNA = 8,
            RESTORE = 9
        }

        /// <summary>
        /// A rectangle given by its edges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public int Left { get { return left; } set { left = value; } }
            public int Top { get { return top; } set { top = value; } }
            public int Right { get { return right; } set { right = value; } }
            public int Bottom { get { return bottom; } set { bottom = value; } }
            public int Width { get { return right - left; } }
            public int Height { get { return bottom - top; } }
            public Point Location { get { return new Point(left, top); } }
            public Size Size { get { return new Size(Width, Height); } }

            /// <summary>
            /// Makes a RECT from a rectangle.
            /// </summary>
            /// <param name="rectangle">The rectangle.</param>
            /// <returns>The RECT with the same edges.</returns>
            public static RECT FromRectangle(Rectangle rectangle)
            {
                return new RECT(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
            }
        }

        /// <summary>
        /// Show state and positions of a window.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public uint showCmd;
            public Point ptMinPosition;
            public Point ptMaxPosition;
            public RECT rcNormalPosition;

            /// <summary>
            /// Makes a placement whose length is already set.
            /// </summary>
            /// <param name="setLength">True to set the length field.</param>
            public WINDOWPLACEMENT(bool setLength)
            {
                length = setLength ? Marshal.SizeOf(typeof(WINDOWPLACEMENT)) : 0;
                flags = 0;
                showCmd = 0;
                ptMinPosition = Point.Empty;
                ptMaxPosition = Point.Empty;
                rcNormalPosition = new RECT();
            }
        }

        /// <summary>
        /// Describes a native exception.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct EXCEPTION_RECORD
        {
            public uint ExceptionCode;
            public uint ExceptionFlags;
            public IntPtr ExceptionRecord;
            public IntPtr ExceptionAddress;
        }

        /// <summary>
        /// The exception and context given to an unhandled exception filter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct EXCEPTION_POINTERS
        {
            public EXCEPTION_RECORD pExceptionRecord;
            public IntPtr ContextRecord;
        }

        /// <summary>Called by a windows hook.</summary>
        public delegate int HookProc(int nCode, int wParam, int lParam);

        /// <summary>Called by EnumWindows for each top-level window.</summary>
        public delegate bool EnumWindowsProc(int hWnd, int lParam);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(VIRTKEYS nVirtKey);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, ref RECT lpRect, int bErase);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref int pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(int hProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
    }
}
