/*
 * Picks the IDbFile implementation for a project path: paths on a local fixed drive get
 * LocalDbFile. Everything else gets RemoteDbFile, including UNC shares, mapped network drives,
 * removable drives and paths that the Uri constructor rejects, such as relative ones.
 */
using System;
using System.Linq;
using System.IO;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation
{
    static class DbFileFactory
    {
        public static IDbFile CreateDbFileOperation(string path)
        {
            // Null gives ArgumentNullException and empty gives ArgumentException; both checks come
            // before any file system call.
            if (String.IsNullOrEmpty(path))
            {
                if (path == null)
                {
                    throw new ArgumentNullException(nameof(path));
                }

#pragma warning disable CA2208
                throw new ArgumentException(nameof(path));
#pragma warning restore CA2208
            }

            return IsInLocalDrive(path) ? new LocalDbFile(path) : (IDbFile)new RemoteDbFile(path);
        }

        private static bool IsInLocalDrive(string path)
        {
            Uri uri;

            try
            {
                uri = new Uri(path);
            }
            catch (Exception)
            {
                return false;
            }

            // A UNC path such as \\host\share\p.db parses but is still treated as remote.
            if (uri.IsUnc)
            {
                return false;
            }

            string driveName = Path.GetPathRoot(path);

            if (string.IsNullOrEmpty(driveName))
            {
                return false;
            }

            // Path.GetPathRoot of C:\data\p.db is C:\, which matches a fixed drive's Name ignoring
            // case; a removable or network drive letter fails the DriveType.Fixed test.
            return DriveInfo.GetDrives().Any(d => DriveMatch(d, driveName));
        }

        private static bool DriveMatch(DriveInfo info, string name)
        {
            return info.DriveType == DriveType.Fixed &&
                   string.Compare(name, info.Name, StringComparison.CurrentCultureIgnoreCase) == 0;
        }
    }
}
