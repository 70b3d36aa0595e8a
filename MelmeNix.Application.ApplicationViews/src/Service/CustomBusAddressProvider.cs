/*
 * Resolves bus addresses for FDT1 XML documents and FDT2 device addresses by delegating to the
 * protocol handler registered for a protocol id. When no handler is found, the result is null. One
 * shared instance is exported through MEF, and the handlers manager import allows recomposition.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Interfaces;
using MelmeNix.Runtime.Callbacks;
using Fdt.Dtm.Network;

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(ICustomBusAddressProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CustomBusAddressProvider : ICustomBusAddressProvider
    {


        readonly Application.Services.IProtocolHandlersManager _protocolHandlersManager;

        [ImportingConstructor]
        public CustomBusAddressProvider([Import(AllowRecomposition = true)]Application.Services.IProtocolHandlersManager protocolHandlersManager)
        {
            _protocolHandlersManager = protocolHandlersManager;
        }

        public ICustomBusAddress GetBusAddressForFdt1(Guid protocolId, string protocolXmlDocument)
        {
          
            // A protocol without a handler gives null rather than an exception.
            var handler = _protocolHandlersManager.GetProtocolHandler(protocolId);
            if (handler == null)
            {
                return null;
            }
            return handler.GetBusAddressForFdt1(protocolId, protocolXmlDocument);

        }

        /// <summary>
        /// Follows the same lookup as the FDT1 method, but passes a DeviceAddress instead of an XML
        /// document.
        /// </summary>
        public ICustomBusAddress GetBusAddressForFdt2(Guid protocolId, DeviceAddress deviceAddress)
        {
           
            var handler = _protocolHandlersManager.GetProtocolHandler(protocolId);
            if (handler == null)
            {
                return null;
            }
            return handler.GetBusAddressForFdt2(protocolId,deviceAddress);

        }

        /// <summary>
        /// Answered by the manager directly, without looking up a handler.
        /// </summary>
        public bool IsProtocolSupported(Guid protocolId)
        {
            return _protocolHandlersManager.IsProtocolSupported(protocolId);
        }  
    }
}
