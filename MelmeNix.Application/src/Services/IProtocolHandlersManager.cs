using System;
using MelmeNix.Application.ExtensionLibrary;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Maps protocol identifiers to names and handlers.
    /// </summary>
    public interface IProtocolHandlersManager
    {
        /// <summary>
        /// Gets the protocol name associated with a given guid
        /// </summary>
        /// <param name="protocolId">The protocol guid</param>
        /// <returns>The associated protocol name</returns>
        string GetProtocolName(Guid protocolId);

        /// <summary>
        /// Gets the protocol handler for the given guid
        /// </summary>
        /// <param name="protocolId">The protocol identifier guid</param>
        IProtocolHandler GetProtocolHandler(Guid protocolId);

        /// <summary>
        /// Returns whether the given protocol guid is supported
        /// </summary>
        /// <param name="protocolId">The protocol guid to validate</param>
        bool IsProtocolSupported(Guid protocolId);

    }
}
