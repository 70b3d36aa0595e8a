using System.Windows.Media;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    /// <summary>
    /// One row of the device assignment grid, linking a catalog entry to its hardware and device
    /// type.
    /// </summary>
    public class DeviceAssignmentItem
    {
        // User defined parameter
        public object Tag { get; set; }

        // Actual value from the Models catalog
        public string DeviceCatalog { get; set; }

        // Assigned DeviceModel
        public string Hardware { get; set; }

        // Shortname of the DeviceType that uses this item's associated hardware
        public string DeviceType { get; set; }

        // Color of the text: gray to indicate that there is no application created for this DeviceModel instance
        public Brush NoApplicationGray { get; set; }
    }
}
