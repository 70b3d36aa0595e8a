namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Windows API the progress dialog uses: the marquee style of its progress bar, its window
    /// lookups, and the AVI file functions (avifil32) its animation reads a clip's frame size with.
    /// </summary>
    public partial class NativeAPI
    {
        /// <summary>Index of the window style for GetWindowLong and SetWindowLong.</summary>
        public const int GWL_STYLE = -16;

        /// <summary>Progress bar style: the bar runs as a marquee.</summary>
        public const int PBS_MARQUEE = 0x08;

        /// <summary>Turns a progress bar's marquee on or off; lParam is the time between updates.</summary>
        public const int PBM_SETMARQUEE = 0x040A;

        /// <summary>Sent when a window is to be painted.</summary>
        public const int WM_PAINT = 0x000F;

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(int hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool ValidateRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// Information on a stream of an AVI file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AVISTREAMINFO
        {
            public int fccType;
            public int fccHandler;
            public int dwFlags;
            public int dwCaps;
            public short wPriority;
            public short wLanguage;
            public int dwScale;
            public int dwRate;
            public int dwStart;
            public int dwLength;
            public int dwInitialFrames;
            public int dwSuggestedBufferSize;
            public int dwQuality;
            public int dwSampleSize;
            public RECT rcFrame;
            public int dwEditCount;
            public int dwFormatChangeCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szName;
        }

        [DllImport("avifil32.dll")]
        public static extern void AVIFileInit();

        [DllImport("avifil32.dll")]
        public static extern void AVIFileExit();

        [DllImport("avifil32.dll", CharSet = CharSet.Unicode)]
        public static extern int AVIFileOpen(ref int ppfile, string szFile, int uMode, int pclsidHandler);

        [DllImport("avifil32.dll")]
        public static extern int AVIFileGetStream(int pfile, out IntPtr ppavi, int fccType, int lParam);

        [DllImport("avifil32.dll", CharSet = CharSet.Unicode)]
        public static extern int AVIStreamInfo(int pavi, ref AVISTREAMINFO psi, int lSize);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamGetFrameClose(int pget);

        [DllImport("avifil32.dll")]
        public static extern int AVIStreamRelease(IntPtr pavi);

        [DllImport("avifil32.dll")]
        public static extern int AVIFileRelease(int pfile);
    }
}
