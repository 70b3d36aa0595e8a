/*
 * Builds and creates the application's folders: a shared data root under the system public folder
 * named after the OEM settings, subfolders below it, and fallbacks to the user's Documents folder
 * for open and save dialogs. Each folder getter creates missing directories on the way and returns
 * the path even if creating it failed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MelmeNix.Application.Infrastructure;
using CommonServiceLocator;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class PathHelper
    {
        #region Fields

        private static PathHelper _pathHelper;

        #endregion

        #region Properties

        public static PathHelper Instance
        {
            get
            {
                // Created lazily on first access with no locking.
                return _pathHelper ?? (_pathHelper = new PathHelper());
            }
        }

        #endregion

        #region GetAppDataPath Methods

        private string GetOEMCompanyNameAndProductName()
        {
            var oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            return oemSettings.ApplicationFolderUnderUserPublic;
        }

        /// <summary>
        /// On Windows versions with major number above 5 the parent of the common documents folder
        /// is used, for example C:\Users\Public\Documents gives C:\Users\Public; otherwise, or when
        /// that folder is empty, the common application data folder is used.
        /// </summary>
        private string GetSystemPublicFolderPath()
        {
            if (Environment.OSVersion.Version.Major > 5)
            {
                var publicDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                if (String.IsNullOrEmpty(publicDocumentsPath))
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var publicDirInfo = new DirectoryInfo(publicDocumentsPath);
                // When the documents folder has no parent the result is empty, and Path.Combine
                // then yields a path relative to the current directory.
                return publicDirInfo.Parent != null ? publicDirInfo.Parent.FullName : string.Empty;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        private string GetAppDataRootPath()
        {
            var oemSettings = GetOEMCompanyNameAndProductName();
            return GetAppDataRootPath(oemSettings);
        }

        private string GetAppDataRootPath(string companyNameAndProductName)
        {
            var systemPublicFolderPath = GetSystemPublicFolderPath();
            var appDataPath = Path.Combine(systemPublicFolderPath, companyNameAndProductName);
            if (!Directory.Exists(appDataPath))
            {
                CreateDirectory(appDataPath);
            }
            return appDataPath;
        }

        private string GetUserDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
        #endregion
        /// <summary>
        /// Uses the location of this library's assembly, not the entry executable, so it is the
        /// install folder only when both are deployed together.
        /// </summary>
        public string GetApplicationInstallPath()
        {
            return new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
        }

        public string GetAppDataPath(string folderName)
        {
            var appDataRootPath = GetAppDataRootPath();
            string path = Path.Combine(appDataRootPath, folderName);
            if (!Directory.Exists(path))
            {
                CreateDirectory(path);
            }
            return path;
        }

        public string GetAppDataPath(string companyNameAndProductName, string folderName)
        {
            var appDataRootPath = GetAppDataRootPath(companyNameAndProductName);
            var path = Path.Combine(appDataRootPath, folderName);
            if (!Directory.Exists(path))
            {
                CreateDirectory(path); 
            }
            return path;
        }
        public string GetApplicationExecutablePath()
        {
            return System.Windows.Forms.Application.ExecutablePath;
        }

        public string GetOemResourcesAssemblyPath(string oemResourcesAssemblyName)
        {
            string oemResourcesAssemblyPath = string.Format(System.Globalization.CultureInfo.CurrentCulture, @"{0}\{1}", AppDomain.CurrentDomain.BaseDirectory, oemResourcesAssemblyName);
            return oemResourcesAssemblyPath;
        }
        
        /// <summary>
        /// Returns false for a null or empty path and when creation fails with
        /// DirectoryNotFoundException or IOException; other exceptions, such as
        /// UnauthorizedAccessException, reach the caller.
        /// </summary>
        public bool CreateDirectory(string targetFolder)
        {
            if (string.IsNullOrEmpty(targetFolder))
            {
                return false;
            }
            if (Directory.Exists(targetFolder))
            {
                return true;
            }
            try
            {
                Directory.CreateDirectory(targetFolder);
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the users documents folder with which a file should be saved
        /// </summary>
        /// <param name="expectedFolder">folder where the file is stored before</param>
        public string GetUserDocumentsFolderForSaveFile(string expectedFolder)
        {
            // The expected folder is created when missing, so the save dialog starts there if it
            // exists or could be made; otherwise it falls back to the user's Documents folder.
            if (CreateDirectory(expectedFolder))
            {
                return expectedFolder;
            }
            
            string defaultFolder = GetUserDocumentsPath();
            
            return defaultFolder;
        }
        /// <summary>
        /// Unlike the save variant this never creates the folder; a missing or empty path falls
        /// back to the user's Documents folder.
        /// </summary>
        public string GetUserDocumentsFolderForOpenFile(string expectedFolder)
        {
            if (!string.IsNullOrEmpty(expectedFolder) && Directory.Exists(expectedFolder))
            {
                return expectedFolder;
            }

            return GetUserDocumentsPath();
        }
    }
}
