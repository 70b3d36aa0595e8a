namespace MelmeNix.Application.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;
    using MelmeNix.Runtime.Exceptions;

    /// <summary>
    /// Implementation of <see cref="ICustomBusAddressService"/>.
    /// </summary>
    [Export(typeof(ICustomBusAddressService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CustomBusAddressService : ICustomBusAddressService
    {
        /// <summary>
        /// Gets the <see cref="ICustomBusAddress"/>.
        /// </summary>
        /// <param name="dtmListItem">The DTM list item.</param>
        /// <param name="activePrtocolId">The active prtocol id.</param>
        /// <returns><see cref="ICustomBusAddress"/>.</returns>
        public ICustomBusAddress GetCustomBusAddress(IDTMListItem dtmListItem, Guid activePrtocolId)
        {
            try
            {
                // Any exception other than DTMNotInstalledException propagates to the caller
                // unchanged.
                return dtmListItem.GetCustomBusAddress(activePrtocolId);
            }
            catch (DTMNotInstalledException)
            {
                // A missing DTM is treated as a normal condition: it is logged as a warning by tag
                // and reported to the caller as a null address.
                Log4NetService.Instance.LogWarning(
                    this,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "DTM {0} not installed, get custom bus address failed.",
                        dtmListItem.TAG));

                return null;
            }
        }

        /// <summary>
        /// Gets the display bus address.
        /// </summary>
        /// <param name="dtmListItem">The DTM list item.</param>
        /// <param name="activePrtocolId">The active prtocol id.</param>
        /// <returns>Display address.</returns>
        public string GetDisplayBusAddress(IDTMListItem dtmListItem, Guid activePrtocolId)
        {
            ICustomBusAddress busAddress = this.GetCustomBusAddress(dtmListItem, activePrtocolId);

            if (busAddress == null)
            {
                // Callers displaying the address get an empty string rather than null when the DTM
                // is not installed or has no custom address.
                return string.Empty;
            }

            return busAddress.DisplayAddress;
        }
    }
}
