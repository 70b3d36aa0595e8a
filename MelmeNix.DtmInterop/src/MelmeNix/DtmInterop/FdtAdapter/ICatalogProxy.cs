using System;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop.FdtAdapter
{
    /// <summary>
    /// A view of the DTM catalogue, held while in use.
    /// </summary>
    public interface ICatalogProxy : IDisposable
    {
        /// <summary>
        /// The catalogue's entry of the device type; null when the catalogue has none.
        /// </summary>
        IDeviceTypeInfoEntry GetDeviceTypeInfoEntry(ITypeInfoProvider typeInfoProvider);
    }
}
