namespace Callalor.DDP.BaseUtils.FileUserRights
{
    using System.IO;

    /// <summary>
    /// Tells whether the user may save a file or save into a directory.
    /// </summary>
    public class FileUserRights
    {
        private readonly string _path;
        private readonly bool _isDirectory;

        /// <summary>
        /// Describes the rights on a file or directory.
        /// </summary>
        /// <param name="path">The path of the file or directory.</param>
        /// <param name="isDirectory">True if the path names a directory.</param>
        public FileUserRights(string path, bool isDirectory)
        {
            _path = path;
            _isDirectory = isDirectory;
        }

        /// <summary>
        /// Gets whether the file may be written (or a file written into the directory).
        /// </summary>
        public bool CanSaveFile
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    return false;
                }
                if (_isDirectory)
                {
                    return Directory.Exists(_path) && (new DirectoryInfo(_path).Attributes & FileAttributes.ReadOnly) == 0;
                }
                if (File.Exists(_path))
                {
                    return (File.GetAttributes(_path) & FileAttributes.ReadOnly) == 0;
                }
                string directory = Path.GetDirectoryName(Path.GetFullPath(_path));
                return Directory.Exists(directory);
            }
        }
    }
}
