/*
 * Declares ways to build a device type id string: from an ITypeInfoProvider with or without the
 * version, or from an IDeviceTypeInfoEntry.
 */
using MelmeNix.Runtime;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface ILorveZaDeviceTypeIdentificationHelper
    {
        #region Public Methods

        string GenerateDeviceTypeId(ITypeInfoProvider ITypeInfoProvider);

        string GenerateDeviceTypeIdWithoutVersion(ITypeInfoProvider ITypeInfoProvider);

        string GenerateDeviceTypeId(IDeviceTypeInfoEntry deviceTypeInfoEntry);

        #endregion Public Methods
    }
}
