/*
 * Builds slash-separated string identifiers for device types from the FDT version, ID, vendor,
 * name and version that an ITypeInfoProvider exposes. The three public entry points all delegate
 * to one private builder. They differ only in whether the version fragment is appended, and the
 * device type info entry overload reads its TypeInfo first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Runtime;

namespace MelmeNix.lorveZa.Integration
{
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(ILorveZaDeviceTypeIdentificationHelper))]
    public class LorveZaDeviceTypeIdentificationHelper : ILorveZaDeviceTypeIdentificationHelper
    {
        #region Implementation of ILorveZaDeviceTypeIdentificationHelper

        public string GenerateDeviceTypeId(ITypeInfoProvider ITypeInfoProvider)
        {
            return GenerateDeviceTypeIdentifier(ITypeInfoProvider, true);
        }

        public string GenerateDeviceTypeId(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            return GenerateDeviceTypeIdentifier(deviceTypeInfoEntry.TypeInfo, true);
        }

        public string GenerateDeviceTypeIdWithoutVersion(ITypeInfoProvider ITypeInfoProvider)
        {
            return GenerateDeviceTypeIdentifier(ITypeInfoProvider, false);
        }

        private static string GenerateDeviceTypeIdentifier(ITypeInfoProvider ITypeInfoProvider, bool withDeviceTypeVersion)
        {
            FDTVersion fdtVersion = ITypeInfoProvider.SupportedFDTVersion;

            var deviceTypeIdentifierFragments = new List<string>();

            // Two kinds of types are keyed by their GUID: FDT 2 types, and FDT 1.2.1 types whose
            // ID parses as a non-empty GUID. Other FDT 1.x types fall back to vendor and name, and
            // any other major version throws.
            if (fdtVersion == FDTVersion.FdtVersion2 || (fdtVersion == FDTVersion.FdtVersion121 && Guid.TryParse(ITypeInfoProvider.ID, out Guid typeId) && typeId != Guid.Empty))
            {
                deviceTypeIdentifierFragments.Add(GetFdtPrefix(fdtVersion));
                // Re-parsing yields the canonical "D" form, so different spellings of the same
                // GUID give the same identifier. For FDT 2 the ID is not checked first, so a
                // non-GUID ID makes the Guid constructor throw.
                deviceTypeIdentifierFragments.Add(new Guid(ITypeInfoProvider.ID).ToString("D"));
            }
            else if (fdtVersion.Major == 1)
            {
                // The prefix is fixed to FdtVersion12 here, so every FDT 1.x type that reaches
                // this branch shares one prefix whatever its own minor version.
                deviceTypeIdentifierFragments.Add(GetFdtPrefix(FDTVersion.FdtVersion12));
                deviceTypeIdentifierFragments.Add(TrimCompareString(ITypeInfoProvider.Vendor));
                deviceTypeIdentifierFragments.Add(TrimCompareString(ITypeInfoProvider.Name));
            }
            else
            {
                throw new NotSupportedException("Not supported FDT version: " + fdtVersion);
            }

            if (withDeviceTypeVersion)
            {
                deviceTypeIdentifierFragments.Add(TrimCompareString(ITypeInfoProvider.Version));
            }

            // Prefix, vendor, name and version give "prefix/vendor/name/version". An empty version
            // still adds a trailing slash.
            return string.Join("/", deviceTypeIdentifierFragments);
        }


        private static string GetFdtPrefix(FDTVersion fdtVersion)
        {
            // The digits are joined without separators, so Major 1, Minor 2, Release 0 gives
            // "FDT120".
            return string.Format(CultureInfo.InvariantCulture, "FDT{0}{1}{2}", fdtVersion.Major, fdtVersion.Minor, fdtVersion.Release);
        }

        private static string TrimCompareString(string value)
        {
            // Null maps to empty, and a whitespace-only value also trims to empty.
            return !string.IsNullOrEmpty(value) ? value.Trim() : string.Empty;
        }

        #endregion
    }
}
