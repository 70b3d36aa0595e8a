/*
 * For a DTM list item and an active protocol id, gives either the bus address text or the custom
 * bus address object.
 */
namespace MelmeNix.Application.Services
{
    using System;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;

    public interface ICustomBusAddressService
    {
        string GetDisplayBusAddress(IDTMListItem dtmList, Guid activePrtocolId);

        ICustomBusAddress GetCustomBusAddress(IDTMListItem dtmList, Guid activePrtocolId);
    }
}
