/*
 * Compares desktop object pools recorded from a saved metadata document against the pools now
 * loaded, and marks the differences in the editor tree. Init records each saved pool as a list of
 * DeletedObjectInfo entries (an access path plus a GUID or substitute identity) stored against the
 * pool's GUID. HighlightDifferences is called per current pool. It removes that pool's entry from
 * the table, adds deleted-item nodes under the master tree's third root for saved paths that no
 * longer resolve, and flags related tree nodes as new. HighlightMissingPools lists whatever
 * entries remain, so calling it before HighlightDifferences would list every saved pool as
 * missing.
 */
#region Using directives

using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Events;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

#endregion Using directives

namespace Callalor.DDP.DDPMenuEditor
{
	#region struct DeletedObjectInfo


	/// <summary>
	/// Describes one recorded object of a pool: its access path and, where available, a GUID or
	/// substitute identity string. Because it is a struct, ArrayList.Contains compares instances
	/// field by field, so two entries match only when both strings are equal.
	/// </summary>
	public struct DeletedObjectInfo
	{
		private string accessPath;
		public string AccessPath
		{
			get
			{
				return accessPath;
			}
			set
			{
				accessPath = value;
			}
		}

        /// <summary>
        /// This stays null for slot items, sub-list items, and action groups whose slot item
        /// reference is not by GUID.
        /// </summary>
        private string additionalInfo;
        public string AdditionalInfo
        {
            get
            {
                return additionalInfo;
            }
            set
            {
                additionalInfo = value;
            }
        }

	}
	#endregion struct DeletedObjectInfo

	#region class DDPDesktopObjectPoolVersionManager
	
	public class DDPDesktopObjectPoolVersionManager
	{
		#region Private members
		// ==================================================================================

        private readonly Hashtable desktopObjectPools = new Hashtable();

		// ==================================================================================
		#endregion

		#region Constructor
		// ==================================================================================
		
		public DDPDesktopObjectPoolVersionManager()
		{
		}
		
		// ==================================================================================
		#endregion

		#region Public Properties
		// ==================================================================================

        private bool ignoreNewPools = true;
		/// <summary>
		/// Starts true, and while it is true HighlightDifferences returns without marking or
		/// removing anything.
		/// </summary>
		public bool IgnoreNewPools
		{
			get
			{
				return ignoreNewPools;
			}
			set
			{
                ignoreNewPools = value;
			}
		}

		// ==================================================================================
		#endregion

		#region Public Methods
		// ==================================================================================

		public static DDPDesktopObjectPoolVersionManager GetInstance()
		{
			// Returns the single instance held by the static creation manager declared at the end
			// of the class.
			return _serviceCreationManager.GetServiceInstance();
		}

		public void Init(XmlDocument xmlInit)
		{
			// Reads every child of the root's DesktopObjectPools element as a pool with a
			// definition attribute. A missing element or attribute throws.
			XmlNodeList list = xmlInit.DocumentElement.SelectSingleNode("DesktopObjectPools").ChildNodes;
			for (int i = 0; i < list.Count; i++)
			{
				XmlNode currentItem = list[i];
				DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
                pool.LoadXml(currentItem.Attributes["definition"].Value);

                // The key is the freshly built path list and the value is the pool GUID. ArrayList
                // keys hash by reference, so Add never sees a duplicate key even when two pools
                // share a GUID.
                desktopObjectPools.Add(this.GetAccessPaths(pool), pool.GUID);
			}
		}

		/// <summary>
		/// Clears all existing nodes.
		/// </summary>
		public void ClearAll()
		{
			// Node index 2 of the master tree is where deleted-item and missing-pool nodes are
			// placed.
			DDPMenuEditorTreeNode node = DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[2] as DDPMenuEditorTreeNode;
			node.Nodes.Clear();
		}
        
