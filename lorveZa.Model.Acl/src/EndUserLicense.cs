/*
 * Describes a license tier: its name, its price, its download, sharing and storage limits, its
 * sharing privilege and the level it grants.
 */
namespace lorveZa.Model.Acl
{
    public class EndUserLicense
    {
        public int Id { get; set; }

        public string LicenseName { get; set; }

        public long DownloadingLimit { get; set; }

        public int SharingLimit { get; set; }

        public long StoragingLimit { get; set; }

        public double Price { get; set; }

        public SharingPriviledge SharingPriviledge { get; set; }

        public LicenseLevel LicenseLevel { get; set; }
    }
}
