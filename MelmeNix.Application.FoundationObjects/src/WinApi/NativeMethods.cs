/*
 * Declares P/Invoke signatures for user32, gdi32, uxtheme and kernel32 calls, plus the two
 * callback delegates that the language group and locale enumerations call into. Text-handling
 * functions use CharSet.Unicode so the wide-character entry points are bound. StringBuilder
 * parameters act as output buffers whose size is passed alongside them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MelmeNix.Application.FoundationObjects.WinApi
{
    /// <summary>
    /// The Windows API functions the application calls.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Called once per language group during EnumSystemLanguageGroups: returning true continues
        /// the enumeration, false stops it. The delegate only has to stay alive for that call,
        /// since the enumeration finishes before the call returns.
        /// </summary>
        public delegate bool EnumLanguageGroupsProc(int languageGroup,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string lpLanguageGroupString,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string lpLanguageGroupNameString,
                                                    int dwFlags, IntPtr lParam);

        public delegate bool EnumLanguageGroupLocalesProc(int languageGroup, int locale,
                                                          [MarshalAs(UnmanagedType.LPWStr)] string lpLocaleString,
                                                          IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A set high bit, seen as a negative short, means the key is down at the moment of the
        /// call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Returns an HRESULT, 0 on success. Each StringBuilder needs a capacity of at least the
        /// character count passed after it.
        /// </summary>
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int GetCurrentThemeName(StringBuilder pszThemeFileName, int dwMaxNameChars,
                                                     StringBuilder pszColorBuff, int cchMaxColorChars,
                                                     StringBuilder pszSizeBuff, int cchMaxSizeChars);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a false return failed. The out
        /// value is true for a 32-bit process running on 64-bit Windows.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWow64Process(IntPtr hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

        /// <summary>
        /// Returns the number of characters written, including the terminating null, or 0 on
        /// failure. A cchData of 0 asks for the required size instead.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetLocaleInfo(int locale, int lcType, StringBuilder lpLcData, int cchData);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumSystemLanguageGroups(EnumLanguageGroupsProc pLangGroupEnumProc, int dwFlags, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumLanguageGroupLocales(EnumLanguageGroupLocalesProc lpLangGroupLocaleEnumProc, int languageGroup, int dwFlags, IntPtr lParam);
    }
}
