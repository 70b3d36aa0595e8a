namespace Callalor.DDP.BaseUtils.ActivateApplication
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Diagnostics;

    /// <summary>
    /// Contains method which helps starting the program to activate the 
    /// i4p hardware CPU's.
    /// </summary>
    public class ActivateApplicationHelper
    {
        /// <summary>Determines the working directory.</summary>
        private static string _workingDirectory = string.Empty;

        /// <summary>
        /// Initialize property on working directory.
        /// </summary>
        public static string WorkingDirectory
        {
            set
            {
                // A null or empty value is ignored, so an earlier valid directory stays in effect
                // and there is no way to clear it.
                if (!string.IsNullOrEmpty(value))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(value);
                    // The directory must exist at the time of assignment; it is not checked again
                    // when the process starts.
                    if (!dirInfo.Exists)
                    {
                        throw new ApplicationException("The given directory does not exists."
                                                       + "\nDirectory = " + value);
                    }

                    _workingDirectory = value;
                }
            }
        }

        /// <summary>
        /// Start the application to activate the i4p hardware CPU's.
        /// The process were the applicaiton will be active inside is returned.
        /// </summary>
        /// <param name="windowHandle">This is the windows Handle to the active mmi application.</param>
        /// <returns>The process where the activate applicaiton is running inside.</returns>
        public static System.Diagnostics.Process StartAppActivateProcess(System.IntPtr windowHandle)
        {
            // The field starts empty, so this fails until WorkingDirectory has been given a
            // non-empty, existing path.
            if (_workingDirectory.Length == 0)
            {
                throw new ApplicationException("The working directory is not set. ");
            }

            // setup process
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            // The handle is written with IntPtr.ToString, so a handle of 0x1A2B gives
            // "/hwnd=6699".
            process.StartInfo.Arguments = "/hwnd=" + windowHandle;
            // A bare file name; how it is resolved depends on ProcessStartInfo.UseShellExecute,
            // which is left at its default.
            process.StartInfo.FileName = "DDP.ActivateApp.exe";
            process.StartInfo.WorkingDirectory = _workingDirectory;

            // start process
            process.Start();
            // The caller owns the returned Process and must dispose it.
            return process;
        }
    }
}
