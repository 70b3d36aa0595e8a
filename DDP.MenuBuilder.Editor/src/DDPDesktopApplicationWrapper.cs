/*
 * Wraps one desktop application from an application metadata XML document as a node in the menu
 * editor's tree. Create must run first, because it builds the tree node and its
 * "DesktopObjectPools" child. Init then fills that child with one pool wrapper per
 * DesktopObjectPool element and copies the Application attributes into read-only properties. A
 * context menu of four command actions is built on the first ShowContextMenu, registered in the
 * editor manager's shared desktop object pool, and removed from that pool again in Destroy.
 * Activate, Deactivate, dirty state and override markup are passed down to the child pool
 * wrappers.
 */
#region Using directives

using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Events;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

#endregion Using directives

namespace Callalor.DDP.DDPMenuEditor
{
	#region class DDPDesktopApplicationWrapper
	
	/// <summary>
	/// Encapsulates all the information of a Desktop Application in a Desktop Application Metadata (xml) file.
	/// </summary>
	public class DDPDesktopApplicationWrapper : DDPWrapper
	{
		#region Constructor
		// ==================================================================================

		public DDPDesktopApplicationWrapper()
			: base(null)
		{
		}

		// ==================================================================================
		#endregion

		#region Public Properties
		// ==================================================================================

		[Browsable(false)]
		public bool SwitchedOn
		{
			// Reflects the last Activate or Deactivate call and starts true. It is hidden from the
			// property grid, but ShowContextMenu reads it for every selected application when
			// several are selected.
			get { return on; }
		}

