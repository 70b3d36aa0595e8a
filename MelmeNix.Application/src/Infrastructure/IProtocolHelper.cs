using System.Collections.Generic;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface for helper class manipulating protocol infomation
    /// </summary>
    public interface IProtocolHelper
    {
        /// <summary>
        /// Formats the given bus protocols into a single string, using the DTM catalogue.
        /// </summary>
        string FormatProtocolList(IDTMCatalog dtmCatalog, IReadOnlyCollection<BusProtocol> busCategories);
    }
}
