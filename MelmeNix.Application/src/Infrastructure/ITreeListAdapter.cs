/*
 * Adapts a DevExpress TreeListControl of network nodes. Initialize supplies the tree, and the
 * adapter then offers sort, filter and popup commands, filter and search text, and expand and
 * collapse operations.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    public interface ITreeListAdapter
    {
        ICommand CustomColumnSortCommand { get; set; }
        ICommand CustomNodeFilterCommand { get; set; }
        ICommand ShowFilterPopupCommand { get; set; }
        
        string FilterString { get; set; }

        string SearchString { get; set; }

        TreeListControl Tree { get; }

        void ExpandAllNodes();

        /// <summary>
        /// Maps a source object, such as a tree row, to the network node behind it.
        /// </summary>
        INetworkInfo ExtractNetworkInfo(object source);

        void Initialize(TreeListControl tree);

        bool CanExpandAllChildren();

        bool CanCollapseAllChildren();

        void ExpandAllChildren();

        void CollapseAllChildren();
    }
}
