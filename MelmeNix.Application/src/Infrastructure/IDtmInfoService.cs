using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// This interface defines a service to get almost all kinds of 
    /// DTM's information from DTM registration file in a friendly way.
    /// Before any other operations there must be a bridge to get the 
    /// active FdtProject sucessfully. FdtContainer now has done such a work.
    /// </summary>
    /// <remarks>Introduced for FRM-4.0.1.final</remarks>
    public interface IDtmInfoService
    {
        /// <summary>
        /// Event to notify user the DtmInfoList has been updated.
        /// </summary>
        event EventHandler DtmInfoListUpdated;

        /// <summary>
        /// Gets all information object of DTMs 
        /// from the active FDT project's DTM registration file.
        /// </summary>
        IEnumerable<IDtmInfo> DtmInfoList { get; }

        /// <summary>
        /// Gets the ID of a DTM by given type information provider.
        /// </summary>
        /// <param name="typeInfoProvider">A type information provider 
        /// which contains all informations to find out a DTM</param>
        /// <returns>The DTM ID</returns>
        string GetDtmTypeId(ITypeInfoProvider typeInfoProvider);

        /// <summary>
        /// Gets the information object of a DTM by given DTM list item.
        /// </summary>
        /// <param name="dtmListItem">A DTM list item this Frame
        /// has got from an active FdtProject.</param>
        /// <returns>A DTM's info</returns>
        IDtmInfo GetDtmInfo(IDTMListItem dtmListItem);

        /// <summary>
        /// Gets the extended information object of a DTM by given DTM information object.
        /// </summary>
        /// <param name="dtmInfo">A DTM's info we can query about</param>
        /// <returns>The extended info of a DTM</returns>
        IDtmExtendedInfo GetExtendedDtmInfo(IDtmInfo dtmInfo);

        /// <summary>
        /// Overload that resolves the extended info straight from a type info entry, without an
        /// IDtmInfo.
        /// </summary>
        IDtmExtendedInfo GetExtendedDtmInfo(IDeviceTypeInfoEntry entry);
    }
}
