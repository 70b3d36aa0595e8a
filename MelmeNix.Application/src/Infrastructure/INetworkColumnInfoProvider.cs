/*
 * Returns the sortable and default-sort columns for the network view, which differ by whether the
 * node is the root.
 */
using System.Windows;

namespace MelmeNix.Application.Infrastructure
{
    using System.Collections.Generic;

    public interface INetworkColumnInfoProvider
    {
        IList<ColumnInfo> GetSortableProperties(bool isRootNode);

        IList<ColumnInfo> GetDefaultSortProperties(bool isRootNode);
    }
}
