/*
 * Keeps an XML index of downloaded packages in the user's download cache folder and manages the
 * package folders listed in it. Each Package element under the DownloadedPackages root records a
 * PackageIdent, a FolderName relative to the cache folder and a PackageSize. Every public method
 * rebuilds its view from disk by loading the index file and, where it changes anything, saves it
 * again, so no index state is held between calls. ReserveSpace compares the sum of recorded sizes
 * with the configured limit and evicts the earliest-added entries to make room. Most failures are
 * logged through the logging service rather than thrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;

namespace MelmeNix.lorveZa.Integration
{
    /// <summary>
    /// Shared creation means one instance per MEF container, which is unproblematic because the
    /// only fields are the injected services.
    /// </summary>
    [Export(typeof(ILocalCacheManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LocalCacheManager : ILocalCacheManager
    {
        private readonly IFileSystem _fileSystem;

        private readonly IUserSettings _userSettings;

        /// <summary>
        /// The index file sits directly in DownloadCacheFolder beside the package folders, so Clear
        /// deletes it too.
        /// </summary>
        private const string XmlFileName = "DownloadedPackages.xml";
        private const string DownloadedPackages = "DownloadedPackages";
        private const string Package = "Package";
        private const string PackageIdent = "PackageIdent";
        private const string DownloadDate = "DownloadDate";
        private const string FolderName = "FolderName";
        private const string PackageSize = "PackageSize";
        private ILoggingService _loggingService;

        [ImportingConstructor]
        public LocalCacheManager(IFileSystem fileSystem, ILoggingService loggingService, IUserSettings userSettings)
        {
            _userSettings = userSettings;
            _fileSystem = fileSystem;
            _loggingService = loggingService;
        }

        /// <summary>
        /// Creates the folder and an empty index if needed, then appends a new Package element at
        /// the end of the root, so document order is insertion order. An entry whose PackageIdent
        /// is already present is added alongside the existing one rather than replacing it.
        /// </summary>
        public void AddDownloadCacheEntry(DownloadCacheEntry entry)
        {
            try
            {
                CreateFileIfNeeded(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));

                var node = xmlDocument.GetElementsByTagName(DownloadedPackages).Item(0);
                var newElem = xmlDocument.CreateElement(Package);
                var packageIdentAttr = xmlDocument.CreateAttribute(PackageIdent);
                packageIdentAttr.Value = entry.PackageIdent;
                var folderNameAttr = xmlDocument.CreateAttribute(FolderName);
                folderNameAttr.Value = entry.FolderName;
                var sizeAttr = xmlDocument.CreateAttribute(PackageSize);
                // Written with the invariant culture so that the long.Parse calls used when
                // reading the index see plain digits.
                sizeAttr.Value = entry.PackageSize.ToString(CultureInfo.InvariantCulture);
                newElem.Attributes.Append(packageIdentAttr);
                newElem.Attributes.Append(folderNameAttr);
                newElem.Attributes.Append(sizeAttr);
                node.AppendChild(newElem);
                xmlDocument.Save(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
            }
            catch (Exception ex) //we may do not want to break the main business logic if cache is broken
            {
                // The exception is only logged, so the caller cannot tell whether the entry was
                // recorded.
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Add a new download package metedata failed, " + ex.Message);
            }
        }

        /// <summary>
        /// Empties the cache folder but keeps the folder itself; the index file is removed as well,
        /// so later reads treat the cache as empty.
        /// </summary>
        public void Clear()
        {
            try
            {
                ClearSubFoldersAndFiles(_userSettings.DownloadCacheFolder);
            }
            catch (Exception ex) //we may do not want to break the main business logic if cache is broken
            {
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Clear the local cache failed, " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when there is no index file, when no entry matches or when reading fails.
        /// PackageIdent is matched with an ordinal, case-sensitive comparison.
        /// </summary>
        public DownloadCacheEntry GetDownloadCacheEntry(string packageIdent)
        {
            if (!_fileSystem.File.Exists(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName)))
            {
                return null;
            }

            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
                var node = xmlDocument.GetElementsByTagName(DownloadedPackages).Item(0);
                foreach (XmlNode n in node.ChildNodes)
                {
                    if (n.Attributes[PackageIdent].Value.Equals(packageIdent))
                    {
                        var folderName = n.Attributes[FolderName].Value;
                        // An entry is returned only if its folder still exists; otherwise it is
                        // removed from the index.
                        if (_fileSystem.Directory.Exists(Path.Combine(_userSettings.DownloadCacheFolder, folderName)))
                        {
                            return new DownloadCacheEntry()
                            {
                                PackageIdent = packageIdent,
                                FolderName = n.Attributes[FolderName].Value,
                                PackageSize = long.Parse(n.Attributes[PackageSize].Value)
                            };
                        }

                        // This call loads and saves the index file separately, while this loop
                        // continues over its own in-memory copy of the document.
                        RemoveDownloadCacheEntry(packageIdent);
                    }
                }
            }
            catch (Exception ex)
            {
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Clear the local cache failed, " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Sums the recorded PackageSize values rather than measuring the folders on disk. Returns
        /// 0 when there is no index file and -1 when the file cannot be loaded or any size fails to
        /// parse.
        /// </summary>
        public long GetUsedCacheSize()
        {
            if (!_fileSystem.File.Exists(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName)))
            {
                return 0;
            }

            long size = 0;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
                var node = xmlDocument.GetElementsByTagName(DownloadedPackages).Item(0);
                foreach (XmlNode n in node.ChildNodes)
                {
                    size += long.Parse(n.Attributes[PackageSize].Value);
                }
            }
            catch (Exception ex)
            {
                size = -1;
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Remove a download metadata failed, " + ex.Message);
            }

            return size;
        }

        /// <summary>
        /// Only the first entry with a matching PackageIdent is removed. The file is saved even
        /// when nothing matched.
        /// </summary>
        public void RemoveDownloadCacheEntry(string packageIdent)
        {
            if (!_fileSystem.File.Exists(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName)))
            {
                return;
            }

            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
                var node = xmlDocument.GetElementsByTagName(DownloadedPackages).Item(0);
                XmlNode deleteNode = null;
                foreach (XmlNode n in node.ChildNodes)
                {
                    if (n.Attributes[PackageIdent].Value.Equals(packageIdent))
                    {
                        deleteNode = n;
                        break;
                    }
                }

                if (deleteNode != null)
                {
                    // The package folder, where it still exists, is deleted before its index entry
                    // is removed; if deletion throws, the index is not saved and the entry remains.
                    var deleteFolder = Path.Combine(_userSettings.DownloadCacheFolder, deleteNode.Attributes[FolderName].Value);
                    if (_fileSystem.Directory.Exists(deleteFolder))
                    {
                        _fileSystem.Directory.Delete(deleteFolder, true);
                    }

                    node.RemoveChild(deleteNode);
                }

                xmlDocument.Save(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
            }
            catch (Exception ex)
            {
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Remove a download metadata failed, " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false at once when the request exceeds the whole limit. Otherwise it evicts
        /// entries until the request fits, returning true, or returns false if loading or deleting
        /// fails.
        /// </summary>
        public bool ReserveSpace(long size)
        {
            if (size > _userSettings.DownloadCacheFolderSize)
            {
                return false;
            }

            // Strictly greater: when the free space exactly equals the request, the method still
            // goes on to evict entries.
            if (_userSettings.DownloadCacheFolderSize - GetUsedCacheSize() > size)
            {
                return true;
            }

            // Example: limit 100, used 80, request 30 gives leftSize 20 and cleanSize 10. With
            // recorded sizes 5, 8 and 40, the loop stops after 5 + 8 = 13 > 10 and evicts the
            // first two entries.
            var leftSize = _userSettings.DownloadCacheFolderSize - GetUsedCacheSize();
            var cleanSize = size - leftSize;
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));
                var node = xmlDocument.GetElementsByTagName(DownloadedPackages).Item(0);
                var deleteNodes = new System.Collections.Generic.List<XmlNode>();
                long currentDeleteSize = 0;
                // Entries are collected in document order, oldest addition first. If the running
                // total never exceeds cleanSize, every entry is collected.
                foreach (XmlNode n in node.ChildNodes)
                {
                    currentDeleteSize += long.Parse(n.Attributes[PackageSize].Value);
                    deleteNodes.Add(n);
                    if (currentDeleteSize > cleanSize)
                    {
                        break;
                    }
                }

                // Nodes are removed only after the scan, because removing a child while iterating
                // ChildNodes would disturb the enumeration.
                foreach (var toRemove in deleteNodes)
                {
                    var deleteFolder = Path.Combine(_userSettings.DownloadCacheFolder, toRemove.Attributes[FolderName].Value);
                    if (_fileSystem.Directory.Exists(deleteFolder))
                    {
                        _fileSystem.Directory.Delete(deleteFolder, true);
                    }

                    node.RemoveChild(toRemove);
                }

                xmlDocument.Save(Path.Combine(_userSettings.DownloadCacheFolder, XmlFileName));

                return true;
            }
            catch (Exception ex)
            {
                _loggingService.ErrorLogEvent(string.Empty, "LocalCacheManager", "Reserve space failed, " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Only stores the new limit; entries already over it stay until ReserveSpace evicts them.
        /// </summary>
        public void SetCacheSize(long size)
        {
            _userSettings.DownloadCacheFolderSize = size;
        }

        /// <summary>
        /// Directory contents are listed through System.IO.DirectoryInfo, while deletion goes
        /// through the injected file system.
        /// </summary>
        private void ClearSubFoldersAndFiles(string path)
        {
            var dataFolder = new DirectoryInfo(path);
            foreach (var file in dataFolder.GetFiles())
            {
                _fileSystem.File.Delete(file.FullName);
            }

            foreach (var subfolder in dataFolder.GetDirectories())
            {
                ClearSubFoldersAndFiles(subfolder.FullName);
                // This delete is non-recursive, so the subfolder must already have been emptied by
                // the call above.
                _fileSystem.Directory.Delete(subfolder.FullName);
            }
        }

        /// <summary>
        /// Ensures the cache folder exists and, if the index is missing, writes a standalone UTF-8
        /// document with an empty DownloadedPackages root. Later lookups rely on that root being
        /// present when they call Item(0).
        /// </summary>
        private void CreateFileIfNeeded(string filePath)
        {
            if (!_fileSystem.Directory.Exists(_userSettings.DownloadCacheFolder))
            {
                _fileSystem.Directory.CreateDirectory(_userSettings.DownloadCacheFolder);
            }

            if (!_fileSystem.File.Exists(filePath))
            {
                using (var xmlWriter = new XmlTextWriter(filePath, System.Text.Encoding.UTF8))
                {
                    xmlWriter.WriteStartDocument(true);
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.Indentation = 2;
                    xmlWriter.WriteStartElement(DownloadedPackages);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Close();
                }
            }
        }
    }
}
