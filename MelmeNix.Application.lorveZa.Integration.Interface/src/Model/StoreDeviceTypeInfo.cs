/*
 * Pairs a device type found in the store with the repository entry it came from and a string key.
 * The key, device type and entry are fixed at construction.
 */
using lorveZa.Model.Device;
using lorveZa.Model.Repository;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class StoreDeviceTypeInfo
    {
        #region Public Constructors

        public StoreDeviceTypeInfo(string key, DeviceType deviceType, RepositoryEntryItem repositoryEntryItem)
        {
            RepositoryEntryItem = repositoryEntryItem;
            DeviceType = deviceType;
            Key = key;
        }

        #endregion Public Constructors

        #region Public Properties

        public DeviceType DeviceType { get; private set; }

        /// <summary>
        /// The only settable member; the constructor leaves it null until a caller assigns it.
        /// </summary>
        public DtmInfo DtmInfo { get; set; }

        public string Key { get; private set; }

        public RepositoryEntryItem RepositoryEntryItem { get; private set; }

        #endregion Public Properties
    }
}
