/*
 * Provides shared search and removal helpers over a StructuredLayerRoot, whose ActionContainers
 * each hold a tree of StructuredItem lists. An item is found either through each container's
 * lookup table, using the key ActionImplKeyGenerator derives from an API-layer object, or by
 * walking the trees recursively. Deleting an item always breaks its API-layer link before removing
 * it from its list. The instance keeps one root for the key-based lookup, while the static helpers
 * take the root as an argument.
 */
using System;
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    public class ControllerBase
    {
        private StructuredLayerRoot _containers;

        public ControllerBase(StructuredLayerRoot containers)
        {
            _containers = containers;
        }

        public StructuredLayerRoot Containers
        {
            set { _containers = value; }
            get { return _containers; }
        }


        /// <summary>
        /// Visits every container, so an item matching the key is removed from each container tree
        /// it occurs in, not just the first.
        /// </summary>
        protected static void DeleteItem(string key, StructuredLayerRoot containers)
        {
            foreach (StructuredActionContainer container in containers.ActionContainers.Values)
            {
                DeleteItem(key, container.SubItems);
            }
        }

        protected static void DeleteItem(StructuredItem item, StructuredLayerRoot containers)
        {
            foreach (StructuredActionContainer container in containers.ActionContainers.Values)
            {
                DeleteItem(item, container.SubItems);
            }
        }
        
        /// <summary>
        /// A match in this list is disconnected and removed, and that ends the search of this list,
        /// so the list is never iterated after it changes. Without a match, each child's list is
        /// searched, and the search of the siblings goes on even after a deeper match.
        /// </summary>
        private static void DeleteItem(string key, StructuredItemList subItems)
        {
            LinkedListNode<StructuredItem> itemNode = subItems.FindByKey(key);
            
            if(itemNode != null)
            {
                // Break APILayer linkage
                itemNode.Value.DisconnectFromAPILayer();

                // Remove from structured layer
                subItems.Remove(itemNode.Value);
                
                return;
            }

            foreach (StructuredItem childItem in subItems)
            {
                DeleteItem(key, childItem.SubItems);
            }
        }

        /// <summary>
        /// Same walk as the key overload, but matches with LinkedList.Find, which compares by
        /// Equals instead of by key.
        /// </summary>
        private static void DeleteItem(StructuredItem item, LinkedList<StructuredItem> subItems)
        {
            LinkedListNode<StructuredItem> itemNode = subItems.Find(item);

            if (itemNode != null)
            {
                // Break APILayer linkage
                itemNode.Value.DisconnectFromAPILayer();

                // Remove from structured layer
                subItems.Remove(itemNode.Value);
                return;
            }

            foreach (StructuredItem childItem in subItems)
            {
                DeleteItem(item, childItem.SubItems);
            }
        }

        protected StructuredItem FindByActionGroupItem(ActionGroupItem actionGroupItem)
        {
            return FindByActionGroupItem(actionGroupItem, _containers);
        }

        protected static StructuredItem FindByActionGroupItem(ActionGroupItem actionGroupItem, StructuredLayerRoot containers)
        {
            // The lookup uses each container's lookup table by key, not the tree, and the first
            // container that holds the key wins.
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(actionGroupItem);

            return FindByActionGroupItem(key, containers);
        }

        protected static StructuredItem FindByActionGroupItem(string key, StructuredLayerRoot containers)
        {
            foreach (StructuredActionContainer container in containers.ActionContainers.Values)
            {
                if (container.HasLookupItem(key))
                {
                    return container.GetLookupItem(key);
                }
            }

            return null;
        }

        public StructuredActionContainer FindContainer(ActionContainer container, StructuredLayerRoot containers)
        {
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);

            foreach (StructuredActionContainer structuredContainer in containers.ActionContainers.Values)
            {
                // The comparison ignores case, so keys that differ only in letter case match the
                // same container.
                if( String.Compare(structuredContainer.Key, key, true) == 0)
                {
                    return structuredContainer;
                }
            }
            return null;
        }

        public StructuredItemList FindCustomizedItems(StructuredLayerRoot containers)
        {
            StructuredItemList customItems = new StructuredItemList();
            foreach (StructuredActionContainer container in containers.ActionContainers.Values)
            {
                FindCustomizedItems(container.SubItems, customItems);
            }

            return customItems;
        }

        /// <summary>
        /// Walks the tree in pre-order: an end-user item is appended before its children, and its
        /// children are still searched, so nested end-user items appear after their parents.
        /// </summary>
        private static void FindCustomizedItems(IEnumerable<StructuredItem> subItems, LinkedList<StructuredItem> results)
        {
            foreach (StructuredItem item in subItems)
            {
                if (item.CreatedByEndUser)
                {
                    results.AddLast(item);
                }
                if (item.SubItems.Count > 0)
                {
                    FindCustomizedItems(item.SubItems, results);
                }
            }
        }
    }
}
