/*
 * Describes a store of DownloadCacheEntry records that are added, looked up and removed by package
 * identifier. It also has calls to clear the store, set its size, read the used size and reserve
 * space.
 */
using MelmeNix.Application.lorveZa.Integration.Interface.Model;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface ILocalCacheManager
    {
        #region Public Methods

        void AddDownloadCacheEntry(DownloadCacheEntry entry);

        void Clear();

        DownloadCacheEntry GetDownloadCacheEntry(string packageIdent);

        long GetUsedCacheSize();

        bool ReserveSpace(long size);

        void RemoveDownloadCacheEntry(string packageIdent);

        void SetCacheSize(long size);

        #endregion Public Methods
    }
}
