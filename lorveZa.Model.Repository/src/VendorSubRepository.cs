/*
 * Vendor folder below a vendor repository: it is flagged as a vendor item and links back to its
 * root VendorRepository, which can be lazy-loaded.
 */
namespace lorveZa.Model.Repository
{
    public class VendorSubRepository:RepositoryFolderItem
    {
        public VendorSubRepository()
        {
            this.IsVendorItem = true;
        }

        private VendorRepository _vendorrepository;
        public virtual VendorRepository RootRepository { get => _vendorrepository; set => _vendorrepository = value; }
    }
}
