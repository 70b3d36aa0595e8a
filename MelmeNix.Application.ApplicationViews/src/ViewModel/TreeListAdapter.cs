/*
 * Links one shared DevExpress `TreeListControl` to commands for sorting, filtering, the filter
 * popup and expand/collapse. `Initialize` must supply the tree first, because `FilterString`,
 * `SearchString` and the expand and collapse methods dereference `Tree` directly. Custom node
 * filtering goes to `IGridControlCustomFilter` only while a search or filter string is set. The
 * filter popup's combo box is filled with distinct values read by reflection from the tree's
 * top-level items.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.ApplicationViews.Model;

using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Cinch;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    [Export(typeof(ITreeListAdapter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TreeListAdapter : ITreeListAdapter
    {
        private readonly IGridControlCustomFilter _gridControlCustomFilter;
        private readonly ICursorStateService _cursorStateService;
        /// <summary>
        /// Passed unchanged to the custom filter service on every node filter call.
        /// </summary>
        private readonly string[] _operandCharacter = { "Protocol" };

        [ImportingConstructor]
        public TreeListAdapter(IGridControlCustomFilter gridControlCustomFilter, ICursorStateService cursorStateService)
        {
            _gridControlCustomFilter = gridControlCustomFilter;
            ShowFilterPopupCommand = new SimpleCommand<object, EventToCommandArgs>(OnShowFilterPopupCommand);
            CustomNodeFilterCommand = new SimpleCommand<object, EventToCommandArgs>(OnCustomNodeFilter);
            CustomColumnSortCommand = new SimpleCommand<object, EventToCommandArgs>(CustomColumnSort);

            _cursorStateService = cursorStateService;
        }

        public ICommand CustomColumnSortCommand { get; set; }

        public ICommand CustomNodeFilterCommand { get; set; }

        public ICommand ShowFilterPopupCommand { get; set; }

        public string FilterString
        {
            get { return Tree.FilterString; }
            set { Tree.FilterString = value; }
        }

        public string SearchString
        {
            get { return Tree.View.SearchString; }
            set { Tree.View.SearchString = value; }
        }

        public TreeListControl Tree { get; private set; }

        /// <summary>
        /// Returns false before `Initialize`, and also when there is no focused node or it has no
        /// children. `CanExpandAllChildren` applies the same test.
        /// </summary>
        public bool CanCollapseAllChildren()
        {
            if (Tree == null) return false;
            return Tree.View.FocusedNode != null && Tree.View.FocusedNode.HasChildren;
        }

        public bool CanExpandAllChildren()
        {
            if (Tree == null) return false;
            return Tree.View.FocusedNode != null && Tree.View.FocusedNode.HasChildren;
        }

        public void CollapseAllChildren()
        {
            // Runs under a waiting cursor, because collapsing or expanding a large subtree can
            // take time.
            _cursorStateService.ExecuteWithWaitingStateCursor(() => Tree.View.FocusedNode.CollapseAll());
        }

        public void ExpandAllChildren()
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => Tree.View.FocusedNode.ExpandAll());
        }

        public void ExpandAllNodes()
        {
            Tree.View.ExpandAllNodes();
        }

        /// <summary>
        /// Accepts either cell data or row data. Returns null for any other source, or when the
        /// node content is not an `INetworkInfo`.
        /// </summary>
        public INetworkInfo ExtractNetworkInfo(object source)
        {
            var gridCellData = source as EditGridCellData;
            if (gridCellData != null)
            {
                var rowData = gridCellData.RowData as TreeListRowData;
                if (rowData != null) return rowData.Node.Content as INetworkInfo;
            }

            var listRowData = source as TreeListRowData;
            if (listRowData != null) return listRowData.Node.Content as INetworkInfo;

            return null;
        }

        public void Initialize(TreeListControl tree)
        {
            Tree = tree;
        }

        private void CustomColumnSort(EventToCommandArgs args)
        {
            var customColumnSortEventArgs = args.EventArgs as CustomColumnSortEventArgs;
            if (customColumnSortEventArgs == null) return;
            var customVersion1 = customColumnSortEventArgs.Value1 as CustomVersion;
            var customVersion2 = customColumnSortEventArgs.Value2 as CustomVersion;

            // The order is set only when both values are `CustomVersion`. The event is still
            // marked handled, so other values keep whatever `Result` already holds.
            if (customVersion1 != null && customVersion2 != null)
            {
                customColumnSortEventArgs.Result = customVersion1.CompareTo(customVersion2);
            }

            customColumnSortEventArgs.Handled = true;
        }

        private void OnCustomNodeFilter(EventToCommandArgs eventArgs)
        {
            var nodeEventArgs = eventArgs.EventArgs as TreeListNodeFilterEventArgs;
            if (nodeEventArgs == null) return;

            // With neither a search string nor a filter string, the node is marked handled and the
            // custom filter service is skipped.
            if (string.IsNullOrEmpty(SearchString) && string.IsNullOrEmpty(FilterString))
            {
                nodeEventArgs.Handled = true;
                return;
            }
            _gridControlCustomFilter.FilterTreeListView(Tree, nodeEventArgs, _operandCharacter);
        }

        private void OnShowFilterPopupCommand(EventToCommandArgs args)
        {
            var eventArgs = args.EventArgs as FilterPopupEventArgs;
            if (eventArgs == null || eventArgs.Column == null || string.IsNullOrEmpty(eventArgs.Column.FieldName)) return;
            var treeListView = args.Sender as TreeListView;
            if (treeListView == null || !(treeListView.Parent is TreeListControl)) return;
            // Only the top-level items of `ItemsSource` are scanned, and only when it is an
            // `IList<INetworkInfo>`.
            var rootNodes = (treeListView.Parent as TreeListControl).ItemsSource as IList<INetworkInfo>;
            if (rootNodes is null) return;

            var fieldName = eventArgs.Column.FieldName;
            // Version columns keep the grid's default popup items.
            if (fieldName.Contains("Version")) return;

            var listItem = new List<CustomComboBoxItem>();
            foreach (var networkInfo in rootNodes)
            {
                // Root nodes contribute values only for the Changed and Notes columns.
                if (IsNotFilterRows(fieldName, networkInfo)) continue;
                var value = GetPropertyByName(networkInfo, fieldName);
                if (value is null) continue;
                // An image value stops the method, leaving the combo box's items unchanged.
                if (value is BitmapSource) return;
                // For example, "A,B" in a Protocol column yields two separate entries, A and B.
                if ((value.ToString().Contains(",") && fieldName.Contains("Protocol")))
                {
                    foreach (var devicesByProtocol in value.ToString().Split(','))
                        AddDistinguishedItemToComboxItems(listItem, new CustomComboBoxItem
                        {
                            DisplayValue = devicesByProtocol,
                            EditValue = devicesByProtocol
                        });
                    continue;
                }

                AddDistinguishedItemToComboxItems(listItem, new CustomComboBoxItem
                {
                    DisplayValue = value,
                    EditValue = value
                });
            }
            eventArgs.ComboBoxEdit.ItemsSource = listItem.OrderBy(i => i.DisplayValue);
        }

        private bool IsNotFilterRows(string fieldName, INetworkInfo item)
        {
            if (item is NetworkRootNode && !fieldName.Contains("Changed") && !fieldName.Contains("Notes")) return true;
            return false;
        }

        private object GetPropertyByName(INetworkInfo node, string propertyName)
        {
            var info = node.GetType().GetProperty(propertyName);
            // A missing property yields an empty string rather than null, so the caller adds an
            // empty entry instead of skipping it.
            if (info == null) return string.Empty;
            return info.GetValue(node, null);
        }

        private void AddDistinguishedItemToComboxItems(System.Collections.Generic.ICollection<CustomComboBoxItem> items,
            CustomComboBoxItem newItem)
        {
            // Duplicates are judged by an exact, case-sensitive comparison of the `ToString()`
            // results. Values of different types with the same text therefore collapse into one
            // entry.
            if (items.Any(item => item.DisplayValue.ToString().Equals(newItem.DisplayValue.ToString()))) return;
            items.Add(newItem);
        }
    }
}
