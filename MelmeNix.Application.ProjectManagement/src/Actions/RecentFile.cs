/*
 * Exposes a recent project path as its full path, file name and folder, all read from a FileInfo
 * built once in the constructor.
 */
using System.ComponentModel.Composition;
using System.IO;
using MelmeNix.Application.Services;
using MelmeNix.Application.FoundationObjects.Actions;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    public class RecentFile : IRecentFile
    {
        private readonly FileInfo _recentFile;


        /// <summary>
        /// FileInfo throws for a null or empty path. For C:\Work\plant.prj, FileName gives
        /// plant.prj and FilePath gives C:\Work.
        /// </summary>
        public RecentFile( string filePath )
        {
            _recentFile = new FileInfo(filePath);
        }

        #region IRecentFile Members

        public string FileFullName
        {
            get
            {
                return _recentFile.FullName;
            }
        }

        public string FileName
        {
            get
            {
                return _recentFile.Name;
            }
        }

        public string FilePath
        {
            get
            {
                return _recentFile.DirectoryName;
            }
        }
        #endregion
    }
}
