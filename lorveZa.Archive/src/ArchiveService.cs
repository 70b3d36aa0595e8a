/*
 * Packs a device package folder and optional extra files into a new zip, and unpacks such a zip
 * into a folder. Archiving checks its arguments, creates the target's folder, writes each file
 * under the main folder beneath PackageFiles and each extra file beneath AdditionalFiles, and
 * records every entry name in the returned ArchiveInfo. Extraction resolves each entry against the
 * target root and refuses any that would land outside it before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using lorveZa.Model.Device;

namespace lorveZa.Archive
{
    public class ArchiveService : IArchiveService
    {
        /// <summary>
        /// Prefix of every main-package entry; together with BrowseAllFiles it keeps the folder's
        /// subtree under one top-level zip folder.
        /// </summary>
        private const string PackageFolder = "PackageFiles";

        /// <summary>
        /// Prefix of every additional-file entry; only the file name is kept, so two extra files
        /// with the same name from different folders get the same entry name.
        /// </summary>
        private const string AdditionalFilesFolder = "AdditionalFiles";

        /// <summary>
        /// Archive device package
        /// </summary>
        /// <param name="archiveTargetFile">The main archive package(which contain the file struct described in the readme)'s full file path</param>
        /// <param name="mainPackageFolder">The folder which conatins main zip package</param>
        /// <param name="additionalFiles">The additional files to be included in the archive file</param>
        /// <param name="setupExecutablePath">The path of setup.exe </param>
        /// <returns>The archive package information</returns>
        public ArchiveInfo ArchiveDevicePackage(string archiveTargetFile, string mainPackageFolder, List<FileInfo> additionalFiles,string setupExecutablePath = null)
        {
            // Runs before anything touches the disk, so an empty path or a missing main folder
            // throws without leaving an empty zip behind.
            CheckArgumentsForArchiveDevicePackage( archiveTargetFile,  mainPackageFolder);
            var archiveInfo = new ArchiveInfo()
                                  {
                                      Files = new List<string>(),
                                      AdditionalFiles = new List<string>()
                                  };

            // Everything up to and including the last backslash (or the platform's separator) is
            // the folder; with none the index is 0, the folder is empty and the zip is created
            // relative to the current directory.
            var folderIndex = archiveTargetFile.LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar }) + 1;
            var archiveTargetFileFolder = archiveTargetFile.Substring(0, folderIndex);
            if (archiveTargetFileFolder.Length > 0 && !Directory.Exists(archiveTargetFileFolder))
            {
                Directory.CreateDirectory(archiveTargetFileFolder);
            }

            // Create mode opens the target as a new file, so an existing file at that path makes
            // this throw instead of being overwritten or appended to.
            using (var zipArchive = ZipFile.Open(archiveTargetFile, ZipArchiveMode.Create))
            {
                CreateEntryforMainPackage(mainPackageFolder, setupExecutablePath, archiveInfo, zipArchive);

                // Returning inside the using still disposes the archive, which finishes writing
                // the zip; a null list means the zip holds main-package entries only.
                if (additionalFiles == null)
                {
                    return archiveInfo;
                }

                CreateEntryforAdditionalFiles(additionalFiles, zipArchive, archiveInfo);
            }

            return archiveInfo;

        }

        public void ExtractDevicePackage(string devicePackagePath, string targetRootFolder)
        {
            CheckArgumentsForExtractDevicePackage(devicePackagePath, targetRootFolder);
            // The root is made absolute and given a trailing separator so the prefix test below
            // cannot accept a sibling folder: with root C:\out\, an entry resolving to
            // C:\outside\a.txt fails the test.
            var rootFullPath = Path.GetFullPath(targetRootFolder);
            if (!rootFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                rootFullPath += Path.DirectorySeparatorChar;
            }
            using (var zipArchive = ZipFile.OpenRead(devicePackagePath))
            {
                foreach (var entry in zipArchive.Entries)
                {
                    // Resolving the combined path collapses '..' segments, so an entry named ..\x
                    // resolves to the root's parent and is rejected.
                    var entryFullPath = Path.GetFullPath(Path.Combine(targetRootFolder, entry.FullName));
                    if (!entryFullPath.StartsWith(rootFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException(string.Format("The archive entry '{0}' lies outside the target extract folder", entry.FullName));
                    }
                    var directoryName = Path.GetDirectoryName(entryFullPath);
                    if (directoryName == null)
                        continue;
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // With no overwrite flag, a file already at the destination makes this throw,
                    // leaving the entries before it already extracted.
                    entry.ExtractToFile(entryFullPath);
                }
            }
        }

        private static void CheckArgumentsForArchiveDevicePackage(string archiveTargetFile, string mainPackageFolder)
        {
            if (string.IsNullOrEmpty(archiveTargetFile))
            {
                throw new ArgumentNullException("archiveTargetFile", "The target archive file path should not be null");
            }
            if (string.IsNullOrEmpty(mainPackageFolder))
            {
                throw new ArgumentNullException("mainPackageFolder", "The target folder of main package should not be null");
            }
            if (!Directory.Exists(mainPackageFolder))
            {
                throw new ArgumentException("The target folder of main package does not exists", "mainPackageFolder");
            }
        }

        private static void CheckArgumentsForExtractDevicePackage(string devicePackagePath, string targetRootFolder)
        {
            if (string.IsNullOrEmpty(devicePackagePath))
            {
                throw new ArgumentNullException("devicePackagePath","The path of archived file which to be extract should not be null");
            }
            if (string.IsNullOrEmpty(targetRootFolder))
            {
                throw new ArgumentNullException("targetRootFolder", "The path of target extract folder should not be null");
            }
            if (string.IsNullOrEmpty(devicePackagePath))
            {
                throw new ArgumentException("The path of target extract folder does not exists", "targetRootFolder");
            }
        }

        private static void CreateEntryforAdditionalFiles(IEnumerable<FileInfo> additionalFiles, ZipArchive zipArchive, ArchiveInfo archiveInfo)
        {
            foreach (var file in additionalFiles)
            {
                var fileFullName = file.FullName;
                var entryName = string.Format("{0}\\{1}", AdditionalFilesFolder, file.Name);
                zipArchive.CreateEntryFromFile(fileFullName, entryName);
                archiveInfo.AdditionalFiles.Add(entryName);
            }
        }

        private static void CreateEntryforMainPackage(string mainPackageFolder, string setupExecutablePath, ArchiveInfo archiveInfo, ZipArchive zipArchive)
        {
            // Names come back relative to the main folder: C:\pkg\sub\a.dll becomes sub\a.dll and
            // then the entry PackageFiles\sub\a.dll.
            var files = BrowseAllFiles(mainPackageFolder);
            foreach (var file in files)
            {
                var fileFullName = Path.Combine(mainPackageFolder, file);
                var entryName = string.Format("{0}\\{1}", PackageFolder, file);
                // An exact, case-sensitive string comparison against the rebuilt path, so the
                // setup path must be written as the main folder joined with the relative name; if
                // no file matches, SetupExecutable stays unset.
                if (!string.IsNullOrEmpty(setupExecutablePath) && fileFullName == setupExecutablePath)
                {
                    archiveInfo.SetupExecutable = entryName;
                }

                archiveInfo.Files.Add(entryName);



                zipArchive.CreateEntryFromFile(fileFullName, entryName);
            }
        }

        private static IEnumerable<string> BrowseAllFiles(string directory)
        {

            var allFiles = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
            // Strips the folder plus a backslash from each found path; ToList makes the directory
            // listing happen once, here.
            return allFiles.Select(file => file.Replace(directory + "\\", string.Empty)).ToList();
        }
    }
}
