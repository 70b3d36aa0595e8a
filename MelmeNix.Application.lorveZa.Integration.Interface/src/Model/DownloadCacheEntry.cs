/*
 * Records one cached download: the package identifier it is found by, its folder name and its
 * size.
 */
namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class DownloadCacheEntry
    {
        #region Public Properties

        public string FolderName { get; set; }

        public string PackageIdent { get; set; }

        public long PackageSize { get; set; }

        #endregion Public Properties
    }
}
