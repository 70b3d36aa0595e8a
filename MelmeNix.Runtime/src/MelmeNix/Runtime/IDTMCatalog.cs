using System;
using System.Collections.Generic;
using System.Drawing;
using Fdt;
using Fdt.Dtm;
using Fdt.Interfaces;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The catalogue of installed DTMs and the device types they bring.
    /// </summary>
    public interface IDTMCatalog : IDisposable
    {
        IDtmCatalogEvents Events { get; }

        /// <summary>
        /// The catalogue's content as XML.
        /// </summary>
        string DTMCatalogData { get; }

        /// <summary>
        /// True when the installed DTMs differ from those in the catalogue.
        /// </summary>
        bool DTMInstallationChanged { get; }

        /// <summary>
        /// Searches the installed DTMs again and rebuilds the catalogue.
        /// </summary>
        void Update ();

        void StopUpdate ();

        void Save ();

        IDeviceTypeInfoEntry [ ] DeviceTypeQuery (string filterExpression, string sort);

        IDeviceTypeInfoEntry [ ] DeviceTypeByProtocolQuery (BusCategory protocol);

        IDeviceTypeInfoEntry [ ] DeviceTypesMatchingDeviceIdentQuery (string filterExpression, string sort);

        /// <summary>
        /// The catalogue's FDT 1.2 identifications a device found by an FDT 1.2 scan matches.
        /// </summary>
        MatchingDeviceResult [ ] DeviceTypesMatchingDeviceIdentQuery (Fdt.Dtm.Network.IScanIdentificationInfo scanIdentificationInfo, bool doesSupportSubTopologyInterface);

        IProtocolEntry [ ] ProtocolQuery (string filterExpression, string sort);

        IDtmInfoEntry [ ] DTMInfoQuery (string filterExpression, string sort);

        IDtmTypeEntry [ ] DTMTypeQuery (string filterExpression, string sort);

        IDtmVendorEntry [ ] DTMVendorQuery (string filterExpression, string sort);

        IDeviceVendorEntry [ ] DeviceVendorQuery (string filterExpression, string sort);

        IDeviceClassificationEntry [ ] DeviceClassificationQuery (string filterExpression, string sort);

        IDeviceIdentificationEntry [ ] DeviceIdentificationQuery (string filterExpression, string sort);
    }

    public interface IDTMCatalogue : IDTMCatalog
    {
    }

    public interface IDtmCatalogEvents
    {
        event FoundDtmDeviceTypesEventHandler BeforeUpdated;

        event CatalogChangedEventHandler Changed;

        event CatalogDisposedEventHandler Disposed;

        event DTMErrorEventHandler DtmError;

        event FoundDtmEventHandler FoundDtm;

        event FoundDtmLoadedEventHandler FoundDtmLoaded;

        event ProgressEventHandler Progress;

        event CatalogUpdatedEventHandler Updated;
    }

    /// <summary>
    /// What every catalogue entry has.
    /// </summary>
    public interface ICatalogEntry
    {
        string Id { get; }

        string IdVersion { get; }

        string Name { get; }

        string Description { get; }

        IDtmVendorEntry Vendor { get; }

        string Version { get; }

        string Date { get; }

        string FdtVersion { get; }

        DtmCategory DTMType { get; }

        string FDTXml { get; }
    }

    public interface IDtmVendorEntry
    {
        string Name { get; }
    }

    public interface IDeviceVendorEntry : IDtmVendorEntry
    {
    }

    /// <summary>
    /// An installed DTM.
    /// </summary>
    public interface IDtmInfoEntry : ICatalogEntry
    {
        string DtmTypeId { get; }

        string DtmRootPath { get; }

        string DtmInitData { get; }

        IDeviceTypeInfoEntry [ ] DeviceTypes { get; }
    }

    public interface IDtmInfoEntryFdt1 : IDtmInfoEntry
    {
        string ProgId { get; }
    }

    public interface IDtmInfoEntryFdt3 : IDtmInfoEntry
    {
        DtmInfo DtmInfoFdt3 { get; }

        DynamicClassReference DtmRefFdt3 { get; }
    }

    public interface IDtmTypeEntry
    {
        DtmCategory Type { get; }

        IDeviceTypeInfoEntry [ ] DeviceTypes { get; }
    }

    /// <summary>
    /// A device type of an installed DTM.
    /// </summary>
    public interface IDeviceTypeInfoEntry : ICatalogEntry
    {
        IDtmInfoEntry DTM { get; }

        IDeviceClassificationEntry [ ] Classifications { get; }

        IDeviceIdentificationEntry [ ] DeviceIdentifications { get; }

        IDtmTypeEntry Type { get; }

        IProtocolEntry [ ] RequiredProtocols { get; }

        IProtocolEntry [ ] SupportedProtocols { get; }

        ILanguageEntry [ ] SupportedLanguages { get; }

        IDataSetFormatEntry CurrentDataSetFormatInfo { get; }

        ISupportedDataSetFormatEntry [ ] SupportedDataSetFormatInfos { get; }

        /// <summary>
        /// The device type as the runtime creates DTM instances of it.
        /// </summary>
        ITypeInfoProvider TypeInfo { get; }
    }

    public interface IDeviceClassificationEntry
    {
        string Domain { get; }

        string Classification { get; }
    }

    /// <summary>
    /// An identification a device type answers to on a protocol.
    /// </summary>
    public interface IDeviceIdentificationEntry : ICatalogEntry
    {
        /// <summary>
        /// The device type this identification belongs to.
        /// </summary>
        IDeviceTypeInfoEntry DeviceTypes { get; }

        IdentAttribute ProtocolID { get; }

        IdentAttribute ManufacturerId { get; }

        IdentAttribute DeviceTypeId { get; }

        IdentAttribute BusProtocolVersion { get; }

        IdentAttribute ProtocolIdentificationProfile { get; }

        IdentAttribute SoftwareRevision { get; }

        IdentAttribute HardwareRevision { get; }

        IdentAttribute [ ] CustomIdentAttributes { get; }

        IdentAttribute [ ] RegexAttributes { get; }

        string SubDeviceType { get; }

        string FDTXmlType { get; }

        string FdtXml { get; }

        bool SupportsFdt1Versions { get; }

        IdentAttribute SupportLevel { get; }
    }

    /// <summary>
    /// A bus protocol known to the catalogue.
    /// </summary>
    public interface IProtocolEntry : ICatalogEntry
    {
        Guid ProtocolId { get; }

        IDeviceTypeInfoEntry [ ] DevicesRequiringProtocol { get; }
    }

    /// <summary>
    /// One identification attribute of a device (name and value).
    /// </summary>
    public class IdentAttribute
    {
        public IdentAttribute (string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public override string ToString ()
        {
            return this.Value;
        }

        /// <summary>
        /// True when the scanned attribute has this attribute's value (letter case aside).
        /// </summary>
        public virtual bool Match (SimpleIdentAttribute scannedAttribute)
        {
            return scannedAttribute != null && string.Equals ((this.Value ?? string.Empty).Trim (), (scannedAttribute.Value ?? string.Empty).Trim (), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Devices a scan found, matched to catalogue device types.
    /// </summary>
    public class MatchingDeviceResult
    {
        private readonly List<IDeviceTypeInfoEntry> m_deviceTypes = new List<IDeviceTypeInfoEntry> ();

        public IDeviceTypeInfoEntry this [ int index ]
        {
            get { return this.m_deviceTypes [ index ]; }
        }

        public int Count
        {
            get { return this.m_deviceTypes.Count; }
        }

        public void Add (IDeviceTypeInfoEntry deviceType)
        {
            this.m_deviceTypes.Add (deviceType);
        }
    }

    /// <summary>
    /// The device type a DTM instance is created from and runs as.
    /// </summary>
    public interface ITypeInfoProvider
    {
        string ID { get; }

        /// <summary>
        /// Key of the device type across catalogue updates.
        /// </summary>
        string Identifier { get; }

        string Name { get; }

        string Vendor { get; }

        string Version { get; }

        string Date { get; }

        string Descriptor { get; }

        DtmCategory DTMType { get; }

        FDTVersion SupportedFDTVersion { get; }

        BusProtocol [ ] RequiredProtocols { get; }

        BusProtocol [ ] SupportedProtocols { get; }

        string [ ] Classifications { get; }

        DatasetFormat CurrentDataSetFormat { get; }
    }

    public interface ITypeInfoProviderFdt1 : ITypeInfoProvider
    {
        string DtmProgId { get; }

        Icon DeviceIcon { get; }
    }

    public interface ITypeInfoProviderFdt2 : ITypeInfoProvider
    {
        DeviceTypeInfo DeviceTypeInfo { get; }

        string DtmRootPath { get; }

        string DtmInitData { get; }
    }
}
