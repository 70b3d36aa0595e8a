namespace MelmeNix.Application.ApplicationViews.Model
{
    using System;
    using Fdt.Dtm;
    using Infrastructure;
    using CommonServiceLocator;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;

    /// <summary>
    /// The NetworkInfoService is adds more informations about the DtmList informations. Its intended to use the Dtm Id instead of the DtmInformation.
    /// </summary>
    internal interface INetworkInfoService
    {
        /// <summary>
        /// Returns the display name for a DTM category.
        /// </summary>
        string GetCategoryName(DtmCategory dtmCategory);

        string GetDtmVersion(IDtmInfo dtmInfo);

        string GetProtocolName(BusProtocol busCategory);

        string GetAllProtocolsName(IDTMListItem dtmListItem);

        /// <summary>
        /// Resolves the bus address handling of a listed DTM for the given active protocol id.
        /// </summary>
        ICustomBusAddress GetCustomBusAddress(IDTMListItem dtmList, Guid activePrtocolId);
    }
}
