using System.Collections.Generic;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Turns protocol entries and bus categories into display names.
    /// </summary>
    public interface IProtocolsProvider
    {

        /// <summary>
        /// Gets all the protocols names which the dtm support.
        /// </summary>
        /// <param name="requiredProtocols">Project required protocols.</param>
        /// <param name="supportedProtocols">Dtm supported protocols.</param>
        /// <returns>A string with all the protocols separated by semicolons.</returns>
        string GetAllProtocolsName(IEnumerable<IProtocolEntry> requiredProtocols, IEnumerable<IProtocolEntry> supportedProtocols);

        /// <summary>
        /// Gets all the protocols names which the dtm support.
        /// </summary>
        /// <param name="dtmListItem">The dtm list item.</param>
        /// <returns>A string with all the protocols separated by semicolons.</returns>
        string GetAllProtocolsName(IDTMListItem dtmListItem);

        /// <summary>
        /// Gets the protocol name of a bus category.
        /// </summary>
        /// <param name="busCategory">The bus category.</param>
        /// <returns>The protocol name.</returns>
        string GetProtocolName(BusProtocol busCategory);

        /// <summary>
        /// Gets the protocol name of a protocol entry.
        /// </summary>
        /// <param name="protocolEntry">The protocol entry.</param>
        /// <returns>The protocol name.</returns>
        string GetProtocolName(IProtocolEntry protocolEntry);
        
        /// <summary>
        /// Gets all the protocols names which the dtm support.
        /// </summary>
        /// <param name="ITypeInfoProvider">The ITypeInfoProvider.</param>
        /// <returns>A string with all the protocols separated by semicolons.</returns>
        string GetAllProtocolsName(ITypeInfoProvider ITypeInfoProvider);
    }
}
