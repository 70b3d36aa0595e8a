using System;
using System.IO;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// Folders the runtime resolves relative paths against.
    /// </summary>
    public enum BaseFolder
    {
        /// <summary>
        /// The folder of the program's binaries.
        /// </summary>
        Bin
    }

    public interface IPathService
    {
        /// <summary>
        /// A rooted path is returned as it is; a relative one is taken below the base folder.
        /// </summary>
        string ToAbsolute (string path, BaseFolder baseFolder);
    }

    public sealed class PathService : IPathService
    {
        public string ToAbsolute (string path, BaseFolder baseFolder)
        {
            path = path.Trim ().Replace ('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted (path) ? path : Path.GetFullPath (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, path));
        }
    }
}
