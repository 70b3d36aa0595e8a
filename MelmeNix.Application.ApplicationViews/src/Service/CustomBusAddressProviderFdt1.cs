/*
 * Offers only the FDT1 part of bus address resolution. A protocol id is looked up in the protocol
 * handlers manager, and the handler builds the address from the protocol's XML document. The
 * result is null when no handler is registered. One shared instance is exported through MEF.
 */
using MelmeNix.Application.Interfaces;
using MelmeNix.Runtime.Callbacks;
using System;
using System.ComponentModel.Composition;


namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(ICustomBusAddressProviderFdt1))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CustomBusAddressProviderFdt1 : ICustomBusAddressProviderFdt1
    {
        readonly Application.Services.IProtocolHandlersManager _protocolHandlersManager;

        [ImportingConstructor]
        public CustomBusAddressProviderFdt1([Import(AllowRecomposition = true)]Application.Services.IProtocolHandlersManager protocolHandlersManager)
        {
            _protocolHandlersManager = protocolHandlersManager;
        }

        public bool IsProtocolSupported(Guid protocolId)
        {
            return _protocolHandlersManager.IsProtocolSupported(protocolId);
        }

        public ICustomBusAddress GetBusAddressForFdt1(Guid protocolId, string protocolXmlDocument)
        {
            // When no handler is registered for the id, the method returns null and the XML
            // document is not used.
            var handler = _protocolHandlersManager.GetProtocolHandler(protocolId);
            if (handler == null)
            {
                return null;
            }

            return handler.GetBusAddressForFdt1(protocolId, protocolXmlDocument);
        }
    }
}
