/*
 * Keeps the menu bar being edited as an ActionGroup inside a private desktop object pool that is
 * registered with the pool manager service, and exposes it as the root wrapper of the menu editor
 * tree. The constructor builds the pool and group and hooks the group's sub-item add and remove
 * events, which set the dirty flag. CanAccept filters nodes dropped on the root, and the context
 * menu offers three add actions that only appear when the menu bar itself or a single sub-list
 * item is selected. GetMenuDefinition saves the pool to XML. LoadMenuDefinition replaces the pool
 * with one loaded from XML and rebuilds the child wrappers, and Refresh runs save, Destroy and
 * load in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Resources;


using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;

namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// Wraps the editable menu bar action group together with its own desktop object pool.
    /// </summary>
    public class DDPMenubarWrapper : DDPWrapper
    {
        //Added MenuEditor-DesktopObjectPool for getting the xml-definition only from the needed ActionGroup
        private DesktopObjectPool menuEditorPool;
        /// <summary>
        /// Always the ActionGroup named "DDPMenuEditorActionGroup"; LoadMenuDefinition finds it
        /// again by that exact name, so the name must survive the XML round trip.
        /// </summary>
        private ActionGroup group;

        /// <summary>
        /// Only records adds and removes on the group's direct sub-items; changes deeper down are
        /// reported through the child wrappers' own IsDirty.
        /// </summary>
        private bool isDirty;

        public DDPMenubarWrapper()
        : base(null)
        {
            menuEditorPool = DesktopObjectPool.NewDesktopObjectPool();
            menuEditorPool.GUID = Guid.NewGuid().ToString();
            // Registration is skipped when the service is not available, but the pool is still
            // used locally.
            IDesktopObjectPoolManager POOL_MANAGER_SERVICE = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            if (POOL_MANAGER_SERVICE != null)
            {
                POOL_MANAGER_SERVICE.CreateDesktopObjectPool(menuEditorPool);
            }

            group = menuEditorPool.NewActionGroup();
            group.Name = "DDPMenuEditorActionGroup";
            // Binds the group to the frame manager's menu base slot, so its items land in the main
            // menu.
            group.ActionGroupSlotItemReference.SetByGUID(DesktopServices.DesktopFrameManager.DesktopFrameManagerService.MenuBaseSlotGUID);
            // Exposes the group to the base class as the wrapped object.
            wrappedObject = group;
            menuEditorPool.ActionGroups.Add(group);

            group.SubItems.ObjectAdded += new Callalor.DDP.DesktopObjects.Events.ObjectAddedEventHandler(SubItems_ObjectAdded);
            group.SubItems.ObjectRemoved += new Callalor.DDP.DesktopObjects.Events.ObjectRemovedEventHandler(SubItems_ObjectRemoved);

        }

        public override void Create(TreeNode parentNode)
        {
            // Later methods read node.TreeView and cast it to DDPMenuEditorTreeView, so parentNode
            // has to be a DDPMenuEditorTreeNode in such a view.
            node = parentNode as DDPMenuEditorTreeNode;
            // Tree handlers find this wrapper from the node through its Tag.
            parentNode.Tag = this;
        }

        public override bool CanAccept(ArrayList nodes)
        {
            // GUIDs already seen in this drop; frame slot items and action groups share this list,
            // so a frame slot GUID equal to a group's slot reference GUID also counts as a
            // duplicate.
            ArrayList createdGUIDs = new ArrayList();
            for (int i = 0; i < nodes.Count; i++)
            {
                // A node whose Tag is not a wrapper rejects the whole drop, as does any later
                // rejected node.
                DDPWrapper wrapper = (((TreeNode)nodes[i]).Tag as DDPWrapper);

                if (wrapper == null)
                {
                    return false;
                }

                // Only slot item subclasses, view items, sub-list items, action groups, frame slot
                // items and action subclasses may be dropped on the menu bar.
                if (!wrapper.GetType().IsSubclassOf(typeof(DDPActionGroupSlotItemWrapper)) &&
                    wrapper.GetType() != typeof(DDPActionViewItemWrapper) &&
                    wrapper.GetType() != typeof(DDPActionSubListItemWrapper) &&
                    wrapper.GetType() != typeof(DDPActionGroupWrapper) &&
                    wrapper.GetType() != typeof(DDPFrameActionGroupSlotItemWrapper) &&
                    !wrapper.GetType().IsSubclassOf(typeof(DDPActionWrapper)))
                {
                    return false;
                }

                //ActionGroupSlotItem cant be dragged in the root folder
                if (wrapper.GetType().IsSubclassOf(typeof(DDPActionGroupSlotItemWrapper)))
                {
                    // Custom slot items whose GUID the GUID manager created are refused when they
                    // come from the applications tree, and external slot items are always refused;
                    // other slot item subclasses pass this check.
                    if (wrapper.GetType() == typeof(DDPCustomActionGroupSlotItemWrapper) &&
                        DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPCustomActionGroupSlotItemWrapper)wrapper).GUID) &&
                        wrapper.Node.TreeView == DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView)
                    {
                        return false;
                    }
                    else if(wrapper.GetType() == typeof(DDPExternalActionGroupSlotItemWrapper)){
                        return false;
                    }
                }

                //FrameActionGroupSlotItems must be unique
                if (wrapper.GetType() == typeof(DDPFrameActionGroupSlotItemWrapper))
                {
                    // For example, two frame slot items with GUID "A" in one drop: the first adds
                    // "A" to the list and the second is refused. A GUID the GUID manager already
                    // holds is refused on its own.
                    if (createdGUIDs.Contains(((DDPFrameActionGroupSlotItemWrapper)wrapper).GUID) ||
                        DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPFrameActionGroupSlotItemWrapper)wrapper).GUID))
                    {
                        return false;
                    }
                    createdGUIDs.Add(((DDPFrameActionGroupSlotItemWrapper)wrapper).GUID);
                }

                //ActionGroupSlotItems must be unique
                if (wrapper.GetType() == typeof(DDPActionGroupWrapper))
                {
                    // Action groups are only checked against this drop, not against the GUID
                    // manager.
                    if (createdGUIDs.Contains(((DDPActionGroupWrapper)wrapper).ActionGroupSlotItemReferenceGUID))
                    {
                        return false;
                    }
                    createdGUIDs.Add(((DDPActionGroupWrapper)wrapper).ActionGroupSlotItemReferenceGUID);
                }
            }

            // An empty node list is accepted.
            return true;
        }

        public override void CreateContextMenu()
        {
            // The actions and context menu are created in the editor manager's shared pool, while
            // the context menu is also listed in this wrapper's pool.
            DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
            this.contextMenu = pool.NewContextMenu();
            this.menuEditorPool.ContextMenus.Add(contextMenu);

            CommandAction addSlotItemAction = pool.NewCommandAction();
            // The caption is a resource token resolved through the editor assembly's resource
            // description.
            addSlotItemAction.Text.Token = "AddActionGroupSlotItem";
            addSlotItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

            CommandAction addActionViewItemAction = pool.NewCommandAction();
            addActionViewItemAction.Text.Token = "AddActionViewItem";
            addActionViewItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

            CommandAction addActionSubListItemAction = pool.NewCommandAction();
            addActionSubListItemAction.Text.Token = "AddActionSubListItem";
            addActionSubListItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

            addSlotItemAction.IsCustomizable = false;
            addActionViewItemAction.IsCustomizable = false;
            addActionSubListItemAction.IsCustomizable = false;

            pool.Actions.Add(addSlotItemAction);
            pool.Actions.Add(addActionViewItemAction);
            pool.Actions.Add(addActionSubListItemAction);

            addSlotItemAction.Click += new EventHandler(addSlotItemAction_Click);
            addActionViewItemAction.Click += new EventHandler(addActionViewItemAction_Click);
            addActionSubListItemAction.Click += new EventHandler(addActionSubListItemAction_Click);

            // Each action is wrapped in an ActionViewItem, and ShowContextMenu relies on every
            // sub-item of the context menu being an ActionViewItem.
            ActionViewItem addSlotItemActionViewItem = pool.NewActionViewItem();
            addSlotItemActionViewItem.ActionReference.SetByObject(addSlotItemAction);

            ActionViewItem addActionViewItemActionViewItem = pool.NewActionViewItem();
            addActionViewItemActionViewItem.ActionReference.SetByObject(addActionViewItemAction);

            ActionViewItem addActionSubListItemActionViewItem = pool.NewActionViewItem();
            addActionSubListItemActionViewItem.ActionReference.SetByObject(addActionSubListItemAction);

            contextMenu.SubItems.Add(addSlotItemActionViewItem);
            contextMenu.SubItems.Add(addActionViewItemActionViewItem);
            contextMenu.SubItems.Add(addActionSubListItemActionViewItem);

        }

        public override void ShowContextMenu()
        {
            bool disableActionMenuItems=false;
            if (contextMenu == null)
            {
                CreateContextMenu();
            }
            if (contextMenu != null)
            {
                // More than one selected node hides the actions and shows no menu at all.
                if (((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count > 1)
                {
                    //Disable actions when multiple nodes are selected
                    disableActionMenuItems = true;
                }
                else
                {
                    // With exactly one selected node, a wrapper other than a sub-list item or this
                    // menu bar hides the actions. With no selection the loop does not run and the
                    // menu is shown with the actions visible.
                    for (int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
                    {
                        TreeNode nodeItem = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
                        DDPWrapper wrapper = nodeItem.Tag as DDPWrapper;
                        if( wrapper != null && wrapper.GetType() != typeof( DDPActionSubListItemWrapper ) && wrapper.GetType() != typeof( DDPMenubarWrapper ) )
                        {
                            //Disable actions when a single node other than a SubListItem or the menu bar is selected
                            disableActionMenuItems = true;
                            break;
                        }
                    }
                }

                for (int j = 0; j < this.contextMenu.SubItems.Count; j++)
                {
                    ActionViewItem actionViewItem = this.contextMenu.SubItems[j] as ActionViewItem;
                    if (disableActionMenuItems == true)
                    {
                        // Visibility is set on the referenced action, not on the view item.
                        actionViewItem.ActionReference.Reference.Visible = false;
                    }
                    else
                    {
                        actionViewItem.ActionReference.Reference.Visible = true;
                    }
                }
            }
            if (disableActionMenuItems == false)
            {
                // The base menu is only shown when the actions are usable, so a disabled state
                // shows nothing.
                base.ShowContextMenu();
            }
        }

        /// <summary>
        /// True if this group changed directly or if any child wrapper reports a change, checked
        /// recursively through the children.
        /// </summary>
        public override bool IsDirty()
        {
            if (isDirty)
            {
                return isDirty;
            }
            for (int i = 0; i < childWrappers.Count; i++)
            {
                if (childWrappers[i].IsDirty())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the flag for the whole subtree, mirroring IsDirty.
        /// </summary>
        public override void ClearDirty()
        {
            isDirty = false;
            for (int i = 0; i < childWrappers.Count; i++)
            {
                childWrappers[i].ClearDirty();
            }
        }

        /// <summary>
        /// Unregisters the pool and tears down and forgets every child wrapper; the group, its
        /// event handlers and the menuEditorPool field stay as they are until LoadMenuDefinition
        /// replaces them.
        /// </summary>
        public override void Destroy()
        {
            IDesktopObjectPoolManager POOL_MANAGER_SERVICE = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            if (POOL_MANAGER_SERVICE != null)
            {
                POOL_MANAGER_SERVICE.DestroyDesktopObjectPool(menuEditorPool);
            }
            for (int i = 0; i < childWrappers.Count; i++)
            {
                childWrappers[i].Destroy();
            }
            childWrappers.Clear();
        }

        public void Refresh()
        {
            // The definition has to be captured before Destroy, since Destroy unregisters the pool
            // and discards the child wrappers that LoadMenuDefinition then rebuilds.
            string menuDefinition = this.GetMenuDefinition();
            this.Destroy();
            this.LoadMenuDefinition(menuDefinition);
        }

        public string GetMenuDefinition()
        {
            try
            {
                // The flag is cleared before saving is attempted, so it is also cleared when
                // SaveXml throws.
                isDirty = false;
                return this.menuEditorPool.SaveXml();
            }
            catch (Exception e)
            {
                // Any failure reaches callers as GetMenuDefinitionException with the original as
                // inner exception.
                throw new GetMenuDefinitionException(e.Message, e);
            }
        }

        public void LoadMenuDefinition(String definition)
        {
            try
            {
                // Detaches from the old group so its events no longer mark this wrapper dirty;
                // removal works with a new delegate because delegates compare by target and
                // method.
                group.SubItems.ObjectAdded -= new Callalor.DDP.DesktopObjects.Events.ObjectAddedEventHandler(SubItems_ObjectAdded);
                group.SubItems.ObjectRemoved -= new Callalor.DDP.DesktopObjects.Events.ObjectRemovedEventHandler(SubItems_ObjectRemoved);

                IDesktopObjectPoolManager POOL_MANAGER_SERVICE = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
                // Unlike the constructor and Destroy, this path uses the service without checking
                // it for null.
                POOL_MANAGER_SERVICE.DestroyDesktopObjectPool(menuEditorPool);

                // Drops the old group from the old pool by name before the pool reference is
                // replaced.
                menuEditorPool.ActionGroups.Remove(group.Name);

                menuEditorPool = DesktopObjectPool.NewDesktopObjectPool();
                // The loaded XML must contain an action group named "DDPMenuEditorActionGroup", or
                // the lookup below finds nothing.
                menuEditorPool.LoadXml(definition);
                POOL_MANAGER_SERVICE.CreateDesktopObjectPool(menuEditorPool);

                group = menuEditorPool.ActionGroups["DDPMenuEditorActionGroup"];
                // Reattaches the dirty tracking to the group that was loaded.
                group.SubItems.ObjectAdded += new Callalor.DDP.DesktopObjects.Events.ObjectAddedEventHandler(SubItems_ObjectAdded);
                group.SubItems.ObjectRemoved += new Callalor.DDP.DesktopObjects.Events.ObjectRemovedEventHandler(SubItems_ObjectRemoved);
                wrappedObject = group;

                // CreateChildWrappers appends to childWrappers, so it relies on Destroy having
                // cleared the list first, as Refresh does.
                CreateChildWrappers();
                // Building the wrappers must not leave the editor marked as changed.
                isDirty = false;
            }
            catch (Exception e)
            {
                throw new LoadMenuDefinitionException(e.Message, e);
            }
        }

        //###########################################################################
        // MenuBar Item Management
        //###########################################################################

        private void addSlotItemAction_Click(Object sender, EventArgs args)
        {
            // Adds one new slot item to each selected node, although ShowContextMenu only offers
            // the action when a single node is selected. The item is created in this wrapper's
            // pool and attached to the parent's wrapped object through the editor manager.
            for (int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
            {
                TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
                DDPWrapper parentWrapper = selectedNode.Tag as DDPWrapper;

                ActionGroupSlotItem item = menuEditorPool.NewActionGroupSlotItem();
                DDPWrapper wrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(item, parentWrapper.WrappedObject, string.Empty, null);
                wrapper.Parent = parentWrapper;
                // The new wrapper is created under this wrapper's own tree node, not under the
                // selected node.
                wrapper.Create(node);
                parentWrapper.ChildWrappers.Add(wrapper);
            }
        }

        private void addActionViewItemAction_Click(Object sender, EventArgs args)
        {
            for (int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
            {
                TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
                DDPWrapper parentWrapper = selectedNode.Tag as DDPWrapper;

                // Same pattern as the slot item handler, adding an ActionViewItem.
                ActionViewItem item = menuEditorPool.NewActionViewItem();
                DDPWrapper wrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(item, parentWrapper.WrappedObject, string.Empty, null);
                wrapper.Parent = parentWrapper;
                wrapper.Create(node);
                parentWrapper.ChildWrappers.Add(wrapper);
            }
        }

        private void addActionSubListItemAction_Click(Object sender, EventArgs args)
        {
            for (int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
            {
                TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
                DDPWrapper parentWrapper = selectedNode.Tag as DDPWrapper;

                // Same pattern again, adding an ActionSubListItem.
                ActionSubListItem item = menuEditorPool.NewActionSubListItem();
                DDPWrapper wrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(item, parentWrapper.WrappedObject, string.Empty, null);
                wrapper.Parent = parentWrapper;
                wrapper.Create(node);
                parentWrapper.ChildWrappers.Add(wrapper);
            }
        }

        //###########################################################################
        // Events
        //###########################################################################

        void SubItems_ObjectAdded(object sender, Callalor.DDP.DesktopObjects.Events.ObjectAddedEventArgs args)
        {
            // Any direct add to the group marks unsaved changes until GetMenuDefinition or
            // ClearDirty resets the flag.
            isDirty = true;
        }

        void SubItems_ObjectRemoved(object sender, Callalor.DDP.DesktopObjects.Events.ObjectRemovedEventArgs args)
        {
            isDirty = true;
        }

        //###########################################################################
        // Wrapper Management
        //###########################################################################

        private void CreateChildWrappers()
        {
            try
            {
                // Builds one wrapper per top-level item in group order, each parented to this
                // wrapper and attached to its tree node.
                for (int i = 0; i < group.SubItems.Count; i++)
                {
                    ActionGroupItem item = group.SubItems[i];
                    DDPWrapper wrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(item, true);
                    wrapper.Parent = this;
                    wrapper.Create(node);
                    childWrappers.Add(wrapper);
                    // Only sub-list item wrappers are expanded further here, through their own
                    // CreateChildWrappers.
                    if (wrapper.GetType() == typeof(DDPActionSubListItemWrapper))
                    {
                        ((DDPActionSubListItemWrapper)wrapper).CreateChildWrappers();
                    }
                }
            }
            catch (Exception e)
            {
                // Wrapper creation failures are reported as a configuration error with the
                // original as inner exception.
                throw new MenuEditorConfigurationException(e.Message, e);
            }
        }
    }
}