        public void HighlightDifferences(DesktopObjectPool pool)
        {
            DDPMenuEditorTreeNode node = DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[2] as DDPMenuEditorTreeNode;

            // Checked only after the target node is fetched, so with IgnoreNewPools true the table
            // is left untouched.
            if (this.IgnoreNewPools)
            {
                return;
            }

            // A GUID that is absent from the saved table means the whole pool is new, so every
            // tree node related to it is flagged.
            if (!desktopObjectPools.ContainsValue(pool.GUID)) // then check if it is a new one
            {
                ArrayList relatedNodes = DDPMenuEditorNodeManager.GetInstance().GetAllRelatedNodes(pool.GUID);
                for (int i = 0; i < relatedNodes.Count; i++)
                {
                    (relatedNodes[i] as DDPMenuEditorTreeNode).NewObject = true;
                }
            }
            else // the pool is known
            {
                ArrayList storedDeletedObjectInfos = null;
                // Searches for the saved path list of this GUID, because the table is keyed by
                // path list and not by GUID.
                foreach (DictionaryEntry entry in desktopObjectPools)
                {
                    if ((string)entry.Value == pool.GUID)
                    {
                        storedDeletedObjectInfos = entry.Key as ArrayList;
                        break;
                    }
                }
                // Once this entry is removed, HighlightMissingPools skips the pool. A second call
                // for the same GUID would treat the pool as new.
                desktopObjectPools.Remove(storedDeletedObjectInfos);

                // find deleted items
                for (int i = 0; i < storedDeletedObjectInfos.Count; i++)
                {
                    // A saved path that no longer resolves in the current pool becomes a
                    // deleted-item node under the tree's third root.
                    DesktopObject item = pool.FindChild(((DeletedObjectInfo)storedDeletedObjectInfos[i]).AccessPath);
                    if (item == null)
                    {
                        DDPDeletedItemWrapper wrapper = new DDPDeletedItemWrapper((DeletedObjectInfo)storedDeletedObjectInfos[i]);
                        wrapper.Create(node);
                    }
                }

                // find new items
                /// There are new items if the collection (of storedAccessPath) doesn't contain the newly created child paths
                ArrayList childItems = GetAccessPaths(pool);
                // Current entries are rebuilt the same way as in Init. An entry not found among
                // the saved ones, comparing both path and identity string, counts as new. For
                // example, an action at an unchanged path whose GUID changed is reported as new
                // but not as deleted, since the deleted check looks up paths only.
                for (int i = 0; i < childItems.Count; i++)
                {
                    if (!storedDeletedObjectInfos.Contains(childItems[i]))
                    {
                        // The child is looked up again by path so that its type decides how
                        // related tree nodes are found.
                        DesktopObject child = pool.FindChild(((DeletedObjectInfo)childItems[i]).AccessPath);

                        ArrayList newNodes = null;
                        // Actions and slot items are matched through their own GUID.
                        if (child.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.Action)) || child.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ActionGroupSlotItem)))
                        {
                            newNodes = DDPMenuEditorNodeManager.GetInstance().GetAllRelatedNodes(child.GUID);
                        }
                        else if (child is Callalor.DDP.DesktopObjects.Actions.ActionGroup) // ActionGroup
                        {
                            // Action groups are matched through the GUID of their slot item
                            // reference, and are left unmarked when the reference is not by GUID;
                            // sub-list items are left unmarked.
                            IDesktopObjectReferenceInfo info = (child as Callalor.DDP.DesktopObjects.Actions.ActionGroup).ActionGroupSlotItemReference;
                            IReferenceInfo refInfo = info.ReferenceInfo;
                            IReferenceByGUIDInfo guidInfo = refInfo as IReferenceByGUIDInfo;
                            if (guidInfo != null)
                            {
                                newNodes = DDPMenuEditorNodeManager.GetInstance().GetAllRelatedNodes(guidInfo.GUID);
                            }
                        }

