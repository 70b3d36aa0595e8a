/*
 * Base class for actions that switch all DTMs of the open project online or offline. The
 * constructor stores the project, fetches the localize service from the service locator and
 * subscribes to the project service's DTMStateChanged event; Dispose removes that subscription. A
 * state change for a DTM that belongs to a project node is passed on through OnUpdateState, so the
 * derived IsExecutable can be checked again. CanExecute copies IsExecutable into Enabled. Two
 * static stack-based traversals over the project tree serve derived classes: one finds leaf nodes
 * for the online path, the other lists every node for the enable checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Communication;

namespace MelmeNix.Application.Actions
{
    public abstract class BaseGoOnlineOffAllDtmsAction : ProgressAction
    {
        protected readonly IFdtProject _fdtProject;
        /// <summary>
        /// The new modifier hides a base member of the same name; derived classes reach this field,
        /// which the constructor fills from the service locator.
        /// </summary>
        protected new readonly ILocalizeService _localizeService;

        /// <summary>
        /// Empty strings go to the base constructor in place of the progress title and label.
        /// </summary>
        protected BaseGoOnlineOffAllDtmsAction(IFdtProject fdtProject) : base(string.Empty, string.Empty)
        {
            _fdtProject = fdtProject;
            _localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            // Subscribing here means each instance listens from construction until Dispose, so
            // every created action must be disposed.
            RegisterEvents();
        }

        private void OnDTMStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            // Events for DTM ids with no project node are ignored and do not trigger a state
            // update.
            var projectNode = ProjectService.GetProjectNode(dtmId);
            if (projectNode != null)
            {
                OnUpdateState(this, null);
            }
        }

        protected void RegisterEvents()
        {
            ProjectService.Events.DTMStateChanged += OnDTMStateChanged;
        }

        protected void UnregisterEvents()
        {
            // ProjectService is read once and null-checked, so unsubscribing during teardown does
            // not throw when the service is no longer available.
            var projectService = ProjectService;
            if (projectService != null)
            {
                projectService.Events.DTMStateChanged -= OnDTMStateChanged;
            }
            
        }

        protected override bool PrepareExecute()
        {
            return true;
        }

        public override bool CanExecute(EventArgs eventArgs)
        {
            // Enabled is kept in step with each CanExecute query, and IsExecutable is evaluated
            // twice.
            Enabled = IsExecutable;
            return IsExecutable;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Base disposal runs first, then the state-change handler is detached.
            UnregisterEvents();
        }

        #region Recursive Node Helpers

        /// <summary>
        /// Depth-first traversal that yields any leaf node as defined by a predicate
        /// </summary>
        /// <param name="rootNodes">The list of nodes to start your search.</param>
        /// <param name="children">Function that returns the children of a node.</param>
        /// <param name="isLeaf">Function that decides whether a node in the traversal should be considered a leaf.</param>
        /// <returns>Lazily evaluated list of nodes that satisfy the isLeaf predicate.</returns>
        protected static IEnumerable<IProjectNode> GetLeafNodes(
            IEnumerable<IProjectNode> rootNodes,
            Func<IProjectNode, IEnumerable<IProjectNode>> children, 
            Func<IProjectNode, bool> isLeaf)
        {
            // Node traversal using Depth First Search (DFS)
            // Any leaf node encountered is yielded as part of the returned IEnumerable
            var nodes = new Stack<IProjectNode>(rootNodes);
            // Stack built from rootNodes pops the last root first; for roots [A, B], B is examined
            // before A.
            while (nodes.Any())
            {
                var current = nodes.Pop();
                if (isLeaf(current))
                {
                    yield return current;
                }
                else
                {
                    foreach (var child in children(current))
                    {
                        // A child that is a leaf is yielded at once, before any node still on the
                        // stack, instead of being pushed and popped later.
                        if (isLeaf(child))
                        {
                            yield return child;
                        }
                        else
                        {
                            nodes.Push(child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists every node reachable from rootNodes exactly once, in pre-order, taking the
        /// last-pushed node first. With roots [A, B] where A has child C, the output is B, A, C.
        /// The visited set stops duplicates and cycles.
        /// </summary>
        protected static IEnumerable<IProjectNode> GetAllNodes(
            IEnumerable<IProjectNode> rootNodes,
            Func<IProjectNode, IEnumerable<IProjectNode>> getChildren)
        {
            var visited = new HashSet<IProjectNode>();
            var stack = new Stack<IProjectNode>();

            foreach (var node in rootNodes)
                stack.Push(node);

            while (stack.Count != 0)
            {
                var current = stack.Pop();

                // HashSet.Add returns false for a node already seen, so a node reached by two
                // paths is yielded only once.
                if (visited.Add(current))
                {
                    yield return current;

                    var children = getChildren(current);
                    // A null children list is treated as empty; children already visited are not
                    // pushed again.
                    var notVisitedChildren = children?.Where(n => !visited.Contains(n));
                    foreach (var child in notVisitedChildren ?? Enumerable.Empty<IProjectNode>())
                        stack.Push(child);
                }
            }
        }

        #endregion
    }
}
