namespace MelmeNix.Application.ApplicationDialogs.Model
{
    /// <summary>
    /// One row of the device catalog grid; every field is copied as text from the catalog columns.
    /// </summary>
    public class DeviceCatalogItem
    {
        // User defined parameter
        public object Tag { get; set; }

        // Actual value from the Models catalog of the column DeviceName
        public string DeviceName { get; set; }

        // Actual value from the Models catalog of the column Vendor
        public string DeviceVendor { get; set; }

        // Actual value from the Models catalog of the column DeviceRevision
        public string Version { get; set; }

        // Actual value from the Models catalog of the column SupportLevel
        public string SupportLevel { get; set; }
    }
}
