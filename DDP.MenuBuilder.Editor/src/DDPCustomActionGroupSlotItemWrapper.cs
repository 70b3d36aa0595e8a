/*
 * Wraps an ActionGroupSlotItem made in the editor and shows it in the tree under a localized
 * caption that follows resource changes. Its GUID is registered as a created GUID and as a node
 * key. Changing the GUID through the property takes the slot item out of its parent's list,
 * renames it, puts it back at the same position and re-registers it under the new GUID. The
 * context menu offers Delete and SelectRelatedNodes. Destroy detaches the event handlers and
 * removes the menu, its actions and the registrations from the pool.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
    public class DDPCustomActionGroupSlotItemWrapper : DDPActionGroupSlotItemWrapper
    {
        /// <summary>
        /// Created once in the constructor. Its change event keeps the node caption in step with
        /// the resource text.
        /// </summary>
        readonly ResourceString slotItemString;

        public DDPCustomActionGroupSlotItemWrapper(ActionGroupSlotItem wrappedActionGroupSlotItem)
            : base(wrappedActionGroupSlotItem)
        {
            this.slotItemString = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("ActionGroupSlotItem");
            // This subscription is removed again in Destroy.
            this.slotItemString.ResourceItemChanged += new ResourceItemChangedEventHandler(this.slotItemString_ResourceItemChanged);
        }

        [DDPMenuEditorCategory("Identity")]
        [DDPMenuEditorDescription("The GUID of the DesktopObject.")]
        [Editor(typeof(DDPActionGroupSlotItemGUIDEditor), typeof(UITypeEditor))]
        public string GUID
        {
            get
            {
                return this.wrappedObject.GUID;
            }
            set
            {
                // Every GUID change goes through UpdateSlotItemGUID, which moves both
                // registrations to the new GUID.
                this.UpdateSlotItemGUID(value);
            }
        }

        public override void Create(TreeNode parentNode)
        {
            ActionGroupSlotItem slotItem = this.wrappedObject as ActionGroupSlotItem;

            // display text
            this.displayText = new ResourceItemWrapper(slotItem.DisplayText, this);
            this.displayText.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);

            // node
            this.node = new DDPMenuEditorTreeNode();
            // The caption is the localized resource text, not the GUID as on ActionGroup nodes.
            this.node.Text = this.slotItemString.Text;
            this.node.Tag = this;

            parentNode.Nodes.Add(node);

            // DDPActionGroupWrapper checks this registration through IsCreatedGUID and disables
            // its own node when it references this GUID.
            DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterCreatedGUID(this.wrappedObject.GUID);
            DDPMenuEditorNodeManager.GetInstance().RegisterNode(node, this.wrappedObject.GUID);
        }

        public override void CreateContextMenu()
        {
            DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

            this.contextMenu = pool.NewContextMenu();
            pool.ContextMenus.Add(this.contextMenu);

            CommandAction deleteMe = pool.NewCommandAction();
            deleteMe.IsCustomizable = false;
            deleteMe.Text.Token = "Delete";
            deleteMe.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
            deleteMe.Click += new EventHandler(this.deleteMe_Click);

            // this ClickEventHandler is needed when multiple DDPWrappers share the same Action
            deleteMe.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.selectRelatedNodes_Click));

            CommandAction selectRelatedNodes = pool.NewCommandAction();
            selectRelatedNodes.Text.Token = "SelectRelatedNodes";
            selectRelatedNodes.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
            selectRelatedNodes.IsCustomizable = false;
            selectRelatedNodes.Click += new EventHandler(this.selectRelatedNodes_Click);

            // this ClickEventHandler is needed when multiple DDPWrappers share the same Action
            selectRelatedNodes.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.selectRelatedNodes_Click));

            pool.Actions.Add(deleteMe);
            pool.Actions.Add(selectRelatedNodes);

            ActionViewItem deleteMeViewItem = pool.NewActionViewItem();
            deleteMeViewItem.ActionReference.SetByObject(deleteMe);

            ActionViewItem selectRelatedNodesViewItem = pool.NewActionViewItem();
            selectRelatedNodesViewItem.ActionReference.SetByObject(selectRelatedNodes);


            // The order matters, because ShowContextMenu reads SubItems[1] as the
            // SelectRelatedNodes action.
            this.contextMenu.SubItems.Add(deleteMeViewItem);
            this.contextMenu.SubItems.Add(selectRelatedNodesViewItem);
        }
         
        public override void ShowContextMenu()
        {
            // The menu is built on first use.
            if (this.contextMenu == null) this.CreateContextMenu();

            Callalor.DDP.DesktopObjects.Actions.Action currentAction = ((ActionViewItem)this.contextMenu.SubItems[1]).ActionReference.Reference;

            // SelectRelatedNodes is hidden while more than one node is selected in MenuTreeView.
            // Delete stays visible either way.
            if (DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes.Count > 1)
            {
                currentAction.Visible = false;
            }
            else
            {
                currentAction.Visible = true;
            }

            base.ShowContextMenu();
        }

        public override void Destroy()
        {
            // Detaching here keeps later resource changes from touching a destroyed wrapper's
            // node.
            if (this.slotItemString != null)
            {
                this.slotItemString.ResourceItemChanged -= new ResourceItemChangedEventHandler(this.slotItemString_ResourceItemChanged);
            }

            if (this.displayText != null)
            {
                this.displayText.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
            }

            // in case the wrapper is deleted, but the DesktopObjects persist and are re-wrapped again.
            // these will wire-up automatically when re-wrapped.
            if (this.contextMenu != null)
            {
                DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

                // Go backwards because we are removing items from the list.
                for (int i = this.contextMenu.SubItems.Count - 1; i >= 0; i--)
                {
                    ActionViewItem viewItem = this.contextMenu.SubItems[i] as ActionViewItem;
                    Callalor.DDP.DesktopObjects.Actions.Action action = viewItem.ActionReference.Reference;

                    // Each action's Click loses whatever handler was stored under
                    // "{ClickEventHandler}" in CreateContextMenu.
                    if (action.UserObjects[("{ClickEventHandler}")] != null)
                    {
                        action.Click -= (EventHandler)action.UserObjects[("{ClickEventHandler}")];
                    }

                    this.contextMenu.SubItems.Remove(viewItem);
                    pool.Actions.Remove(action.Name);
                }

                pool.ContextMenus.Remove(this.contextMenu.Name);
            }

            base.Destroy();
        }

        #region context menu event handlers

        private void deleteMe_Click(object sender, EventArgs args)
        {
            // The work is handed to the inherited DoMultipleDelete.
            this.DoMultipleDelete();
        }

        private void selectRelatedNodes_Click(object sender, EventArgs args)
        {
            // An empty GUID selects nothing. Otherwise the related nodes replace the
            // ApplicationsTreeView selection, unless none are found.
            if (this.wrappedObject.GUID != string.Empty)
            {
                ArrayList nodes = DDPMenuEditorNodeManager.GetInstance().GetRelatedNodes(this.node, this.wrappedObject.GUID);
                if (nodes.Count > 0)
                {
                    DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes = nodes;
                }
            }
        }

        #endregion

        private void UpdateSlotItemGUID(string guid)
        {
            ActionGroupSlotItem slotItem = this.wrappedObject as ActionGroupSlotItem;

            // The slot item's grandparent is taken as the list owner. A strict subclass of
            // ActionContainer is handled as one, and any other type is cast to ActionSubListItem,
            // which throws if the cast does not fit.
            DesktopObject parent = slotItem.Parent.Parent;
            ActionGroupItemList list = null;

            int index = 0;

            if (parent.GetType().IsSubclassOf(typeof(ActionContainer)))
            {
                list = ((ActionContainer)parent).SubItems;
            }
            else
            {
                list = ((ActionSubListItem)parent).SubItems;
            }

            // The item's position is found by reference. If it is not found, index stays 0.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == slotItem)
                {
                    index = i;
                    break;
                }
            }

            // The item is removed, renamed and put back at its old position. For example, at index
            // 2 of 4 the list drops to 3 and InsertAt(2) restores it. At index 3 of 4, index 3 >=
            // Count 3, so Add puts it back at the end.
            list.Remove(slotItem);

            // Both registrations are keyed by the old GUID, so they must be dropped before the
            // GUID changes.
            DDPActionGroupSlotItemGUIDManager.GetInstance().UnRegisterCreatedGUID(slotItem.GUID);

            DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(this.node);

            slotItem.GUID = guid;

            if (index >= list.Count)
            {
                list.Add(slotItem);
            }
            else
            {
                list.InsertAt(index, slotItem);
            }

            DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterCreatedGUID(guid);
            DDPMenuEditorNodeManager.GetInstance().RegisterNode(this.node, guid);
        }

        private void slotItemString_ResourceItemChanged(ResourceItem sender, EventArgs args)
        {
            // Node updates are skipped when the node is not in a tree or its tree has been
            // disposed.
            if (this.node.TreeView != null && !this.node.TreeView.IsDisposed)
            {
                this.node.Text = ((ResourceString)sender).Text;
            }
        }
    }
}
