/*
 * Builds the catalogue's entry objects from a DTM class and the information it reports.
 * DtmInfoEntry eagerly creates one DeviceTypeInfoEntry per device type, each wrapping an
 * Fdt2TypeInfoProvider and pointing back to its DTM. Protocol and type entries are created each
 * time their property is read. CatalogEntry carries the common columns that the catalogue's
 * queries filter and sort on. Keep can later narrow a DTM's device types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fdt;
using Fdt.Deployment;
using Fdt.Dtm;
using Fdt.Interfaces;

namespace MelmeNix.Runtime.Catalog
{
    /// <summary>
    /// A vendor named in the catalogue.
    /// </summary>
    internal sealed class VendorEntry : IDeviceVendorEntry
    {
        public VendorEntry (string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// What the catalogue entries share.
    /// </summary>
    internal abstract class CatalogEntry : ICatalogEntry
    {
        /// <summary>
        /// Setters are protected, so only the derived entries fill these columns.
        /// </summary>
        public string Id { get; protected set; }

        public string IdVersion { get; protected set; }

        public string Name { get; protected set; }

        public string Description { get; protected set; }

        public IDtmVendorEntry Vendor { get; protected set; }

        public string Version { get; protected set; }

        public string Date { get; protected set; }

        public string FdtVersion { get; protected set; }

        public DtmCategory DTMType { get; protected set; }

        public string FDTXml { get; protected set; }
    }

    /// <summary>
    /// An installed FDT 2 DTM: its class and the device types it handles.
    /// </summary>
    internal sealed class DtmInfoEntry : CatalogEntry, IDtmInfoEntryFdt2
    {
        public DtmInfoEntry (string dtmRootPath, string assemblyPath, Type dtmClass, DtmInfo dtmInfo, FdtList<DeviceTypeInfo> deviceTypes, Version fdtVersion)
        {
            // Id, DtmTypeId and DtmInitData are all the class's full name. The catalogue saves
            // DtmInitData as the class to reload.
            this.Id = dtmClass.FullName;
            this.DtmTypeId = dtmClass.FullName;
            this.DtmInitData = dtmClass.FullName;
            this.DtmRootPath = dtmRootPath;
            this.AssemblyPath = assemblyPath;
            // GetFullPath resolves a relative assembly path against the current directory, which
            // gives the Uri constructor the absolute path it needs.
            this.DtmRefFdt2 = new DynamicClassReference
            {
                ClassName = dtmClass.FullName,
                AssemblyInfo = new Fdt.Deployment.AssemblyInfo { Name = dtmClass.Assembly.GetName ().Name, Path = new Uri (System.IO.Path.GetFullPath (assemblyPath)), Version = dtmClass.Assembly.GetName ().Version }
            };
            this.Name = dtmInfo.Name;
            // The DTM information provides no separate description, so the name is used again.
            this.Description = dtmInfo.Name;
            this.Vendor = new VendorEntry (dtmInfo.Vendor);
            this.Version = dtmInfo.Version;
            // Example: class "Ns.MyDtm" with version "1.2" gives "Ns.MyDtm/1.2".
            this.IdVersion = this.Id + "/" + dtmInfo.Version;
            this.Date = string.Empty;
            // A DTM that reports no FDT version is listed as "2.0".
            this.FdtVersion = fdtVersion == null ? "2.0" : fdtVersion.ToString ();
            this.FDTXml = string.Empty;
            // The DTM's category is that of its first device type, or Device when it has none.
            this.DTMType = deviceTypes.Count > 0 ? deviceTypes [ 0 ].Category : DtmCategory.Device;
            // Built once and fixed by ToArray, so each device type keeps one identity. The
            // catalogue relies on this when it drops device types by reference.
            this.DeviceTypes = deviceTypes
                .Select (deviceType => (IDeviceTypeInfoEntry)new DeviceTypeInfoEntry (this, new Fdt2TypeInfoProvider (dtmRootPath, assemblyPath, dtmClass.FullName, dtmInfo, deviceType, fdtVersion)))
                .ToArray ();
        }

        public string AssemblyPath { get; private set; }

        public DynamicClassReference DtmRefFdt2 { get; private set; }

        public string DtmTypeId { get; private set; }

        public string DtmRootPath { get; private set; }

        public string DtmInitData { get; private set; }

        public IDeviceTypeInfoEntry [ ] DeviceTypes { get; private set; }

        /// <summary>
        /// Keeps only these device types in the catalogue.
        /// </summary>
        internal void Keep (IEnumerable<IDeviceTypeInfoEntry> deviceTypes)
        {
            // Replaces the array and cannot be undone. Nothing checks that the entries belong to
            // this DTM.
            this.DeviceTypes = deviceTypes.ToArray ();
        }
    }

    /// <summary>
    /// A device type of an installed DTM.
    /// </summary>
    internal sealed class DeviceTypeInfoEntry : CatalogEntry, IDeviceTypeInfoEntry
    {
        private readonly Fdt2TypeInfoProvider m_typeInfo;

        public DeviceTypeInfoEntry (DtmInfoEntry dtm, Fdt2TypeInfoProvider typeInfo)
        {
            this.DTM = dtm;
            this.m_typeInfo = typeInfo;
            this.Id = typeInfo.ID;
            // Follows the same "id/version" form as the DTM entry.
            this.IdVersion = typeInfo.ID + "/" + typeInfo.Version;
            this.Name = typeInfo.Name;
            this.Description = typeInfo.Descriptor;
            this.Vendor = new VendorEntry (typeInfo.Vendor);
            this.Version = typeInfo.Version;
            this.Date = typeInfo.Date;
            // The FDT version comes from the owning DTM, not from the type information.
            this.FdtVersion = dtm.FdtVersion;
            this.DTMType = typeInfo.DTMType;
            this.FDTXml = string.Empty;
            // Every classification is given the domain "FDT".
            this.Classifications = typeInfo.Classifications.Select (c => (IDeviceClassificationEntry)new DeviceClassificationEntry ("FDT", c)).ToArray ();
        }

        public IDtmInfoEntry DTM { get; private set; }

        public IDeviceClassificationEntry [ ] Classifications { get; private set; }

        public IDeviceIdentificationEntry [ ] DeviceIdentifications
        {
            // Always empty, so identification queries on the catalogue find none of these entries.
            get { return new IDeviceIdentificationEntry [ 0 ]; }
        }

        public IDtmTypeEntry Type
        {
            // A new entry on each read, listing only this device type.
            get { return new DtmTypeEntry (this.DTMType, new IDeviceTypeInfoEntry [ ] { this }); }
        }

        public IProtocolEntry [ ] RequiredProtocols
        {
            // New entries on each read, each naming this device type as one that requires the
            // protocol.
            get { return this.m_typeInfo.RequiredProtocols.Select (protocol => (IProtocolEntry)new ProtocolEntry (protocol, new IDeviceTypeInfoEntry [ ] { this })).ToArray (); }
        }

        public IProtocolEntry [ ] SupportedProtocols
        {
            // Supported protocols name no device types that require them.
            get { return this.m_typeInfo.SupportedProtocols.Select (protocol => (IProtocolEntry)new ProtocolEntry (protocol, new IDeviceTypeInfoEntry [ 0 ])).ToArray (); }
        }

        public ILanguageEntry [ ] SupportedLanguages
        {
            get { return new ILanguageEntry [ 0 ]; }
        }

        public IDataSetFormatEntry CurrentDataSetFormatInfo
        {
            get { return null; }
        }

        public ISupportedDataSetFormatEntry [ ] SupportedDataSetFormatInfos
        {
            get { return new ISupportedDataSetFormatEntry [ 0 ]; }
        }

        public ITypeInfoProvider TypeInfo
        {
            get { return this.m_typeInfo; }
        }
    }

    internal sealed class DeviceClassificationEntry : IDeviceClassificationEntry
    {
        public DeviceClassificationEntry (string domain, string classification)
        {
            this.Domain = domain;
            this.Classification = classification;
        }

        public string Domain { get; private set; }

        public string Classification { get; private set; }
    }

    internal sealed class DtmTypeEntry : IDtmTypeEntry
    {
        public DtmTypeEntry (DtmCategory type, IDeviceTypeInfoEntry [ ] deviceTypes)
        {
            this.Type = type;
            this.DeviceTypes = deviceTypes;
        }

        public DtmCategory Type { get; private set; }

        public IDeviceTypeInfoEntry [ ] DeviceTypes { get; private set; }
    }

    /// <summary>
    /// A protocol some device type of the catalogue requires or supports.
    /// </summary>
    internal sealed class ProtocolEntry : CatalogEntry, IProtocolEntry
    {
        /// <summary>
        /// The protocol's Guid text serves as both Id and IdVersion. Vendor, Version, Date and
        /// FdtVersion stay null, and DTMType keeps its default value.
        /// </summary>
        public ProtocolEntry (BusProtocol protocol, IDeviceTypeInfoEntry [ ] devicesRequiringProtocol)
        {
            this.ProtocolId = protocol.ProtocolId;
            this.Id = GuidConverter.GuidToString (protocol.ProtocolId);
            this.IdVersion = this.Id;
            this.Name = protocol.ProtocolName;
            this.Description = protocol.ProtocolName;
            this.DevicesRequiringProtocol = devicesRequiringProtocol;
        }

        public Guid ProtocolId { get; private set; }

        public IDeviceTypeInfoEntry [ ] DevicesRequiringProtocol { get; private set; }
    }
}
