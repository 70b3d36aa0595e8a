namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using MelmeNix.Application.ExtensionLibrary;
    using MelmeNix.Application.Services;

    /// <summary>
    /// <see cref="ProtocolHandlersManager"/> provides the capability to 
    /// access <see cref="IProtocolHandler"/> for different types of protocol.
    /// </summary>
    [Export(typeof(IProtocolHandlersManager))]
    public class ProtocolHandlersManager : IProtocolHandlersManager
    {
        private readonly IEnumerable<IProtocolHandler> _protocolHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolHandlersManager"/> class.
        /// </summary>
        /// <param name="protocolHandlers">The protocol handlers.</param>
        [ImportingConstructor]
        public ProtocolHandlersManager(
            [ImportMany(AllowRecomposition = true)]IEnumerable<IProtocolHandler> protocolHandlers)
        {
            _protocolHandlers = protocolHandlers;
        }

        /// <summary>
        /// Gets the protocol handler.
        /// </summary>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns>The protocol handler.</returns>
        public IProtocolHandler GetProtocolHandler(Guid protocolId)
        {
            // Checking first makes an unknown protocol return null instead of throwing from First.
            if (!IsProtocolSupported(protocolId))
            {
                return null;
            }

            // When several handlers support one protocol, the first in import order wins.
            return _protocolHandlers.First(handler => handler.Support(protocolId));
        }

        /// <summary>
        /// Gets the name of the protocol.
        /// </summary>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns>The protocol name.</returns>
        public string GetProtocolName(Guid protocolId)
        {
            if (!IsProtocolSupported(protocolId))
            {
                // An unknown protocol gives an empty name, not null.
                return string.Empty;
            }

            return _protocolHandlers.First(handler => handler.Support(protocolId)).GetProtocolName();
        }

        /// <summary>
        /// Determines whether the a specified protocol is supported.
        /// </summary>
        /// <returns><c>True</c> if the specified protocol is supported; otherwise, <c>false</c>.</returns>
        public bool IsProtocolSupported(Guid protocolId)
        {
            // Every call checks each handler in turn; the lookups above run this scan and then a
            // second one.
            return _protocolHandlers.Any(handler => handler.Support(protocolId));
        }
    }
}
