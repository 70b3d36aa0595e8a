/*
 * Reports whether the process and the operating system are 64-bit, computing each on first use and
 * caching it in a nullable static field. A 64-bit process implies a 64-bit OS. Otherwise Windows
 * is asked whether this 32-bit process runs under WOW64.
 */
using System;
using MelmeNix.Application.FoundationObjects.WinApi;

namespace MelmeNix.Application.ApplicationViews.Service
{
	public class SystemHelper
	{
        private static bool? _is64BitOs;
        private static bool? _is64BitProcess;

        public static bool Is64BitOs
        {
            // Example: a 32-bit process on 64-bit Windows has Is64BitProcess false, IsWow64Process
            // reports true, so the result is true.
            get { return (_is64BitOs ?? (_is64BitOs = Is64BitProcess || DetectIsWow64Process())).Value; }
        }

        public static bool Is64BitProcess
        {
            get { return (_is64BitProcess ?? (_is64BitProcess = DetectIs64BitProcess())).Value; }
        }

        public static string GetFolderPath(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }

        private static bool DetectIs64BitProcess()
        {
			return IntPtr.Size == 8;
        }

    	private static bool DetectIsWow64Process()
        {
            // Versions below 5.1 return false without the native call: 5.0 passes both checks and
            // returns false, while 5.1 and 6.x go on to IsWow64Process.
            if(Environment.OSVersion.Version.Major != 5 || Environment.OSVersion.Version.Minor < 1)
            {
                if(Environment.OSVersion.Version.Major < 6)
                {
                    return false;
                }
            }

            using (var process = System.Diagnostics.Process.GetCurrentProcess())
            {
                bool res;
                // A failed native call is treated as not running under WOW64.
                if(!NativeMethods.IsWow64Process(process.Handle, out res))
                {
                    return false;
                }

                return res;
            }
		}
	}
}