                        // Sub-list items and action groups without a GUID reference leave newNodes
                        // null and mark nothing.
                        if (newNodes != null)
                        {
                            for (int j = 0; j < newNodes.Count; j++)
                            {
                                (newNodes[j] as DDPMenuEditorTreeNode).NewObject = true;
                            }
                        }
                    }
                }

				// The deleted-items root is enabled only in the known-pool branch, not for a new
				// pool.
				node.Enabled = true;
            }
        }

        public void HighlightMissingPools()
        {
            DDPMenuEditorTreeNode productNode = DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[2] as DDPMenuEditorTreeNode;
            // Each entry still in the table is a saved pool that no HighlightDifferences call
            // matched.
            foreach (DictionaryEntry entry in desktopObjectPools)
            {
                // AccessPath
                string guid = entry.Value as string;
                ArrayList accessPaths = entry.Key as ArrayList;

                // Adds one deleted-pool node per missing pool, labelled with its GUID, holding one
                // deleted-item node for each saved entry.
                DDPMenuEditorTreeNode node = new DDPMenuEditorTreeNode();
                node.DeletedObject = true;
                node.Text = "DesktopObjectPool: " + guid;

                productNode.Nodes.Add(node);
                for (int i = 0; i < accessPaths.Count; i++)
                {
                    DeletedObjectInfo info = (DeletedObjectInfo)accessPaths[i];
                    DDPDeletedItemWrapper wrapper = new DDPDeletedItemWrapper(info);
                    wrapper.Create(node);
                }
            }
        }

        private string GetNameFromAccessPath(string accessPath)
        {
            // Returns the text after the last '[' with trailing ']' characters removed; for
            // example, Menu[File][Open] gives Open. With no '[', LastIndexOf returns -1, so the
            // whole string is kept minus any trailing brackets.
            int index = accessPath.LastIndexOf("[");
            return accessPath.Substring(index+1).TrimEnd(new char[]{']'});
        }

        private ArrayList GetAccessPaths(DesktopObjectPool pool)
        {
            ArrayList paths = new ArrayList();

            // Records whether the pool was created here, so that only a pool created by this
            // method is destroyed again at the end.
            bool createdPool = false;

            IDesktopObjectPoolManager poolManager = FoundationObjects.Services.ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            // A pool that is not yet created is created through the pool manager service before
            // its actions and groups are read.
            if (!pool.IsCreated)
            {
                poolManager.CreateDesktopObjectPool(pool);
                createdPool = true;
            }

            // add all actions......
			for (int i = 0; i < pool.Actions.Count; i++)
			{
				string path = pool.Actions[i].AccessPath;
                DeletedObjectInfo info = new DeletedObjectInfo();
                info.AccessPath = path;
                info.AdditionalInfo = pool.Actions[i].GUID;

                // An action without a GUID gets a substitute identity: its attached pool's GUID
                // followed by its access path.
                if (info.AdditionalInfo == string.Empty)
                {
                    info.AdditionalInfo = pool.Actions[i].AttachedDesktopObjectPool.GUID + pool.Actions[i].AccessPath;
                }

				paths.Add(info);
			}

            // add all single action groups......
			for (int i = 0; i < pool.ActionGroups.Count; i++)
			{
                Callalor.DDP.DesktopObjects.Actions.ActionGroup group = pool.ActionGroups[i];
                string path = group.AccessPath;

				DeletedObjectInfo info = new DeletedObjectInfo();

                IDesktopObjectReferenceInfo referenceInfo = group.ActionGroupSlotItemReference;
                // A group's identity is its slot item reference GUID when that reference is by
                // GUID. Otherwise AdditionalInfo stays null.
                if (referenceInfo.ReferenceInfo is IReferenceByGUIDInfo)
                {
                    info.AdditionalInfo = ((IReferenceByGUIDInfo)referenceInfo.ReferenceInfo).GUID;
                }

				info.AccessPath = path;
				paths.Add(info);
                // Each group is recorded before its nested items, which are appended right after
                // it.
                this.CheckActionContainer(paths, pool.ActionGroups[i]);
			}

            if (createdPool)
            {
                poolManager.DestroyDesktopObjectPool(pool);
            }

			return paths;
		}

        private void CheckActionContainer(ArrayList paths, DesktopObject container)
        {
            Callalor.DDP.DesktopObjects.Actions.ActionGroupItemList actionItems = null;
            // IsSubclassOf is false for the exact type itself, so only types derived from
            // ActionGroup take this branch, and anything else is cast to ActionSubListItem.
            if (container.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ActionGroup)))
            {
                actionItems = (container as Callalor.DDP.DesktopObjects.Actions.ActionGroup).SubItems;
            }
            else
            {
                actionItems = (container as Callalor.DDP.DesktopObjects.Actions.ActionSubListItem).SubItems;
            }
            
            // check for new entries in other containers
			for (int i = 0; i < actionItems.Count; i++)
			{
                DeletedObjectInfo info = new DeletedObjectInfo();
                // Only slot items and sub-list items are recorded, by path alone. Sub-lists are
                // then descended into depth first, so their items follow them in the list.
                if (actionItems[i].GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ActionGroupSlotItem)))
                {
                    info.AccessPath = actionItems[i].AccessPath;
                    paths.Add(info);
                }
                else if (actionItems[i].GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ActionSubListItem)))
                {
                    info.AccessPath = actionItems[i].AccessPath;
                    paths.Add(info);
                    this.CheckActionContainer(paths, actionItems[i]);
                }
			}
        }

		// ==================================================================================
		#endregion

		static readonly ServicesCreationManager<DDPDesktopObjectPoolVersionManager> _serviceCreationManager = new ServicesCreationManager<DDPDesktopObjectPoolVersionManager>();
	}
	
	#endregion class DDPDesktopObjectPoolVersionManager
}