		/// <summary>
		/// The identity and descriptive properties are read-only. Init fills them from the
		/// Application element's attributes, and until then each one is an empty string.
		/// </summary>
		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The Name of the Application.")]
		public string Name
		{
			get { return name; }
		}

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("Description of the Application.")]
		public string Description
		{
			get { return description; }
		}

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("Configuration Information.")]
		public string Configuration
		{
			get { return configuration; }
		}

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The Company which developed the Application.")]
		public string Company
		{
			get { return company; }
		}

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("Product Information.")]
		public string Product
		{
			get { return product; }
		}

		[DDPMenuEditorCategory("Copyright")]
		[DDPMenuEditorDescription("Copyright Information.")]
		public string Copyright
		{
			get { return copyright; }
		}

		[DDPMenuEditorCategory("Trademark")]
		[DDPMenuEditorDescription("Trademark Information.")]
		public string Trademark
		{
			get { return trademark; }
		}

		[DDPMenuEditorCategory("Culture")]
		[DDPMenuEditorDescription("Culture Information.")]
		public string Culture
		{
			get { return culture; }
		}

		// ==================================================================================
		#endregion

		#region Public Methods
		// ==================================================================================

		public void Init(string xmlInit)
		{
			// Parses the whole metadata text, so malformed XML throws here before any pool wrapper
			// is created.
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(xmlInit);
			// The // query finds DesktopObjectPool elements at any depth in document order, so
			// each becomes one child wrapper in that same order.
			XmlNodeList xmlPools = xml.SelectNodes("//DesktopObjectPool");
			for (int i = 0; i < xmlPools.Count; i++)
			{
				// A pool element without a definition attribute gives a null attribute and throws
				// here.
				string definition = xmlPools[i].Attributes["definition"].Value;
				DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
				// The editor's wrapper manager chooses the wrapper class for the new pool, and the
				// result is cast to the pool wrapper type.
				DDPDesktopObjectPoolWrapper wrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(pool, false) as DDPDesktopObjectPoolWrapper;
				wrapper.Parent = this;
				wrapper.SetDesktopObjectPoolDefinition(definition);
				// node.Nodes[0] is the DesktopObjectPools child added by Create, so Create must
				// already have run on this wrapper.
				wrapper.Create(node.Nodes[0]);
				childWrappers.Add(wrapper);
			}
			// Relative to the document node, this matches the root element only when it is named
			// Application. Every one of the eight attributes read below must be present, or
			// reading its Value throws.
			XmlNode xmlApplication = xml.SelectSingleNode("Application");
			name = xmlApplication.Attributes["Title"].Value;
			description = xmlApplication.Attributes["Description"].Value;
			configuration = xmlApplication.Attributes["Configuration"].Value;
			company = xmlApplication.Attributes["Company"].Value;
			product = xmlApplication.Attributes["Product"].Value;
			copyright = xmlApplication.Attributes["Copyright"].Value;
			trademark = xmlApplication.Attributes["Trademark"].Value;
			culture = xmlApplication.Attributes["Culture"].Value;
			// Create left the tree node's text empty, and the title now becomes its label.
			node.Text = name;
		}

		public override void Create(TreeNode parentNode)
		{
			// Tag links the tree node back to this wrapper, which is how ShowContextMenu gets
			// wrappers back from selected nodes.
			node = new DDPMenuEditorTreeNode(String.Empty);
			node.Tag = this;
			parentNode.Nodes.Add(node);
			// This is always the first child of the application node, and it is where Init
			// attaches the pool wrappers.
			DDPMenuEditorTreeNode childNode = new DDPMenuEditorTreeNode("DesktopObjectPools");
			childNode.SelfLocalizing = true;
			node.Nodes.Add(childNode);
			(DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[0] as DDPMenuEditorTreeNode).Enabled = true;
		}

		public override void Destroy()
		{
			// The actions and the context menu also live in the editor manager's shared pool, so
			// they are removed from there as well as from the menu.
			DesktopObjectPool manager = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			if (contextMenu != null)
			{
				// Walks backward so that removing an item does not shift the indices still to be
				// visited. Every sub-item is an ActionViewItem, as built by CreateContextMenu.
				for (int i = contextMenu.SubItems.Count - 1; i >= 0; i--)
				{
					ActionViewItem viewItem = contextMenu.SubItems[i] as ActionViewItem;
					Callalor.DDP.DesktopObjects.Actions.Action action = viewItem.ActionReference.Reference;
					contextMenu.SubItems.Remove(viewItem);
					// Each action is removed from the shared pool by name after its view item has
					// been detached from the menu.
					manager.Actions.Remove(action.Name);
				}
				manager.ContextMenus.Remove(contextMenu.Name);
			}
			// Runs only after this wrapper's own menu objects are gone from the shared pool.
			base.Destroy();
		}

		public override void CreateContextMenu()
		{
			DesktopObjectPool manager = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			// The menu is registered in the shared pool before its actions are built and attached
			// to it.
			contextMenu = manager.NewContextMenu();
			manager.ContextMenus.Add(contextMenu);
			activateApplication = manager.NewCommandAction();
			// Text tokens are looked up through the editor assembly's resource description, and
			// ShowContextMenu later switches some of them between singular and plural forms.
			activateApplication.Text.Token = "TurnApplicationOn";
			activateApplication.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
			deactivateApplication = manager.NewCommandAction();
			deactivateApplication.Text.Token = "TurnApplicationOff";
			deactivateApplication.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
			removeApplication = manager.NewCommandAction();
			removeApplication.Text.Token = "RemoveApplication";
			removeApplication.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
			removeEntries = manager.NewCommandAction();
			removeEntries.Text.Token = "RemoveAllEntries";
			removeEntries.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
			// None of the four actions can be customized.
			deactivateApplication.IsCustomizable = false;
			activateApplication.IsCustomizable = false;
			removeApplication.IsCustomizable = false;
			removeEntries.IsCustomizable = false;
			manager.Actions.Add(deactivateApplication);
			manager.Actions.Add(activateApplication);
			manager.Actions.Add(removeApplication);
			manager.Actions.Add(removeEntries);
			// Every click handler calls the editor manager, so this menu does no work of its own.
			deactivateApplication.Click += new EventHandler(deactivateApplication_Click);
			activateApplication.Click += new EventHandler(activateApplication_Click);
			removeApplication.Click += new EventHandler(removeApplication_Click);
			removeEntries.Click += new EventHandler(removeEntries_Click);
			// Each view item references one action. The menu shows them in the order deactivate,
			// activate, remove, remove entries, and ShowContextMenu toggles their visibility
			// rather than rebuilding the menu.
			ActionViewItem deactivateViewItem = manager.NewActionViewItem();
			deactivateViewItem.ActionReference.SetByObject(deactivateApplication);
			ActionViewItem activateViewItem = manager.NewActionViewItem();
			activateViewItem.ActionReference.SetByObject(activateApplication);
			ActionViewItem removeViewItem = manager.NewActionViewItem();
			removeViewItem.ActionReference.SetByObject(removeApplication);
			ActionViewItem removeEntriesViewItem = manager.NewActionViewItem();
			removeEntriesViewItem.ActionReference.SetByObject(removeEntries);
			contextMenu.SubItems.Add(deactivateViewItem);
			contextMenu.SubItems.Add(activateViewItem);
			contextMenu.SubItems.Add(removeViewItem);
			contextMenu.SubItems.Add(removeEntriesViewItem);
		}

		public override void ShowContextMenu()
		{
			// The menu and its four action fields are created only on first use.
			if (contextMenu == null)
			{
				CreateContextMenu();
			}
			int selectedOn = 0;
			int selectedOff = 0;
			// With more than one node selected, the menu applies to the whole selection rather
			// than to this wrapper alone.
			if (DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count > 1)
			{
				// Uses the plural remove text, and clearing menu entries is offered only for a
				// single application.
				removeApplication.Text.Token = "RemoveApplications";
				removeEntries.Visible = false;
				for (int i = 0; i < DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count; i++)
				{
					TreeNode curNode = DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes[i] as TreeNode;
					DDPWrapper wrapper = curNode.Tag as DDPWrapper;
					// If any selected node carries no wrapper, or one that is not exactly this
					// type (subclasses fail the exact type test too), the method returns without
					// showing a menu.
					if (wrapper == null)
					{
						return;
					}
					if (wrapper.GetType() != typeof(DDPDesktopApplicationWrapper))
					{
						return;
					}
					else
					{
						// Counts each selected application's own state, not this wrapper's.
						if ((wrapper as DDPDesktopApplicationWrapper).SwitchedOn)
						{
							selectedOn++;
						}
						else
						{
							selectedOff++;
						}
					}
				}

				// A selection that mixes on and off applications gets no menu at all. For example,
				// three selected with two on and one off gives selectedOn 2 and selectedOff 1, and
				// the method returns here.
				if (selectedOn > 0 && selectedOff > 0)
				{
					return;
				}
				else
				{
					// When all are on, only the plural turn-off action is shown. For example,
					// three selected and all on gives selectedOn 3 and selectedOff 0.
					if (selectedOn > 0 && selectedOff == 0)
					{
						deactivateApplication.Text.Token = "TurnApplicationsOff";
						activateApplication.Visible = false;
						deactivateApplication.Visible = true;
					}

					if (selectedOn == 0 && selectedOff > 0)
					{
						deactivateApplication.Visible = false;
						activateApplication.Text.Token = "TurnApplicationsOn";
						activateApplication.Visible = true;
					}
				}
			}
			else
			{
				// For a single selection, resets the tokens and the remove-entries visibility that
				// an earlier multi-selection menu may have changed.
				removeApplication.Text.Token = "RemoveApplication";
				activateApplication.Text.Token = "TurnApplicationOn";
				deactivateApplication.Text.Token = "TurnApplicationOff";
				removeEntries.Visible = true;
				// Only the action that would change this application's current state is shown.
				if (on)
				{
					deactivateApplication.Visible = true;
					activateApplication.Visible = false;
				}
				else
				{
					activateApplication.Visible = true;
					deactivateApplication.Visible = false;
				}
			}

			base.ShowContextMenu();
		}

		
		public override bool CanAccept(ArrayList nodes)
		{
			// Application nodes reject every node list offered to them, whatever it holds.
			return false;
		}

		public override string GetOverrideInfo()
		{
			StringBuilder info = new StringBuilder();

			// The name is escaped before it is inserted, so a quote or angle bracket in the title
			// stays valid in this markup.
			info.Append("<DesktopApplication name='" + System.Security.SecurityElement.Escape(name) + "'>");
			// Child pool fragments follow in child order inside the element. With no children the
			// element is empty but still carries the name.
			for (int i = 0; i < childWrappers.Count; i++)
			{
				info.Append(childWrappers[i].GetOverrideInfo());
			}
			info.Append("</DesktopApplication>");

			return info.ToString();
		}

		public override string GetInvalidOverrideInfo()
		{
			StringBuilder info = new StringBuilder();

			// Builds the same wrapper element as GetOverrideInfo, filled with the children's
			// invalid-override fragments instead.
			info.Append("<DesktopApplication name='" + System.Security.SecurityElement.Escape(name) + "'>");
			for (int i = 0; i < childWrappers.Count; i++)
			{
				info.Append(childWrappers[i].GetInvalidOverrideInfo());
			}
			info.Append("</DesktopApplication>");

			return info.ToString();
		}

		public override void Activate()
		{
			// The flag is set before the children are switched, and every child pool wrapper
			// follows it.
			on = true;
			for (int i = 0; i < childWrappers.Count; i++)
			{
				childWrappers[i].Activate();
			}
		}

		public override void Deactivate()
		{
			on = false;
			for (int i = 0; i < childWrappers.Count; i++)
			{
				childWrappers[i].Deactivate();
			}
		}

		public override bool IsDirty()
		{
			// Returns true at the first dirty child, so with no children the application is never
			// dirty.
			for (int i = 0; i < childWrappers.Count; i++)
			{
				if (childWrappers[i].IsDirty())
				{
					return true;
				}
			}
			return false;
		}

		public override void ClearDirty()
		{
			for (int i = 0; i < childWrappers.Count; i++)
			{
				// Clears each child, because this wrapper keeps no dirty flag of its own.
				childWrappers[i].ClearDirty();
			}
		}
		// ==================================================================================
		#endregion

		#region Event Handlers
		// ==================================================================================

		private void deactivateApplication_Click(object sender, EventArgs args)
		{
			// The activate, deactivate and remove handlers call the editor manager without passing
			// this wrapper. Only the remove-entries handler passes it.
			DDPMenuEditorManager.GetInstance().DeactivateDesktopApplications();
		}

		private void activateApplication_Click(object sender, EventArgs args)
		{
			DDPMenuEditorManager.GetInstance().ActivateDesktopApplications();
		}
		
		private void removeApplication_Click(object sender, EventArgs args)
		{
			DDPMenuEditorManager.GetInstance().RemoveDesktopApplications();
		}

		private void removeEntries_Click(object sender, EventArgs args)
		{
			// Passes this wrapper so the manager removes the menu entries of this application.
			DDPMenuEditorManager.GetInstance().RemoveDesktopApplicationMenuEntries(this);
		}
		
		// ==================================================================================
		#endregion

        #region Variables
		// ==================================================================================

		private string name = String.Empty;
		private string description = String.Empty;
		private string configuration = String.Empty;
		private string company = String.Empty;
		private string product = String.Empty;
		private string copyright = String.Empty;
		private string trademark = String.Empty;
		private string culture = String.Empty;
		/// <summary>
		/// Applications start switched on until Deactivate is called.
		/// </summary>
		private bool on = true;
		/// <summary>
		/// These are the four context menu actions. They stay null until CreateContextMenu runs,
		/// which is why ShowContextMenu creates the menu before touching them.
		/// </summary>
		private Callalor.DDP.DesktopObjects.Actions.CommandAction deactivateApplication;
		private Callalor.DDP.DesktopObjects.Actions.CommandAction activateApplication;
		private Callalor.DDP.DesktopObjects.Actions.CommandAction removeApplication;
		private Callalor.DDP.DesktopObjects.Actions.CommandAction removeEntries;

		// ==================================================================================
        #endregion
	}
	
	#endregion class DDPDesktopApplicationWrapper
}
