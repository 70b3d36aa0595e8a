/*
 * IDbFile for paths that are not on a local fixed drive. It keeps a FileStream on the remote file
 * open for the whole session, so that stream's share mode decides what other processes may do. The
 * database runs on a local temp copy through an InnerDbFile. OpenFile copies remote to temp
 * through the stream, SaveFile writes the temp file back over the remote one, and Dispose releases
 * the stream and deletes the copy.
 */
using System;
using System.IO;
using MelmeNix.Runtime;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation
{
    class RemoteDbFile : IDbFile
    {
        private readonly string _remoteFile;
        private readonly string _tempPath;
        /// <summary>
        /// Open from CreateNew or OpenFile until Dispose; SaveFile writes through it, so a save
        /// needs ReadWrite access.
        /// </summary>
        private FileStream _remoteStream;

        public RemoteDbFile(string remoteFile)
        {
            this._remoteFile = remoteFile;
            this._tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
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
            if (_innerDbFile != null)
            {
                throw new InvalidOperationException("The DbFile was already opened.");
            }

            // FileMode.Create creates the remote file or truncates it to zero length; the new
            // database is built at the temp path and reaches the remote file only on SaveFile.
            _remoteStream = new FileStream(this._remoteFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            _innerDbFile = new InnerDbFile(_tempPath);
            _innerDbFile.CreateNew();
        }

        public bool OpenFile(DataAccessModeEnum dataAccessMode, string tempDbDirectory)
        {
            if (_innerDbFile != null)
            {
                throw new InvalidOperationException("The DbFile was already opened.");
            }

            // ReadOnly mode opens with read access and FileShare.ReadWrite, leaving others free to
            // write. Otherwise it opens with ReadWrite access and FileShare.Read, so other
            // processes can read but not write during the session.
            _remoteStream = dataAccessMode == DataAccessModeEnum.ReadOnly
                            ? new FileStream(this._remoteFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                            : new FileStream(this._remoteFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);

            // The copy runs after the stream is opened. It reads through that stream, so the share
            // modes above do not block it.
            LoadRemoteFileToLocal();

            _innerDbFile = new InnerDbFile(this._tempPath);
            return _innerDbFile.OpenFile(dataAccessMode, tempDbDirectory);
        }

        public void SaveFile()
        {
            if (_innerDbFile == null)
            {
                throw new InvalidOperationException("Not DbFile opened.");
            }

            _innerDbFile.SaveFile();

            // Runs after the inner save so the temp file holds the latest data; in ReadOnly mode
            // the stream is not writable and FileStream.Write throws NotSupportedException.
            StoreLocalFileToRemote();
        }

        public ProjectFileState GetProjectFileState(string tempDbDirectory)
        {
            using (InnerDbFile innerDbFile = new InnerDbFile(_remoteFile))
            {
                return innerDbFile.GetProjectFileState(tempDbDirectory);
            }
        }

        #endregion
        #region private

        private void LoadRemoteFileToLocal()
        {
            // Rewinds first so the copy always starts at offset 0; FileMode.Create overwrites any
            // stale temp content.
            _remoteStream.Seek(0, SeekOrigin.Begin);
            using (FileStream localStream = new FileStream(this._tempPath, FileMode.Create, FileAccess.Write))
            {
                _remoteStream.CopyTo(localStream);
            }
        }

        private void StoreLocalFileToRemote()
        {
            // FileShare.ReadWrite because the inner connection was reopened by SaveFile and may
            // still hold the temp file.
            using (FileStream localStream = new FileStream(_tempPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Files larger than Int32.MaxValue bytes make Convert.ToInt32 throw
                // OverflowException.
                int length = Convert.ToInt32(localStream.Length);
                Byte[] fileData = new Byte[length];
                localStream.Read(fileData, 0, length);
                // SetLength trims leftovers: writing an 8 KB temp file over a 10 KB remote file
                // leaves exactly 8 KB.
                _remoteStream.SetLength(length);
                _remoteStream.Seek(0, SeekOrigin.Begin);
                _remoteStream.Write(fileData, 0, length);
                _remoteStream.Flush();
            }

        }
        #endregion

        private InnerDbFile _innerDbFile;

        #region IDisposable Support

        /// <summary>
        /// Order matters: inner connection first, then the remote stream, which releases its share
        /// lock, then the temp file.
        /// </summary>
        public void Dispose()
        {
            if (_innerDbFile != null)
            {
                _innerDbFile.Dispose();
                _innerDbFile = null;
            }

            if (_remoteStream != null)
            {
                _remoteStream.Dispose();
                _remoteStream = null;
            }

            if (File.Exists(this._tempPath))
            {
                File.SetAttributes(this._tempPath, File.GetAttributes(this._tempPath) & ~FileAttributes.ReadOnly); // Remove possibly set read-only flag to enable file removal.
                File.Delete(this._tempPath);
            }
        }

        #endregion
    }
}
