using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// Utility class for ported from Framework for parsing protocol list.
    /// </summary>
    [Export(typeof(IProtocolHelper))]
    public class ProtocolHelper : IProtocolHelper
    {
        /// <summary>
        /// Format the protocol information displayed on device catalog window
        /// </summary>
        /// <param name="dtmCatalog"></param>
        /// <param name="busCategories"></param>
        /// <returns>Return the protocol Name</returns>
        public string FormatProtocolList(IDTMCatalog dtmCatalog, IReadOnlyCollection<BusProtocol> busCategories)
        {
            // No bus categories give an empty filter, whose result depends on ProtocolQuery.
            var expression = GenerateFilterExpressionForProtocolIds(busCategories);
            var list = dtmCatalog.ProtocolQuery(expression, "Name").Select(protocolInfo => protocolInfo.Name).ToList();
            // Zero or one name are returned directly without joining.
            if (list.Count == 0)
            {
                return string.Empty;
            }

            if (list.Count == 1)
            {
                return list[0];
            }

            // Names are joined with commas and no spaces, in the order sorted by Name.
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Generates the filter expression for query protocol from DTM catalog.
        /// </summary>
        /// <param name="busCategories">The bus categories.</param>
        /// <returns>Filter expression supported by void IDTMCatalog.ProtocolQuery(string filter, string sort).</returns>
        private string GenerateFilterExpressionForProtocolIds(IReadOnlyCollection<BusProtocol> busCategories)
        {
            // For e.g. if the protocoldIds are 500,581 the generated expression will be ProtocolID = '500' OR ProtocolID = '581'
            var listOfProtocolIds = busCategories.Select(busCategory => "ProtocolID = '" + string.Concat(busCategory.ProtocolId).Replace("'", "''") + "'").ToList();

            // Returns empty, one clause, or clauses joined with OR, as in the example above.
            if (listOfProtocolIds.Count == 0)
            {
                return string.Empty;
            }

            if (listOfProtocolIds.Count == 1)
            {
                return listOfProtocolIds[0];
            }

            return string.Join(" OR ", listOfProtocolIds.ToArray());
        }
    }
}
