/*
 * Repository leaf that pairs one device package with the name of its stored blob file; the package
 * is virtual so Entity Framework proxies can lazy-load it.
 */
using lorveZa.Model.Device;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Repository
{
    public class RepositoryEntryItem : RepositoryBaseItem
    {
        private DevicePackage _devicePackage;
        public virtual DevicePackage DevicePackage { get=>_devicePackage; set=>_devicePackage=value; }

        private string _blobStorageFileName;
        public String BlobStorageFileName { get => _blobStorageFileName; set => _blobStorageFileName = value; }
    }
}
