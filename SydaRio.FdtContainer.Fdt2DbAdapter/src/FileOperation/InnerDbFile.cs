/*
 * Owns one DataManager connection on a single file path and probes whether that file can be opened
 * for writing, only for reading, or not at all. CreateNew and OpenFile build the connection that
 * DbConnection exposes, and Dispose closes it. GetProjectFileState uses short-lived DataManager
 * instances instead and needs an instance with no connection. If a read-only open fails, the probe
 * copies the file to the temp folder and redirects _filePath there; Dispose deletes that copy.
 */
using System;
using System.IO;
using MelmeNix.Runtime;
using SydaRio.FdtContainer.Fdt2DbAdapter.Database;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation
{
    class InnerDbFile : IDbFile
    {
        /// <summary>
        /// Set only by CopyAsTempFile and null otherwise; File.Exists(null) is false, so Dispose
        /// then deletes nothing.
        /// </summary>
        private string _tempPath;
        /// <summary>
        /// Not readonly: CopyAsTempFile points it at the temp copy, so a probe changes which file
        /// later calls use.
        /// </summary>
        private string _filePath;

        internal InnerDbFile(string filePath)
        {
            this._filePath = filePath;
        }

        #region IDbFile Member

        public IDataManager DbConnection
        {
            get
            {
                return _dbConnection;
            }
        }

        public void CreateNew()
        {
            _dbConnection = new DataManager(_filePath, DataAccessModeEnum.ReadWrite);
            _dbConnection.CreateNewProjectFile();
            _dbConnection.OpenConnection(null);
        }

        public bool OpenFile(DataAccessModeEnum dataAccessMode, string tempDbDirectory)
        {
            _dbConnection = new DataManager(_filePath, dataAccessMode);
            return _dbConnection.OpenConnection(tempDbDirectory);
        }

        public void SaveFile()
        {
            // The connection is disposed and then reopened on the same object with no temp
            // directory, so DbConnection returns the same reference after a save.
            _dbConnection.Dispose();
            _dbConnection.OpenConnection(null);
        }

        public ProjectFileState GetProjectFileState(string tempDbDirectory)
        {
            // A connection means CreateNew or OpenFile already ran here, and the probe below may
            // redirect _filePath.
            if (this._dbConnection != null)
            {
                throw new InvalidOperationException("Please use a new instance of this class to check the project sate.");
            }

            // The raw file-stream probe runs first; only NotExist ends the check here, while
            // Writable or ReadOnly still go through the DataManager checks.
            if (GetRemoteFileState(_filePath) == ProjectFileState.NotExist)
            {
                return ProjectFileState.NotExist;
            }

            if (CanConnectProjectUseExclusiveMode())
            {
                return ProjectFileState.Writable;
            }

            ProjectFileState fileState = ConnectProjectUseReadonlyMode(_filePath, tempDbDirectory);

            if (fileState != ProjectFileState.NotExist)
            {
                return fileState;
            }

            // Last resort: a read-only open of the original failed, so retry on a private copy in
            // the temp folder.
            CopyAsTempFile();

            return ConnectProjectUseReadonlyMode(_filePath, tempDbDirectory);
        }

        #endregion

        #region private

        private bool CanConnectProjectUseExclusiveMode()
        {
            using (DataManager dataManager = new DataManager(_filePath, DataAccessModeEnum.ReadWrite))
            {
                if (dataManager.OpenConnection(null))
                {
                    dataManager.CloseConnection();
                    return true;
                }

                return false;
            }
        }

        private ProjectFileState ConnectProjectUseReadonlyMode(string filePath, string tempDbDirectory)
        {
            using (var dataManager = new DataManager(filePath, DataAccessModeEnum.ReadOnly))
            {
                if (dataManager.OpenConnection(tempDbDirectory))
                {
                    dataManager.CloseConnection();
                    return ProjectFileState.ReadOnly;
                }
                else
                {
                    return ProjectFileState.NotExist;
                }
            }
        }

        private void CopyAsTempFile()
        {
            _tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.Copy(_filePath, _tempPath, true);
            _filePath = _tempPath;
        }

        /// <summary>
        /// A missing file throws FileNotFoundException, an IOException, on both opens and gives
        /// NotExist. A file another process has open for writing fails the first open but passes
        /// the second as ReadOnly. Other SystemExceptions, such as ArgumentException for a
        /// malformed path, are rethrown.
        /// </summary>
        private ProjectFileState GetRemoteFileState(string filePath)
        {
            try
            {
                new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read).Close();

                return ProjectFileState.Writable;
            }
            catch (System.SystemException ex)
            {
                if (ex is System.UnauthorizedAccessException || ex is System.IO.IOException)
                {
                    try
                    {
                        new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite).Close();

                        return ProjectFileState.ReadOnly;
                    }
                    catch (System.Exception)
                    {
                        return ProjectFileState.NotExist;
                    }
                }

                throw;
            }
        }
        #endregion

        /// <summary>
        /// Null until CreateNew or OpenFile and again after Dispose; GetProjectFileState relies on
        /// it being null.
        /// </summary>
        private IDataManager _dbConnection;

        #region IDisposable Support

        public void Dispose()
        {
            if (_dbConnection != null)
            {
                _dbConnection.CloseConnection();
                _dbConnection = null;
            }

            // The read-only attribute is cleared first because FileInfo.Delete cannot remove a
            // read-only file.
            if (File.Exists(_tempPath))
            {
                var tempFileInfo = new FileInfo(_tempPath);
                if (tempFileInfo.IsReadOnly)
                {
                    File.SetAttributes(_tempPath, FileAttributes.Normal);
                }
                tempFileInfo.Delete();
            }
        }

        #endregion
    }
}
