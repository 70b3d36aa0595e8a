using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using DesktopFrameManager = Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.CoreServices.ExceptionReportManager
{
    /// <summary>
    /// Provides easy access to the resources in this application.
    /// </summary>
    internal class ExceptionReportResourceManager
    {
        private static ResourceManager _resources;
        private static Hashtable _resourcesCache;

        /// <summary>
        /// This method returns the correct message from the
        /// language resource assembly for the requested token.
        /// The language resource assemblies reside as normal 
        /// dynamic link libraries within the current project 
        /// folder.
        /// </summary>
        /// <param name="token">Localization token to search for within the 
        /// current resource assembly.</param>
        /// <returns></returns>
        public static string LoadString(string token)
        {
            // Set the resource cache if it is not yet assigned. 
            // Thread safety not required since it's only a message cache.
            if (_resourcesCache == null)
                _resourcesCache = new Hashtable();

            //Is this a cached message?
            if (_resourcesCache.ContainsKey(token))
                return _resourcesCache[token].ToString();

            // Set the resource manager if it is not yet assigned.
            // Thread safety not required since we have a single thread.
            if (_resources == null)
                _resources = new ResourceManager("Callalor.DDP.CoreServices.ExceptionReportServiceImpl.ExceptionReportResource",
                                                  Assembly.GetExecutingAssembly());

            //Get reference to embedded resources.
            string result = _resources.GetString(token);

            //Cache the requested message.
            if (result != null)
                _resourcesCache.Add(token, result);

            // Returns null for an unknown token, and null results are not cached, so they are
            // looked up again on every call.
            return result;
        }

        /// <summary>
        /// Shares the ResourceManager with LoadString; returns null if the token is missing or is
        /// not a Bitmap. Results are not cached.
        /// </summary>
        public static Bitmap LoadBitmap(string token)
        {
            // Set the resource manager if it is not yet assigned.
            // Thread safety not required since we have a single thread.
            if (_resources == null)
                _resources = new ResourceManager("Callalor.DDP.CoreServices.ExceptionReportServiceImpl.ExceptionReportResource",
                                                  Assembly.GetExecutingAssembly());

            return _resources.GetObject(token) as Bitmap;
        }

        /// <summary>
        /// Uses the frame manager's message box title; if it is empty or the service is missing,
        /// uses the executable file name without extension and drops a leading "ddp." in any case,
        /// e.g. "DDP.Viewer" becomes "Viewer".
        /// </summary>
        public static string BuildTitle()
        {
            string s = string.Empty;
            {
                IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManager.DesktopFrameManagerService.GUID) as IDesktopFrameManager;
                if (desktopFrameManager != null)
                {
                    s = desktopFrameManager.MessageBoxTitle;
                }
            }
            if (s == string.Empty)
            {
                Process currentProcess = Process.GetCurrentProcess();
                // Reading MainModule can throw for processes whose modules cannot be queried;
                // nothing here catches it.
                if (currentProcess.MainModule != null)
                {
                    s = Path.GetFileNameWithoutExtension(currentProcess.MainModule.FileName);
                }

                if (s.ToLower().StartsWith("ddp."))
                    s = s.Substring(4);
            }
            return s;
        }
    }
}
