/*
 * Extends log4net's rolling file appender so that the first event each appender instance writes is
 * preceded by a header describing the running environment. The header lists the time, operating
 * system, runtime version, current directory and the names and versions of the entry assembly and
 * of the loaded RuntimeFrame.Interfaces assembly. Failures while building the header are
 * swallowed, so logging goes on with whatever part of the header was built.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using log4net.Appender;
using log4net.Core;

namespace MelmeNix.Application.FoundationObjects.Service
{
    /// <summary>
    /// RollingFileAppenderWithHeader class is supposed to write the application running 
    /// version related information on top of the log messages, once per appender.
    /// </summary>
    public class RollingFileHeaderAppender : RollingFileAppender
    {
        private const string RuntimeFrameAssemblyName = "RuntimeFrame.Interfaces";

        bool _headerWritten;
        readonly object _lock = new object();

        /// <summary>
        /// Double-checked locking: the flag is tested again inside the lock so two threads that log
        /// the first event at the same time write the header only once.
        /// </summary>
        protected override void Append(LoggingEvent loggingEvent)
        {
            //This is to make sure that the header info written only once.
            if (_headerWritten == false)
            {
                lock (_lock)
                {
                    if (_headerWritten == false)
                    {
                        string header = GetEnvironmentInfo();
                        // Written straight to the underlying writer before the event, so the
                        // header sits above that first message in the file.
                        QuietWriter.Write(header);

                        _headerWritten = true;
                    }
                }
            }

            base.Append(loggingEvent);
        }
        /// <summary>
        /// This method is used to gets the application Environment information from fdtCONTAINER,
        /// Executable and RuntimeFrame.dll
        /// </summary>
        private string GetEnvironmentInfo()
        {
            var info = new StringBuilder();

            try
            {
                info.AppendLine("********************************  Current fdtCONTAINER application Running Environment  ********************************");
                info.AppendLine();
                var now = DateTime.Now;
                info.Append(now.ToString("yyyy-MM-dd HH:mm:ss:fff"));

                info.AppendLine(" fdtCONTAINER application Log");

                //Append Operating System 
                info.AppendFormat("OS Version: {0}", Environment.OSVersion);
                info.AppendLine();

                //Append CLR Version
                info.AppendFormat("CLR Version: {0}", Environment.Version);
                info.AppendLine();

                //Append Current Directory
                info.AppendFormat("Current Directory: {0}", Environment.CurrentDirectory);
                info.AppendLine();

                //Append Executable Version
                StringBuilder assemblyInfo = GetAssemblyInfo(Assembly.GetEntryAssembly());

                info.Append(assemblyInfo);


                // Returns null when that assembly is not loaded; GetAssemblyInfo then catches the
                // error and adds nothing, but reading Location below throws, and the outer catch
                // ends the header after the entry assembly line without the closing banner.
                Assembly runtimeframeAssembly = GetAssembly(RuntimeFrameAssemblyName);

                //Append RuntimeFrame Version
                StringBuilder runtimeFrameInfo = GetAssemblyInfo(runtimeframeAssembly);
                info.Append(runtimeFrameInfo);

                info.AppendLine(runtimeframeAssembly.Location);
                info.AppendLine();
                info.AppendLine("************************************************************************************************************************");
                info.AppendLine();

            }
            catch (Exception ex)
            {
                //ignore
            }

            return info.ToString();
        }

        /// <summary>
        /// Gives an empty builder for a null assembly or when version information cannot be read,
        /// for example for an assembly without a file location.
        /// </summary>
        private static StringBuilder GetAssemblyInfo(Assembly asm)
        {
            var info = new StringBuilder();
            try
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(asm.Location);
                AssemblyName asmName = asm.GetName();

                info.AppendLine(string.Format("[{0}, AssemblyVersion:{1}, FileVersion:{2}]",
                    asmName.Name, asmName.Version, versionInfo.FileVersion));
            }
            catch (Exception ex)
            {
                // ignore
            }

            return info;
        }

        /// <summary>
        /// Searches only assemblies already loaded into the current domain and never loads one; the
        /// name comparison is case-sensitive and the first match wins.
        /// </summary>
        private static Assembly GetAssembly(string targetAssemblyName)
        {
            if (string.IsNullOrWhiteSpace(targetAssemblyName))
                return null;

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                string assemblyName = assembly.GetName().Name;
                if (targetAssemblyName.Equals(assemblyName))
                    return assembly;
            }

            return null;

        }
    }
}
