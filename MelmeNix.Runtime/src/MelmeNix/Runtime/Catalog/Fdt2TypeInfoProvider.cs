/*
 * Wraps one device type reported by an FDT 2 DTM so the catalogue can use it through
 * ITypeInfoProviderFdt2. The constructor stores the DTM paths, the DTM class name and the two info
 * objects. Every other property reads DeviceTypeInfo or DtmInfo again on each access, so nothing
 * is cached. The protocol lists are built by filtering the device type's bus categories by
 * communication direction.
 */
using System;
using System.Globalization;
using System.Linq;
using Fdt;
using Fdt.Dtm;

namespace MelmeNix.Runtime.Catalog
{
    /// <summary>
    /// A device type of an FDT 2 DTM: the DTM class that handles it and the device type
    /// information the DTM gave.
    /// </summary>
    public sealed class Fdt2TypeInfoProvider : ITypeInfoProviderFdt2
    {
        public Fdt2TypeInfoProvider (string dtmRootPath, string dtmAssemblyPath, string dtmClassName, DtmInfo dtmInfo, DeviceTypeInfo deviceTypeInfo, Version fdtVersion)
        {
            this.DtmRootPath = dtmRootPath;
            this.DtmAssemblyPath = dtmAssemblyPath;
            // The class name is kept as DtmInitData, and Identifier later joins it with the device
            // type's ID.
            this.DtmInitData = dtmClassName;
            this.DtmInfo = dtmInfo;
            this.DeviceTypeInfo = deviceTypeInfo;
            // A null version falls back to FdtVersion2. System.Version reports Build as -1 when
            // only major and minor were given, so Math.Max raises it to 0. For example, Version
            // "2.1" becomes FDTVersion 2.1.0.
            this.SupportedFDTVersion = fdtVersion == null
                ? FDTVersion.FdtVersion2
                : new FDTVersion (fdtVersion.Major, fdtVersion.Minor, Math.Max (fdtVersion.Build, 0));
        }

        /// <summary>
        /// The file of the DTM's assembly.
        /// </summary>
        public string DtmAssemblyPath { get; private set; }

        public string DtmRootPath { get; private set; }

        /// <summary>
        /// The full name of the DTM class.
        /// </summary>
        public string DtmInitData { get; private set; }

        public DtmInfo DtmInfo { get; private set; }

        public DeviceTypeInfo DeviceTypeInfo { get; private set; }

        /// <summary>
        /// The device type Guid is converted on every read. A null DeviceTypeInfo makes this
        /// property and all the others that read it throw.
        /// </summary>
        public string ID
        {
            get { return GuidConverter.GuidToString (this.DeviceTypeInfo.Id); }
        }

        /// <summary>
        /// Joins the DTM class name, a slash and the device type ID. The same device type Guid
        /// exposed by two different DTM classes therefore gives two distinct identifiers.
        /// </summary>
        public string Identifier
        {
            get { return this.DtmInitData + "/" + this.ID; }
        }

        public string Name
        {
            get { return this.DeviceTypeInfo.Name; }
        }

        public string Vendor
        {
            get { return this.DeviceTypeInfo.Vendor; }
        }

        public string Version
        {
            get { return this.DeviceTypeInfo.Version; }
        }

        public string Date
        {
            // FDT 2 device types carry no date here, so this is always the empty string.
            get { return string.Empty; }
        }

        public string Descriptor
        {
            // Uses the DTM's name when DtmInfo was given, and falls back to the device type's own
            // Name when it is null.
            get { return this.DtmInfo == null ? this.Name : this.DtmInfo.Name; }
        }

        public DtmCategory DTMType
        {
            get { return this.DeviceTypeInfo.Category; }
        }

        public FDTVersion SupportedFDTVersion { get; private set; }

        /// <summary>
        /// The protocols the device is reached by (its device interface).
        /// </summary>
        public BusProtocol [ ] RequiredProtocols
        {
            get { return this.Protocols (BusCategory.CategoryType.DeviceInterface); }
        }

        /// <summary>
        /// The protocols the DTM offers its children (its communication interface).
        /// </summary>
        public BusProtocol [ ] SupportedProtocols
        {
            get { return this.Protocols (BusCategory.CategoryType.CommunicationInterface); }
        }

        public string [ ] Classifications
        {
            get
            {
                // A null classification list gives an empty array instead of null. Otherwise each
                // entry contributes the ToString of its Id, in list order.
                return this.DeviceTypeInfo.DeviceClassifications == null
                    ? new string [ 0 ]
                    : this.DeviceTypeInfo.DeviceClassifications.Select (c => c.Id.ToString ()).ToArray ();
            }
        }

        public DatasetFormat CurrentDataSetFormat
        {
            get { return null; }
        }

        public override string ToString ()
        {
            // Uses the invariant culture so the text does not depend on the current thread's
            // culture, e.g. "Name (Vendor)".
            return string.Format (CultureInfo.InvariantCulture, "{0} ({1})", this.Name, this.Vendor);
        }

        /// <summary>
        /// Builds a new array on every call, wrapping each bus category whose CommunicationType
        /// matches in a new BusProtocol. Null BusCategories gives an empty array, and a device type
        /// with no matching category also gives an empty array.
        /// </summary>
        private BusProtocol [ ] Protocols (BusCategory.CategoryType categoryType)
        {
            if (this.DeviceTypeInfo.BusCategories == null)
            {
                return new BusProtocol [ 0 ];
            }

            return this.DeviceTypeInfo.BusCategories
                .Where (category => category.CommunicationType == categoryType)
                .Select (category => new BusProtocol (category))
                .ToArray ();
        }
    }
}
