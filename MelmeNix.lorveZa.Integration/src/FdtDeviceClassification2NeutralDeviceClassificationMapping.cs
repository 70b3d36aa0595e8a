namespace MelmeNix.lorveZa.Integration
{
    using NeutralDeviceClassification = global::lorveZa.Model.Device.Fdt.DeviceClassification;
    using FdtDeviceClassification = global::Fdt.Dtm.DeviceClassification;

    /// <summary>
    /// A mapping class between Fdt device classification and Neutral device classification
    /// </summary>
    public class FdtDeviceClassification2NeutralDeviceClassificationMapping
    {
        /// <summary>
        /// The highest FDT classification id that has a neutral counterpart with the same value.
        /// </summary>
        private const int LastMappedClassificationId = 62;

        /// <summary>
        /// Gets the neutral device classification.
        /// </summary>
        /// <param name="fdtClassification">The FDT classification.</param>
        /// <returns>Returns the device classification.</returns>
        public static NeutralDeviceClassification GetNeutralDeviceClassification(string fdtClassification)
        {
            // Falls back to the default neutral value when the name does not parse or its id lies
            // outside 0 to 62.
            var clazz = default(NeutralDeviceClassification);
            FdtDeviceClassification.ClassificationId fdtCatagery;
            // Parsing ignores case, and TryParse also accepts numeric strings, so "5" maps like
            // the matching name; the range check rejects numbers beyond the mapped ids.
            if (System.Enum.TryParse(fdtClassification, true, out fdtCatagery)
                && fdtCatagery >= 0
                && (int)fdtCatagery <= LastMappedClassificationId)
            {
                // The cast relies on both enums sharing the same numeric values for ids 0 through
                // 62.
                clazz = (NeutralDeviceClassification)(int)fdtCatagery;
            }

            return clazz;
        }
    }
}
