using System.IO;
using MelmeNix.Runtime.Callbacks;

namespace SydaRio.FdtContainer.DbAdapter
{
    /// <summary>
    /// The DTM catalog, kept in its file at the adapter's catalog location.
    /// </summary>
    internal class DTMCatalogRecord2 : DBRecord2, IDTMCatalogRecord2
    {
        private readonly string _catalogFile;

        public DTMCatalogRecord2(string catalogFile)
        {
            _catalogFile = catalogFile;
        }

        /// <summary>
        /// The saved catalog; null when none has been saved.
        /// </summary>
        public string Load()
        {
            return File.Exists(_catalogFile) ? File.ReadAllText(_catalogFile) : null;
        }

        public void Save(string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_catalogFile));
            File.WriteAllText(_catalogFile, content);
        }

        public void Dispose()
        {
        }
    }
}
