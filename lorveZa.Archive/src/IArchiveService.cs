using System.Collections.Generic;
using System.IO;
using lorveZa.Model.Device;

namespace lorveZa.Archive
{
    /// <summary>
    /// Builds device package archives and unpacks them again. Entry names are recorded in the
    /// returned ArchiveInfo so callers know what the archive holds.
    /// </summary>
    public interface IArchiveService
    {

        /// <summary>
        /// Archive device package
        /// </summary>
        /// <param name="archiveTargetFile">The main archive package(which contain the file struct described in the readme)'s full file path</param>
        /// <param name="mainPackageFolder">The folder which conatins main zip package</param>
        /// <param name="additionalFiles">The additional files to be included in the archive file</param>
        /// <param name="setupExecutablePath">The path of setup.exe </param>
        /// <returns>The archive package information</returns>
        ArchiveInfo ArchiveDevicePackage(string archiveTargetFile, string mainPackageFolder, List<FileInfo> additionalFiles,string setupExecutablePath = null);


        /// <summary>
        /// Extract the device package to target folder
        /// </summary>
        /// <param name="devicePackagePath">The device package's path</param>
        /// <param name="targetRootFolder">The target folder to be extracted</param>
        void ExtractDevicePackage(string devicePackagePath, string targetRootFolder);
    }
}
