using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Coordinates the sorting process w.r.t to sorting rules, sould be initialized once for each project during startup
    /// </summary>
    [Export(typeof(ISortingController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SortingController : ISortingController
    {
        /// <summary>
        /// These are the name of the grid column that drives display order, the project
        /// custom-attribute key for the rules, and the fallback tie-break property.
        /// </summary>
        private const string SortOrderColumnName = "SortOrder";
        private const string SortingRulesName = "SortingRules";
        private const string OriginalOrder = "OriginalOrder";
        private readonly IFdtProject _fdtProject;
        private readonly IGridControlProvider _gridControlProvider;
        private readonly ICursorStateService _cursorStateService;
        private readonly IProjectService _projectService;
        private readonly SortingRuleStore _sortingRuleStore;
        /// <summary>
        /// Sorting runs only while this counter is zero. EnableSorting and DisalbeSorting must be
        /// called in balanced pairs, or sorting stays held back.
        /// </summary>
        private int _disableSortingCount;
        private readonly object _syncRoot = new object();
        /// <summary>
        /// This list holds parents whose sorting was requested while sorting was held back. It is
        /// swapped out under the lock, not cleared.
        /// </summary>
        private List<SortRequest> _cachedSortRequests = new List<SortRequest>();

        [ImportingConstructor]
        public SortingController(IFdtProject project, IGridControlProvider gridControlProvider, ICursorStateService cursorStateService, IProjectService projectService)
        {
            // The rule store is created before Initialize runs, so the grid hooks never see a null
            // store.
            _sortingRuleStore = new SortingRuleStore(project);
            _fdtProject = project;
            _gridControlProvider = gridControlProvider;
            _cursorStateService = cursorStateService;
            _projectService = projectService;
            // This may run before the network grid exists. In that case the setup is deferred to
            // the GridControlLocated event.
            Initialize();
        }

        /// <summary>
        /// Initializes the sorting
        /// </summary>
        public void InitializeSortOrder()
        {
            // Rules are loaded from the project before the full recursive sort, so the first sort
            // already uses the stored rules.
            _sortingRuleStore.Initialize(GetSortingRules());
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
                                                                {
                                                                    SortChildren(_fdtProject.RootNode, true);
                                                                });
        }

        /// <summary>
        /// Applies the sort rule for the given node
        /// </summary>
        /// <param name="sortingRule">The sort rule to be applied</param>
        /// <param name="selectedNode">The node to be sorted</param>
        public void ApplySortRule(SortingRule sortingRule, INetworkInfo selectedNode)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => InternalApplySortRule(sortingRule, selectedNode));
        }

        /// <summary>
        /// Saves the current sorting rules
        /// </summary>
        public void SaveSortingRule()
        {
            if (_projectService.FrameProject == null)
            {
                return;
            }

            string stringToSave = _sortingRuleStore.ToString();
            // The attribute is updated when it exists and added otherwise. This means only one
            // rules attribute is kept per project.
            if (_projectService.FrameProject.CustomAttributes.Exists(SortingRulesName))
            {
                _projectService.FrameProject.CustomAttributes[SortingRulesName] = stringToSave;
            }
            else
            {
                _projectService.FrameProject.CustomAttributes.Add(SortingRulesName, stringToSave, true);
            }
        }

        /// <summary>
        /// Sorts all the children under the same parent of a given node
        /// </summary>
        /// <param name="node">Identifying the parent node to sort its children nodes under the same parent</param>
        public void SortAmongSiblings(INetworkInfo node)
        {
            // An empty DtmId is the root, which has no siblings to sort.
            if (string.IsNullOrEmpty(node.DtmId))
            {
                //root DTM
                return;
            }

            INetworkInfo parent = GetParentNode(node);
            // While sorting is held back, only the parent is queued and sorted non-recursively
            // later. Repeated requests for the same parent collapse into one.
            if (IsSortingEnabled)
            {
                _cursorStateService.ExecuteWithWaitingStateCursor(() => SortChildren(parent, false));
                return;
            }

            CacheSortingRequest(parent, false);
        }

        public bool IsSortConditionChanged(INetworkInfo node, string changedProperty)
        {
            SortingRule rule = _sortingRuleStore.GetSuitableSortingRuleForParentNode(node);
            // For the root, only Manual mode means a property change has no effect. For any other
            // node, only Disabled mode means that. Otherwise a change matters only if the property
            // is one of the rule's sort keys.
            if (node.IsRootNode)
            {
                if (rule.SortingMode == SortingMode.Manual)
                {
                    //root node sorting won't be affected, since it has not parent node, thus no sorting with target of the root node itself
                    return false;
                }
            }
            else
            {
                if (rule.SortingMode == SortingMode.Disabled)
                {
                    //children node sorting won't be affected, since the sorting is disbaled
                    return false;
                }
            }

            return rule.SortingProperties.Contains(changedProperty);
        }

        /// <summary>
        /// Gets the sort rule for the give node.
        /// </summary>
        public SortingRule GetSuitableSortRule(INetworkInfo node)
        {
            return _sortingRuleStore.GetSuitableSortingRule(node);
        }

        /// <summary>
        /// Enables auto sort, and sorts all the cached nodes.
        /// </summary>
        public void EnableSorting()
        {
            // When the counter returns to zero, the queued requests are sorted later on the UI
            // dispatcher. This happens after the lock is released, not inline.
            lock (_syncRoot)
            {
                _disableSortingCount++;
                if (IsSortingEnabled)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(SortAllCachedNodes));
                }
            }
        }

        public void DisalbeSorting()
        {
            lock (_syncRoot)
            {
                _disableSortingCount--;
            }
        }

        /// <summary>
        /// Initializes this instance by gathering all required info and executing pre configuration if needed
        /// </summary>
        private void Initialize()
        {
            if (_gridControlProvider.NetworkViewGrid != null)
            {
                InitializeTreeControlSortSetting(_gridControlProvider.NetworkViewGrid);
            }
            else
            {
                _gridControlProvider.GridControlLocated += GridControlProvider_GridControlLocated;
            }
        }

        /// <summary>
        /// Initializes the given tree list control as for sorting controller, sets the datasource, mark the sort column.
        /// </summary>
        /// <param name="tree">The given tree control to be initializes, must not be null</param>
        private void InitializeTreeControlSortSetting(TreeListControl tree)
        {
            if (tree != null)
            {
                // The handler is removed once setup happens, so later GridControlLocated events do
                // not run it again.
                _gridControlProvider.GridControlLocated -= GridControlProvider_GridControlLocated;

                TreeListColumn sortOrderColumn = tree.Columns[SortOrderColumnName];
                if (sortOrderColumn != null)
                {
                    //this ensures sorting will activated for the sortOrderColumn
                    sortOrderColumn.SortOrder = ColumnSortOrder.Ascending;
                    if (!sortOrderColumn.IsLoaded)
                    {
                        sortOrderColumn.Loaded += Column_Loaded;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the sort rules from project
        /// </summary>
        private string GetSortingRules()
        {
            if (_projectService.FrameProject == null)
            {
                return string.Empty;
            }

            if (_projectService.FrameProject.CustomAttributes.Exists(SortingRulesName))
            {
                return _projectService.FrameProject.CustomAttributes[SortingRulesName];
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies a sort rule for given node
        /// </summary>
        private void InternalApplySortRule(SortingRule sortingRule, INetworkInfo selectedNode)
        {
            if (sortingRule == null)
            {
                return;
            }

            // The rule is recorded in the store before sorting, so SortChildren picks it up
            // through GetSuitableSortingRule, and it is then persisted.
            _sortingRuleStore.RecordSortRule(sortingRule, selectedNode);
            if (sortingRule.ApplyScope == SortingRuleScope.OnlyForSelectedDTM)
            {
                SortChildren(selectedNode, true);
            }
            else
            {
                SortChildren(_fdtProject.RootNode, true);
            }
            SaveSortingRule();
        }

        /// <summary>
        /// Caches a sort request of a <see cref="SortingController"/>
        /// </summary>
        /// <param name="parent">The parent node to be sorted</param>
        /// <param name="sortDeeply">indicates whether children's children should be sorted, true for sort recursively</param>
        private void CacheSortingRequest(INetworkInfo parent, bool sortDeeply)
        {
            lock (_syncRoot)
            {
                SortRequest request = new SortRequest(parent, sortDeeply);
                // Requests are equal when they share the parent DtmId. A later request with a
                // different Recursive flag is dropped, and the first one wins.
                if (!_cachedSortRequests.Contains(request))
                {
                    _cachedSortRequests.Add(request);
                }
            }
        }

        /// <summary>
        /// Sorts all the cached nodes
        /// </summary>
        private void SortAllCachedNodes()
        {
            List<SortRequest> toBeSort;
            lock (_syncRoot)
            {
                // This state is reached only if sorting was held back again between queuing on the
                // dispatcher and running.
                if (!IsSortingEnabled)
                {
                    //should not happen
                    return;
                }

                // The list is swapped under the lock, so requests queued during the sort go to a
                // fresh list and are not lost or changed while it is iterated.
                toBeSort = _cachedSortRequests;
                _cachedSortRequests = new List<SortRequest>();
            }

            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
                                                                {
                                                                    toBeSort.ForEach(r => SortChildren(r.Node, r.Recursive));
                                                                });
        }

        private void GridControlProvider_GridControlLocated(object sender, EventArgs e)
        {
            TreeListControl tree = _gridControlProvider.NetworkViewGrid;
            InitializeTreeControlSortSetting(tree);
        }

        private void Column_Loaded(object sender, RoutedEventArgs e)
        {
            TreeListColumn column = sender as TreeListColumn;
            if (column != null)
            {
                //this ensures sorting will activated for the sortOrderColumn
                column.SortOrder = ColumnSortOrder.Ascending;
                column.Loaded -= Column_Loaded;
            }
        }

        /// <summary>
        /// Compares two <see cref="INetworkInfo"/> using the given sortingProperty
        /// </summary>
        private int CompareNode(INetworkInfo currentNode, INetworkInfo nodeToBeCompared, SortingRule sortingRule)
        {
            if (currentNode == null && nodeToBeCompared == null)
            {
                return 0;
            }

            // A null node sorts before any non-null node.
            if (currentNode == null)
            {
                return -1;
            }

            if (nodeToBeCompared == null)
            {
                return 1;
            }

            // Reference equality short-circuits, so a node is never compared against itself by
            // property.
            if (currentNode == nodeToBeCompared)
            {
                return 0;
            }

            return CompareProperties(currentNode, nodeToBeCompared, sortingRule.SortingProperties);
        }

        private int CompareProperties(INetworkInfo currentNode, INetworkInfo nodeToBeCompared, IList<string> properties)
        {
            int result = 0;
            bool protocolCompared = false;
            for (int i = 0; i < properties.Count; i++)
            {
                string sortingProperty = properties[i];
                if (string.IsNullOrEmpty(sortingProperty))
                {
                    //port number not specified, thus node sorting won't be affected
                    continue;
                }

                // A protocol key that appears earlier in the list changes how a later address key
                // is compared.
                if (IsProtocol(sortingProperty))
                {
                    protocolCompared = true;
                }

                if (IsAddress(sortingProperty))
                {
                    // For example, with keys ["ActiveProtocol", "BusAddressForSorting"] the
                    // address compares BusAddressForSorting. With ["BusAddressForSorting"] alone
                    // it compares Address.
                    result = CompareBusAddress(currentNode, nodeToBeCompared, protocolCompared);
                }
                else
                {
                    result = CompareNodeProperty(currentNode, nodeToBeCompared, sortingProperty);
                }

                if (result != 0)
                {
                    break;
                }
            }

            //the last one will be always original order, except for someone queries a value which has no meaning
            if (result == 0)
            {
                result = CompareNodeProperty(currentNode, nodeToBeCompared, OriginalOrder);
            }

            return result;
        }

        /// <summary>
        /// Identifies whether the sortingProperty is address
        /// </summary>
        private bool IsAddress(string sortingProperty)
        {
            return "BusAddressForSorting" == sortingProperty;
        }

        /// <summary>
        /// Identifies whether the sortingProperty is protocol
        /// </summary>
        private bool IsProtocol(string sortingProperty)
        {
            return sortingProperty == "ActiveProtocol";
        }

        /// <summary>
        /// Compares two nodes' bus address, since the protocol may or may not be included, they need special logic
        /// </summary>
        private int CompareBusAddress(INetworkInfo currentNode, INetworkInfo nodeToBeCompared, bool protocolCompared)
        {
            if (protocolCompared)
            {
                return CompareNodeProperty(currentNode, nodeToBeCompared, "BusAddressForSorting");
            }

            return CompareNodeProperty(currentNode, nodeToBeCompared, "Address");
        }

        /// <summary>
        /// Compares the value of certain property of the two given <see cref="INetworkInfo"/>
        /// </summary>
        private int CompareNodeProperty(INetworkInfo nodeA, INetworkInfo nodeB, string sortingProperty)
        {
            int result;
            IComparable valueOfA = ReadPropertyValue(nodeA, sortingProperty);
            IComparable valueOfB = ReadPropertyValue(nodeB, sortingProperty);
            // A null or non-comparable value on the left sorts first, and two such values are equal.
            // When only the right value is null, CompareTo decides.
            if (valueOfA == null)
            {
                result = valueOfB == null ? 0 : -1;
            }
            else
            {
                result = valueOfA.CompareTo(valueOfB);
            }

            return FormatCompareResult(result);
        }

        /// <summary>
        /// Formats the input <paramref name="result"/> so that the result will be no larger than 1 and no less than -1
        /// </summary>
        private int FormatCompareResult(int result)
        {
            // The result is clamped to -1, 0 or 1. For example, a CompareTo result of 42 becomes
            // 1.
            if (result > 0)
            {
                return 1;
            }

            if (result < 0)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Queries the value of given property of the specified node.
        /// </summary>
        /// <param name="node">The node from which the property of is searching</param>
        /// <param name="propertyName">The name of the property</param>
        /// <returns>The <see cref="IComparable"/> value if the property is found in the node and is instanstiable, otherwise null</returns>
        private IComparable ReadPropertyValue(INetworkInfo node, string propertyName)
        {
            // Properties are found by name with reflection on the runtime type. Indexers and
            // unreadable properties yield null.
            PropertyInfo field = node.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (field != null && field.CanRead && !field.GetIndexParameters().Any())
            {
                return field.GetValue(node, null) as IComparable;
            }

            return null;
        }

        private List<INetworkInfo> GatherChildren(INetworkInfo parent)
        {
            // Children with an empty DtmId are excluded, so they never receive a SortOrder.
            return _fdtProject.Nodes.Where(x => x.ParentDtmId == parent.DtmId && !string.IsNullOrEmpty(x.DtmId)).ToList();
        }

        private INetworkInfo GetParentNode(INetworkInfo node)
        {
            // This returns null when no node has the parent's id, for example for the root.
            return _fdtProject.Nodes.FirstOrDefault(x => x.DtmId == node.ParentDtmId);
        }

        /// <summary>
        /// Restores the sorting order by using original order
        /// </summary>
        private void RestoreSortOrder(INetworkInfo parent)
        {
            foreach (INetworkInfo node in GatherChildren(parent))
            {
                // This resets each child's display order to its OriginalOrder value.
                node.SortOrder = node.OriginalOrder;
            }
        }

        /// <summary>
        /// Sorts on the same layer(children of same parent) by the specific criteria defined in given sort rule
        /// </summary>
        /// <param name="parent">The parent <see cref="INetworkInfo"/> to be sorted</param>
        /// <param name="sortDeeply">indicates whether children's children should be sorted, true for sort recursively</param>
        private void SortChildren(INetworkInfo parent, bool sortDeeply)
        {
            List<INetworkInfo> children = GatherChildren(parent);
            if (!children.Any())
            {
                return;
            }

            // The rule is looked up for each parent, so each level of the tree may sort by a
            // different rule.
            SortingRule rule = _sortingRuleStore.GetSuitableSortingRule(parent);

            //If this logic is not present, two DTMs which have the same sort order will revert to default.
            if (string.IsNullOrEmpty(parent.DtmId) && rule.SortingMode == SortingMode.Manual)
            {
                // Sorting the root node level is never supported if the selected rule is set to manual.
                RestoreSortOrder(parent);
            }
            else
            {
                SortChildrenByRule(children, rule);
            }

            if (sortDeeply)
            {
                // Recursion is depth-first through every descendant. The cost grows with tree
                // size, because GatherChildren scans all project nodes at each level.
                SortChildrenDeeply(children);
            }
        }

        private void SortChildrenByRule(List<INetworkInfo> children, SortingRule sortRule)
        {
            if (sortRule.SortingMode == SortingMode.Disabled)
            {
                // Disabled mode copies the order of the project's child list into SortOrder, with
                // positions 0 to n-1. Every project child must have a matching entry, or First
                // throws.
                IProjectNode[] nodes = _projectService.GetProjectNode(GetParentNode(children.First()).DtmId).Children;
                for (int i = 0; i < nodes.Length; i++)
                {
                    children.First(x => x.DtmId == nodes[i].ListItem.DTMID).SortOrder = i;
                }
                return;
            }

            // List.Sort is not stable, so the OriginalOrder tie-break is what keeps equal nodes in
            // a fixed order.
            children.Sort((x, y) => CompareNode(x, y, sortRule));

            for (int i = 0; i < children.Count; i++)
            {
                // SortOrder is rewritten as 0 to n-1 in sorted order. The ascending SortOrder
                // column then shows that order.
                children[i].SortOrder = i;
            }
        }

        private void SortChildrenDeeply(IEnumerable<INetworkInfo> children)
        {
            foreach (INetworkInfo child in children)
            {
                SortChildren(child, true);
            }
        }

        /// <summary>
        /// Represents a request which describes how a <see cref="SortingController"/> should sort children under same parent of a given node.
        /// </summary>
        private class SortRequest
        {
            public SortRequest(INetworkInfo node, bool recursive = false)
            {
                Node = node;
                Recursive = recursive;
            }

            public INetworkInfo Node { get; private set; }

            public bool Recursive { get; set; }

            public override bool Equals(object obj)
            {
                SortRequest request = obj as SortRequest;
                if (request == null)
                {
                    return false;
                }

                // Equality and the hash use only the Node's DtmId and ignore Recursive. Node and
                // DtmId must not be null.
                return request.Node.DtmId == Node.DtmId;
            }

            public override int GetHashCode()
            {
                return Node.DtmId.GetHashCode();
            }

            public override string ToString()
            {
                return string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Sort child nodes of DTM [{0}] {1}recursively", Node.DtmId, Recursive ? "" : "un");
            }
        }

        private bool IsSortingEnabled
        {
            get
            {
                lock (_syncRoot)
                {
                    // The lock gives a consistent read of the counter, which is changed under the
                    // same lock.
                    return _disableSortingCount == 0;
                }
            }
        }
    }
}
