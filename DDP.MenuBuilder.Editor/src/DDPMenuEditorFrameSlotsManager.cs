/*
 * Singleton that turns an XML string into tree nodes under the second root node of the master tree
 * view. Init loads the string. AddActionGroupSlotItemNodes then walks it as root element, group
 * elements, each group's first child, item elements, making one composite tree node per group and
 * one DDPFrameActionGroupSlotItemWrapper per item. ClearAll destroys every tracked wrapper and
 * empties that root node. If Init has not loaded any XML, AddActionGroupSlotItemNodes adds
 * nothing.
 */
using System.Xml;
using System.Collections;
using Callalor.DDP.FoundationObjects;
using System.Resources;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using System.Windows.Forms;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Summary for DDPMenuEditorFrameSlotsManager.
	/// </summary>
	public class DDPMenuEditorFrameSlotsManager
	{
		#region static members

		public static DDPMenuEditorFrameSlotsManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();	
		}	

		private static readonly ServicesCreationManager<DDPMenuEditorFrameSlotsManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorFrameSlotsManager>();

		#endregion static members


		#region Member fields

		private readonly XmlDocument initDoc = new XmlDocument();
		/// <summary>
		/// Used as a set: each wrapper is a key with a null value, so that ClearAll can reach every
		/// wrapper created here.
		/// </summary>
		private readonly Hashtable wrappers = new Hashtable();

		#endregion Member fields


		#region Public methods

		public void Init(string xmlString)
		{
			// An empty string keeps the current document; any other string replaces its content
			// through LoadXml.
			if (xmlString != string.Empty)
			{
				this.initDoc.LoadXml(xmlString);
			}
		}

		public void AddActionGroupSlotItemNodes()
		{
			DDPMenuEditorTreeNode mainNode = DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[1] as DDPMenuEditorTreeNode;
			// The root node at index 1 is fetched first but is left untouched when no XML has been
			// loaded.
			if (this.initDoc.ChildNodes.Count == 0)
			{
				return;
			}

			// enable main node
			mainNode.Enabled = true;

			// The document's first child is taken as the root, so a leading XML declaration would
			// take this index instead of the root element.
			XmlNode desktopNode = this.initDoc.ChildNodes[0];
			for (int desktopIndex = 0; desktopIndex < desktopNode.ChildNodes.Count; desktopIndex++)
			{
				XmlNode slotnodesNode = desktopNode.ChildNodes[desktopIndex];
				// The composite node is added to the root only after all of its items have been
				// created under it.
				DDPMenuEditorTreeNode compositeNode = new DDPMenuEditorTreeNode();
				if (slotnodesNode.Attributes["description"] != null)
				{
					compositeNode.Text = slotnodesNode.Attributes["description"].Value;
				}

				// Only the first child of a group holds items and any further children are
				// ignored; a group with no children gives null here, and the loop then throws.
				XmlNode variantsNode = slotnodesNode.ChildNodes[0];
				for (int variantIndex = 0; variantIndex < variantsNode.ChildNodes.Count; variantIndex++)
				{
					XmlNode actionGroupSlotItemNode = variantsNode.ChildNodes[variantIndex];
					DDPFrameActionGroupSlotItemWrapper child = new DDPFrameActionGroupSlotItemWrapper(actionGroupSlotItemNode);
					child.Create(compositeNode);
					this.wrappers.Add(child, null);
				}

				// add desktop nodes
				mainNode.Nodes.Add(compositeNode);
			}
		}

		public void ClearAll()
		{
			DDPMenuEditorTreeNode frameSlotsNode = DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[1] as DDPMenuEditorTreeNode;

			// clear all with destruction need
			foreach (object item in this.wrappers)
			{
				// Destroy drops each wrapper's guid and node registrations before the table and
				// the tree nodes are cleared.
				DictionaryEntry entry = (DictionaryEntry)item;
				DDPWrapper wrapper = entry.Key as DDPWrapper;
				wrapper.Destroy();
			}

			// clear all
			this.wrappers.Clear();

			// remove action group slot item nodes
			frameSlotsNode.Nodes.Clear();
		}

		#endregion Public methods

	}
}
