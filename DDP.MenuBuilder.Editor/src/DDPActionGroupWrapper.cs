/*
 * Wraps an ActionGroup for the menu editor's tree and property grid. Edits to Priority and to the
 * referenced slot item GUID are recorded as overrides. Create builds the tree node, registers it
 * with the node manager and the slot item GUID manager by the referenced GUID, and restores any
 * overrides saved earlier. GetOverrideInfo writes those overrides back out as an XML element in
 * the format Create parses. Deactivate and Activate decide whether slot item GUID edits reach the
 * wrapped object or wait in cachedGUID. Destroy undoes the registrations and the pooled context
 * menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DDPMenuEditor
{
    public class DDPActionGroupWrapper : DDPWrapper
    {
        #region property attributes

        [DDPMenuEditorCategory("Identity")]
        [DDPMenuEditorDescription("The Name of the DesktopObject.")]
        public string Name
        {
            get
            {
                return this.wrappedObject.Name;
            }
        }

        [DDPMenuEditorCategory("Identity")]
        [DDPMenuEditorDescription("The GUID of the DesktopObject.")]
        public string GUID
        {
            get
            {
                return this.wrappedObject.GUID;
            }
        }

        [DDPMenuEditorCategory("Behavior")]
        [DDPMenuEditorDescription("The Priority of the ActionGroup")]
        public int Priority
        {
            get
            {
                // Once overridden, the getter returns the stored value and no longer reads the
                // ActionGroup's own Priority.
                if (this.priorityOverridden == true)
                {
                    return this.newPriority;
                }

                return ((ActionGroup)this.wrappedObject).Priority;
            }
            set
            {
                // The setter never writes to the ActionGroup. The value lives only in newPriority
                // and is written out by GetOverrideInfo.
                this.newPriority = value;
                this.priorityOverridden = true;

                this.isDirty = true;
            }
        }

        [DDPMenuEditorCategory("Behavior")]
        [DDPMenuEditorDescription("The GUID of the ActionGroupSlotItem Referenced by the ActionGroup.")]
        [Editor(typeof(DDPActionGroupSlotItemGUIDEditor), typeof(UITypeEditor))]
        public string ActionGroupSlotItemReferenceGUID
        {
            get
            {
                IDesktopObjectReferenceInfo reference = ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference;
                // The reference may hold info that is not GUID-based, in which case the getter
                // returns an empty string.
                IReferenceByGUIDInfo guidReference = reference.ReferenceInfo as IReferenceByGUIDInfo;
                
                if (guidReference != null)
                {
                    return guidReference.GUID;
                }
                return string.Empty;                
            }

            set
            {
                IDesktopObjectReferenceInfo reference = ((ActionGroup) this.wrappedObject).ActionGroupSlotItemReference;
                IReferenceByGUIDInfo guidReference    = reference.ReferenceInfo as IReferenceByGUIDInfo;
                
                // While hidden (after Deactivate), the new GUID is only cached, and Activate
                // applies it to the wrapped reference later.
                if (this.hidden) 
                {
                    this.cachedGUID = value;
                }
                else
                {
                    ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference.SetByGUID(value);
                }
                
                // guidReference was captured before the reference changed, so the node is
                // re-registered under the new GUID only when the old reference was GUID-based.
                if (guidReference != null)
                {
                    DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(this.node);
                }
                                
                this.node.Text = value;
                
                if (guidReference != null)
                {
                    DDPMenuEditorNodeManager.GetInstance().RegisterNode(this.node, value);
                }

                // A GUID registered as created, which DDPCustomActionGroupSlotItemWrapper.Create
                // does for its own GUID, disables this node. Any other GUID enables it.
                if (DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(value))
                {
                    this.node.Enabled = false;
                }
                else
                {
                    this.node.Enabled = true;
                }

                DDPActionGroupSlotItemGUIDManager.GetInstance().UpdateNode(this.node, value);

                // Setting this flag makes GetOverrideInfo emit a slotItemReference attribute.
                this.actionGroupSlotItemReferenceOverridden = true;
                this.isDirty = true;
            }
        }

        #endregion

        public DDPActionGroupWrapper(ActionGroup wrappedActionGroup)
            : base(wrappedActionGroup)
        {
        }

        public override void Create(TreeNode parentNode)
        {
            // node 
            this.node = new DDPMenuEditorTreeNode();
            IDesktopObjectReferenceInfo reference = ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference;
            IReferenceByGUIDInfo guidReference    = reference.ReferenceInfo as IReferenceByGUIDInfo;

            // Only a GUID-based reference gives the node a GUID caption and registrations.
            // Otherwise the node keeps its default text.
            if (guidReference != null)
            {
                node.Text = guidReference.GUID;

                DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterAvailableGUID(guidReference.GUID, this.node);
                // Registering the node under the referenced GUID is what lets
                // selectRelatedNodes_Click find the other nodes that share that GUID.
                DDPMenuEditorNodeManager.GetInstance().RegisterNode(this.node, guidReference.GUID);
            }

            // The Tag links the tree node back to this wrapper.
            node.Tag = this;

            parentNode.Nodes.Add(node);

            // override data
            string overrideData = DDPMenuEditorOverridesManager.GetInstance().GetOverrideInfo(this);

            if (overrideData != string.Empty)
            {
                XmlDocument doc = new XmlDocument();
                // The saved data is a bare element such as <ActionGroup guid='g' priority='5'/>.
                // Wrapping it in <Info> makes ChildNodes[0].ChildNodes[0] that element. Only the
                // first element is read.
                doc.LoadXml("<Info>" + overrideData + "</Info>");

                // Only the flag is restored here; the attribute's value is not read. A later
                // GetOverrideInfo therefore writes whatever GUID the reference then holds.
                if (doc.ChildNodes[0].ChildNodes[0].Attributes["slotItemReference"] != null)
                {
                    this.actionGroupSlotItemReferenceOverridden = true;
                }

                if (doc.ChildNodes[0].ChildNodes[0].Attributes["priority"] != null)
                {
                    // Convert.ToInt32 throws on values outside the int range or on non-numeric
                    // text.
                    this.newPriority = Convert.ToInt32(doc.ChildNodes[0].ChildNodes[0].Attributes["priority"].Value);
                    this.priorityOverridden = true;
                }
            }
        }

        public override void Destroy()
        {
            
            DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

            // in case the wrapper is deleted, but the DesktopObjects persist and are re-wrapped again.
            // these will wire-up automatically when re-wrapped.
            if (this.contextMenu != null)
            {
                // Go backwards because we are removing items from the list.
                for (int i = this.contextMenu.SubItems.Count - 1; i >= 0; i--)
                {
                    ActionViewItem viewItem = this.contextMenu.SubItems[i] as ActionViewItem;
                    Callalor.DDP.DesktopObjects.Actions.Action action = viewItem.ActionReference.Reference;

                    this.contextMenu.SubItems.Remove(viewItem);
                    // Each action is removed from the pool by name after its view item leaves the
                    // menu.
                    pool.Actions.Remove(action.Name);
                }

                pool.ContextMenus.Remove(this.contextMenu.Name);
            }

            IDesktopObjectReferenceInfo reference = ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference;
            IReferenceByGUIDInfo guidReference = reference.ReferenceInfo as IReferenceByGUIDInfo;

            if (guidReference != null)
            {
                // The GUID this wrapper registered as available in Create is released here.
                node.Text = guidReference.GUID;
                DDPActionGroupSlotItemGUIDManager.GetInstance().UnRegisterAvailableGUID(guidReference.GUID);
            }

            // The node is unregistered whether or not Create registered it.
            DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(this.node);
            
            base.Destroy();
        }        

        public override void CreateContextMenu()
        {
            DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

            // The menu has one item, SelectRelatedNodes. Its text token is resolved through the
            // editor assembly's resources, and its click goes to selectRelatedNodes_Click.
            this.contextMenu = pool.NewContextMenu();
            pool.ContextMenus.Add(this.contextMenu);

            CommandAction selectRelatedNodes = pool.NewCommandAction();
            selectRelatedNodes.Text.Token = "SelectRelatedNodes";
            selectRelatedNodes.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
            selectRelatedNodes.IsCustomizable = false;
            pool.Actions.Add(selectRelatedNodes);
            
            selectRelatedNodes.Click += new EventHandler(this.selectRelatedNodes_Click);

            ActionViewItem selectRelatedNodesViewItem = pool.NewActionViewItem();
            selectRelatedNodesViewItem.ActionReference.SetByObject(selectRelatedNodes);

            this.contextMenu.SubItems.Add(selectRelatedNodesViewItem);
        }

        public override void ShowContextMenu()
        {
            // With more than one node selected in ApplicationsTreeView, no context menu is shown.
            if (DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count > 1) return;
            
            base.ShowContextMenu();
        }

        public override bool CanAccept(System.Collections.ArrayList nodes)
        {
            // Nothing can be dropped onto an ActionGroup node.
            return false;
        }

        public override bool IsDirty()
        {
            return this.isDirty;
        }

        public override void ClearDirty()
        {
            this.isDirty = false;
        }

        public override string GetOverrideInfo() 
        {
            // For example, with both overrides set, guid A, slot item S and priority 3, the output
            // is <ActionGroup guid='A' slotItemReference='S' priority='3'/>. With neither set it
            // is an empty string, which Create treats as "no overrides".
            StringBuilder output = new StringBuilder();

            if (this.actionGroupSlotItemReferenceOverridden || this.priorityOverridden)
            {
                output.Append("<ActionGroup guid='" + this.wrappedObject.GUID + "' ");

                if (actionGroupSlotItemReferenceOverridden)
                {
                    // This uses the property getter, so it reads the GUID from the wrapped
                    // reference rather than from cachedGUID.
                    output.Append("slotItemReference='" + this.ActionGroupSlotItemReferenceGUID + "' ");
                }

                if (this.priorityOverridden)
                {
                    output.Append("priority='" + this.newPriority + "'");
                }

                output.Append("/>");
            }
    
            return output.ToString();
        }

        public override void Deactivate() 
        {
            // Setting hidden makes the ActionGroupSlotItemReferenceGUID setter cache GUIDs instead
            // of applying them. The current GUID is saved first, if the reference is GUID-based.
            this.hidden = true;

            IDesktopObjectReferenceInfo reference = ((ActionGroup) this.wrappedObject).ActionGroupSlotItemReference;
            IReferenceByGUIDInfo guidReference    = reference.ReferenceInfo as IReferenceByGUIDInfo;

            if (guidReference != null)
            {
                this.cachedGUID = guidReference.GUID;
            }
        }
        
        public override void Activate()  
        {
            this.hidden = false;

            // The cached GUID is applied back to the wrapped reference, then cleared so a second
            // Activate changes nothing.
            if (cachedGUID != string.Empty) 
            {
                ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference.SetByGUID(this.cachedGUID);
            }

            this.cachedGUID = string.Empty;
        }

        #region context menu event handlers

        private void selectRelatedNodes_Click(object sender, EventArgs args)
        {
            IDesktopObjectReferenceInfo reference = ((ActionGroup)this.wrappedObject).ActionGroupSlotItemReference;
            IReferenceByGUIDInfo guidReference    = reference.ReferenceInfo as  IReferenceByGUIDInfo;

            // A reference that is not GUID-based has no related nodes to select.
            if (guidReference == null) return; 

            if (guidReference.GUID != string.Empty)
            {
                // The related nodes replace the MenuTreeView selection. An empty result leaves the
                // selection as it was.
                ArrayList nodes = DDPMenuEditorNodeManager.GetInstance().GetRelatedNodes(this.node, guidReference.GUID);
                if (nodes.Count > 0)
                {
                    DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes = nodes;
                }
            }
        }

        #endregion 

        // the node's GUID is cached so the node can render even if the
        // ActionGroupSlotItem that it's currently referencing is removed.
        private bool hidden;
        private string cachedGUID = string.Empty;
        /// <summary>
        /// Set by the Priority setter or by Create when saved overrides contain a priority.
        /// newPriority is only used while this flag is true.
        /// </summary>
        private bool priorityOverridden;
        private bool actionGroupSlotItemReferenceOverridden;        
        /// <summary>
        /// Set by the two setters and cleared by ClearDirty. Restoring overrides in Create does not
        /// set it.
        /// </summary>
        private bool isDirty;
        private int newPriority;
    }
}
