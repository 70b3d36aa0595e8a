/*
 * Custom row filtering for DevExpress grid and tree-list controls, merging the control's active
 * filter criteria and its search-panel text into one criteria group that is evaluated against each
 * row object. Both public entry points follow the same path: build the group, return without
 * touching the event if there is nothing to filter, patch field names using the caller's operand
 * characters, then evaluate the row and mark the event handled. The tree-list path also expands
 * every ancestor of the evaluated node. Search text in column:value form is first rewritten so
 * that captions or quoted headers resolve to field names.
 */
using DevExpress.Xpf.Grid;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.ApplicationViews.View.Helper;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using System.Linq;
using DevExpress.Data.Helpers;
using System.Text.RegularExpressions;
using System.Globalization;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    [Export(typeof(IGridControlCustomFilter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GridControlCustomFilter : IGridControlCustomFilter
    {
        public void FilterGridControl(RowFilterEventArgs rowFilterEventArgs, string[] operandCharacters)
        {
            var gridControl = rowFilterEventArgs.Source;
            var searchString = gridControl.View.SearchString;
            // A filter that exists but is disabled is treated as absent.
            var filterCriteria = gridControl.IsFilterEnabled ? gridControl.FilterCriteria : null;
            var columnsToBePatched = gridControl.Columns;

            // Fields listed here are left out of the full-text search predicate, but they are
            // still considered when column prefixes are rewritten.
            var columnsToBeIgnore = new List<string>() { "AddButtonState" };
            var groupOperator = GetGroupOperator(columnsToBePatched, searchString, filterCriteria, columnsToBeIgnore);
            if (groupOperator == null) return;

            var patchedGroupOperator = CriteriaHelper.PatchCriteriaByFieldName(operandCharacters, groupOperator);
            var row = gridControl.GetRowByListIndex(rowFilterEventArgs.ListSourceRowIndex);
            // The evaluator resolves property names against the row's runtime type, so the patched
            // field names must match that type's properties.
            var evaluator = new ExpressionEvaluator(TypeDescriptor.GetProperties(row.GetType()), patchedGroupOperator, false);
            rowFilterEventArgs.Visible = evaluator.Fit(row);
            rowFilterEventArgs.Handled = true;
        }

        public void FilterTreeListView(TreeListControl treeListControl, DevExpress.Xpf.Grid.TreeList.TreeListNodeFilterEventArgs rowFilterEventArgs, string[] operandCharacters)
        {
            var searchString = treeListControl.View.SearchString;
            var filterCriteria = treeListControl.IsFilterEnabled ? treeListControl.FilterCriteria : null;
            var columnsToBePatched = treeListControl.View.VisibleColumns;

            var columnsToBeIgnore = new List<string>() { "DtmSmallIcon", "DtmState", "Progress" };
            var groupOperator = GetGroupOperator(columnsToBePatched, searchString, filterCriteria, columnsToBeIgnore);
            if (groupOperator == null) return;

            var patchedGroupOperator = CriteriaHelper.PatchCriteriaByFieldName(operandCharacters, groupOperator);
            var row = rowFilterEventArgs.Node.Content;
            var evaluator = new ExpressionEvaluator(TypeDescriptor.GetProperties(row.GetType()), patchedGroupOperator, false);
            rowFilterEventArgs.Visible = evaluator.Fit(row);
            rowFilterEventArgs.Handled = true;
            // This runs whether or not the node matched, so the ancestors of every evaluated node
            // end up expanded.
            MakeNodeVisible(rowFilterEventArgs.Node);
        }

        private void MakeNodeVisible(TreeListNode node)
        {
            if (node.ParentNode == null) return;
            node.ParentNode.IsExpanded = true;
            MakeNodeVisible(node.ParentNode);
        }

        private GroupOperator GetGroupOperator(IEnumerable<ColumnBase> columns, string searchString, CriteriaOperator filterCriteria, List<string> columnsToBeIgnore)
        {
            // A null result tells both callers to leave the event untouched.
            if (string.IsNullOrEmpty(searchString) && filterCriteria == null) return null;
            var groupOperator = new GroupOperator();

            if (filterCriteria != null)
            {
                groupOperator.Operands.Add(filterCriteria);
            }

            if (!string.IsNullOrEmpty(searchString))
            {
                if (searchString.IndexOf(':') > -1)
                {
                    //to search the column name which user may use the caption or text in quota sign to search that column value instead of column field name
                    searchString = ReplaceSearchStringAccordingColumns(searchString, columns);
                }
                var searchParserResults = new FindSearchParser().Parse(searchString);

                // Only columns that are visible and not in the ignore list are searched.
                var filterPredicate = DxFtsContainsHelper.Create(columns.Where(cl => cl.Visible && !columnsToBeIgnore.Contains(cl.FieldName)).Select(cl => cl.FieldName).ToArray(), searchParserResults);
                groupOperator.Operands.Add(filterPredicate);
            }
            return groupOperator;
        }

        private string ReplaceSearchStringAccordingColumns(string searchString, IEnumerable<ColumnBase> columns)
        {
            const string pattern = @"""?(\w+)""?:|""(\w+\s*\w+)"":";//such as column: and "column2": and "column 3":
            var replacedString = Regex.Replace(searchString, pattern, match =>
            {
                // Group 2 holds the quoted two-word form and group 1 the bare form, so group 1 is
                // the fallback. For example, "Device Name":x gives Device Name, while status:x
                // gives status.
                var originalString = match.Groups[2].Value;
                if (string.IsNullOrWhiteSpace(originalString))
                {
                    originalString = match.Groups[1].Value;
                }
                // The first column in collection order that passes any of the three
                // case-insensitive tests wins. A caption prefix match on an earlier column
                // therefore beats an exact field-name match on a later one.
                var theColumn = columns.Where(cl => (string.Compare(cl.FieldName, originalString, true, CultureInfo.CurrentCulture) == 0) || (string.Compare(cl.HeaderCaption.ToString(), originalString, true, CultureInfo.CurrentCulture) == 0) || (cl.HeaderCaption.ToString().StartsWith(originalString, true, CultureInfo.CurrentCulture))).FirstOrDefault();
                if (theColumn != null)
                {
                    return theColumn.FieldName + ":";
                }
                else
                {
                    return originalString + ":";
                }
            });
            // Quotes inside each match are already dropped by the replacement; this Trim strips
            // any quotes left at either end of the whole string.
            return replacedString.Trim(new char[] { '"' });
        }
    }
}
