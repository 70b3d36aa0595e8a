/*
 * Chooses and applies sort rules to network nodes, sorts among siblings, detects sort-relevant
 * property changes, and switches sorting on or off.
 */
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    public interface ISortingController
    {
        void ApplySortRule(SortingRule sortingRule, INetworkInfo selectedNode);

        void SortAmongSiblings(INetworkInfo node);

        void InitializeSortOrder();

        SortingRule GetSuitableSortRule(INetworkInfo node);

        bool IsSortConditionChanged(INetworkInfo node, string changedProperty);

        void EnableSorting();

        void DisalbeSorting();
    }
}
