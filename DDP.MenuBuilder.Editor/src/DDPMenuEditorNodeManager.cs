using System;
using System.Collections;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects;
using System.Windows.Forms;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Summary for DDPMenuEditorNodeManager.
	/// </summary>
	public class DDPMenuEditorNodeManager
	{
		#region Member fields

		private readonly Hashtable registeredNodes = new Hashtable();

		#endregion Member fields
	
		#region static members

		public static DDPMenuEditorNodeManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();	
		}	

		private static readonly ServicesCreationManager<DDPMenuEditorNodeManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorNodeManager>();

		/// <summary>
		/// Converts an identifier to the notation nodes are registered under: a GUID in braced form,
		/// upper case.
		/// </summary>
		private static string ToStandardNotation(string identifier)
		{
			// convert to standard notation
			string convertedIdentifier = identifier;
			try
			{
				// GUID strings are normalised to braced form, for example "{...}"; non-GUID
				// identifiers such as pool GUID plus path keep their text.
				Guid id = new Guid(identifier);
				convertedIdentifier = id.ToString("B");
			}
			catch
			{
			}
			// uppercase
			return convertedIdentifier.ToUpper();
		}

		#endregion static members

		#region Public methods

		/// <summary>
		/// Registeres a node with an identifier (guid or desktop object pool guid + access path).
		/// </summary>
		/// <param name="node"></param>
		/// <param name="identifier"></param>
		public void RegisterNode(TreeNode node, string identifier)
		{
			// Empty identifiers are never registered, so such nodes have no related nodes.
			if (identifier == string.Empty)
			{
				return;
			}

			string convertedIdentifier = ToStandardNotation(identifier);

			// refresh if already registered
			if (this.registeredNodes.Contains(node))
			{
				// Each node holds exactly one identifier; re-registering replaces the old one.
				this.registeredNodes.Remove(node);
			}
			this.registeredNodes.Add(node, convertedIdentifier);
		}

		/// <summary>
		/// Unregisters a node.
		/// </summary>
		/// <param name="node"></param>
		public void UnRegisterNode(TreeNode node)
		{
			if (this.registeredNodes.Contains(node))
			{
				this.registeredNodes.Remove(node);
			}
		}

		/// <summary>
		/// Gets all related nodes within the onother treeview. Not the same node but with the the identifier.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public ArrayList GetRelatedNodes(TreeNode node, string identifier)
		{
			// get node's treeview
			TreeView currentTreeView = node.TreeView;
			ArrayList relatedNodes = new ArrayList();

			identifier = ToStandardNotation(identifier);

			foreach (object obj in this.registeredNodes)
			{
				DictionaryEntry entry = (DictionaryEntry)obj;
				if ((string)entry.Value == identifier)
				{
					TreeNode relatedNode = entry.Key as TreeNode;

					// get node's porperties
					TreeView relatedTreeView = relatedNode.TreeView;

					// add only if the treelvels differ
					if (currentTreeView == DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView
						&& relatedTreeView == DDPMenuEditorUIManager.GetInstance().MenuTreeView)
					{
						relatedNodes.Add(relatedNode);
					}

					// also while usage of Select command
					if (currentTreeView == DDPMenuEditorUIManager.GetInstance().MenuTreeView
						&& relatedTreeView == DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView)
					{
						relatedNodes.Add(relatedNode);
					}
				}
			}

			return relatedNodes;
		}

		/// <summary>
		/// Gets all related nodes within the onother treeview. Not the same node but with the the identifier.
		/// </summary>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public ArrayList GetAllRelatedNodes(string identifier)
		{
			ArrayList relatedNodes = new ArrayList();

			identifier = ToStandardNotation(identifier);

			foreach (object obj in this.registeredNodes)
			{
				DictionaryEntry entry = (DictionaryEntry)obj;
				if ((string)entry.Value == identifier)
				{
					relatedNodes.Add(entry.Key);
				}
			}

			return relatedNodes;
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void ClearAll()
		{
			this.registeredNodes.Clear();
		}

		#endregion Public methods
	}
}
