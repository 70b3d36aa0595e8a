/*
 * IDbFile for projects on a local fixed drive; it keeps one InnerDbFile for the session, which
 * holds the connection. New projects and writable opens work on the original file. Read-only opens
 * work on a copy in the temp folder, so the original is only read during the copy. State probing
 * uses a separate throwaway InnerDbFile.
 */
using System;
using System.IO;
using MelmeNix.Runtime;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation
{
    class LocalDbFile : IDbFile
    {
        private readonly string _filePath;
        /// <summary>
        /// Random name chosen at construction; used only by read-only opens and deleted by Dispose.
        /// </summary>
        private readonly string _tempPath;

        public LocalDbFile(string filePath)
        {
            this._filePath = filePath;
            _tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        #region IDbFile Member

        public IDataManager DbConnection
        {
            get
            {
                if (_innerDbFile == null)
                {
                    throw new InvalidOperationException("No existing connection, please create or open a project first.");
                }

                return _innerDbFile.DbConnection;
            }
        }

        public void CreateNew()
        {
            // Only one CreateNew or OpenFile per instance until Dispose clears _innerDbFile.
            if (_innerDbFile != null)
            {
                throw new InvalidOperationException("The DbFile was already opened.");
            }

            _innerDbFile = new InnerDbFile(this._filePath);
            _innerDbFile.CreateNew();
        }

        public bool OpenFile(DataAccessModeEnum dataAccessMode, string tempDbDirectory)
        {
            if (_innerDbFile != null)
            {
                throw new InvalidOperationException("The DbFile was already opened.");
            }

            if (dataAccessMode == DataAccessModeEnum.ReadOnly)
            {
                File.Copy(this._filePath, _tempPath, true);
                _innerDbFile = new InnerDbFile(_tempPath);
            }
            else
            {
                _innerDbFile = new InnerDbFile(this._filePath);
            }

            return _innerDbFile.OpenFile(dataAccessMode, tempDbDirectory);
        }

        public void SaveFile()
        {
            _innerDbFile.SaveFile();
        }


        /// <summary>
        /// Independent of _innerDbFile, so it can run before or during a session; any temp copy the
        /// probe makes is removed when the throwaway instance is disposed.
        /// </summary>
        public ProjectFileState GetProjectFileState(string tempDbDirectory)
        {
            using (InnerDbFile innerDbFile = new InnerDbFile(_filePath))
            {
                return innerDbFile.GetProjectFileState(tempDbDirectory);
            }
        }

        #endregion

        private InnerDbFile _innerDbFile;

        #region IDisposable Support

        public void Dispose()
        {
            // The inner file is disposed first so its connection on the temp copy is closed before
            // the copy is deleted.
            if (_innerDbFile != null)
            {
                _innerDbFile.Dispose();
                _innerDbFile = null;
            }

            if (File.Exists(this._tempPath))
            {
                var tempFileInfo = new FileInfo(this._tempPath);
                if (tempFileInfo.IsReadOnly)
                {
                    File.SetAttributes(this._tempPath, FileAttributes.Normal);
                }
                tempFileInfo.Delete();
            }
        }

        #endregion
    }
}
