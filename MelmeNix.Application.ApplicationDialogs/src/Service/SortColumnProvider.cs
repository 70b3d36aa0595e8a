using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.Service
{
    /// <summary>
    /// The network tree's columns that the sort order dialog offers: the three built-in sort keys
    /// of a sorting rule and the device's tag and name, each with its caption.
    /// </summary>
    [Export(typeof(INetworkColumnInfoProvider))]
    public class SortColumnProvider : INetworkColumnInfoProvider
    {
        private static readonly string[] SortableFieldNames = { "ActiveProtocol", "Channel", "BusAddressForSorting", "Tag", "DeviceName" };

        private static readonly string[] SortablePropertyKeys =
        {
            ResourceKeys.SortableProperty1, ResourceKeys.SortableProperty2, ResourceKeys.SortableProperty3, ResourceKeys.SortableProperty4, ResourceKeys.SortableProperty5
        };

        private static readonly string[] DefaultSortablePropertyKeys =
        {
            ResourceKeys.DefaultSortableProperty1, ResourceKeys.DefaultSortableProperty2, ResourceKeys.DefaultSortableProperty3, ResourceKeys.DefaultSortableProperty4, ResourceKeys.DefaultSortableProperty5
        };

        private readonly ILocalizeService _localizeService;

        [ImportingConstructor]
        public SortColumnProvider(ILocalizeService localizeService)
        {
            _localizeService = localizeService;
        }

        /// <summary>
        /// The same columns for the root node and the other nodes.
        /// </summary>
        public IList<ColumnInfo> GetSortableProperties(bool isRootNode)
        {
            return SortableFieldNames.Select((fieldName, index) => CreateColumnInfo(fieldName, SortablePropertyKeys[index])).ToList();
        }

        /// <summary>
        /// The properties a new sorting rule for such a node sorts by; none for the root node.
        /// </summary>
        public IList<ColumnInfo> GetDefaultSortProperties(bool isRootNode)
        {
            return new SortingRule(isRootNode).SortingProperties.Select((fieldName, index) => CreateColumnInfo(fieldName, DefaultSortablePropertyKeys[index])).ToList();
        }

        private ColumnInfo CreateColumnInfo(string fieldName, string captionKey)
        {
            return new ColumnInfo(fieldName, _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, captionKey));
        }
    }
}
