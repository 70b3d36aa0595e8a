/*
 * Represents a deleted desktop object in the menu editor tree, built from a DeletedObjectInfo
 * instead of a live object. Create adds a node flagged as deleted, labelled with the last
 * bracketed name in the access path and registered under AdditionalInfo. The related-nodes context
 * command later uses AdditionalInfo as its lookup key, and Destroy removes the menu, its action
 * and the node registration.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.ApplicationBaseClasses;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPDeletedItemWrapper : DDPWrapper
	{
		private DeletedObjectInfo deletedObjInfo;

		/// <summary>
		/// Passes null to the base since there is no live object; the members here read
		/// deletedObjInfo instead of wrappedObject.
		/// </summary>
		public  DDPDeletedItemWrapper( DeletedObjectInfo objInfo ) : base( null )
		{
			deletedObjInfo = objInfo;
		}

		public override void Create( TreeNode parentNode )
		{
			node = new DDPMenuEditorTreeNode( GetNameFromAccessPath( deletedObjInfo.AccessPath ) );
			node.DeletedObject = true;
			parentNode.Nodes.Add( node );
			node.Tag = this;
			// AdditionalInfo serves as the node key here, where action nodes use their GUID or
			// pool-plus-path key.
			DDPMenuEditorNodeManager.GetInstance().RegisterNode( node, deletedObjInfo.AdditionalInfo );
		}

		public override void CreateContextMenu()
		{
			DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

			contextMenu = pool.NewContextMenu();
			pool.ContextMenus.Add( contextMenu );

			CommandAction selectRelatedNodes = pool.NewCommandAction();
			selectRelatedNodes.Text.Token = "SelectRelatedNodes";
			selectRelatedNodes.Text.ResourceDescription.SetByObject( DDPMenuEditorManager.GetInstance().AssemblyResourceDescription );
			selectRelatedNodes.IsCustomizable = false;
			pool.Actions.Add( selectRelatedNodes );
			selectRelatedNodes.Click += new EventHandler( selectRelatedNodes_Click );

			ActionViewItem selectRelatedNodesView = pool.NewActionViewItem();
			selectRelatedNodesView.ActionReference.SetByObject( selectRelatedNodes );
			contextMenu.SubItems.Add( selectRelatedNodesView );
		}

		public override void ShowContextMenu()
		{
			// No related nodes for multi selected controls
			if ( DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count > 1 )
			{
				return;
			}

			base.ShowContextMenu();
		}

		public override void Destroy()
		{
			DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

			if ( contextMenu != null )
			{
				// Walks backwards because each pass removes the current item from SubItems.
				for ( int i = contextMenu.SubItems.Count - 1; i >= 0; i-- )
				{
					ActionViewItem view = contextMenu.SubItems[ i ] as ActionViewItem;
					Callalor.DDP.DesktopObjects.Actions.Action action = view.ActionReference.Reference;

					contextMenu.SubItems.Remove( view );
					pool.Actions.Remove( action.Name );
				}

				pool.ContextMenus.Remove( contextMenu.Name );
			}

			DDPMenuEditorNodeManager.GetInstance().UnRegisterNode( node );

			base.Destroy();
		}

		private void selectRelatedNodes_Click( object sender, EventArgs args )
		{
			// An empty key skips the lookup, and an empty result leaves the selection unchanged.
			if ( deletedObjInfo.AdditionalInfo != string.Empty )
			{
				ArrayList relatedNodes = DDPMenuEditorNodeManager.GetInstance().GetRelatedNodes( node, deletedObjInfo.AdditionalInfo );

				if ( relatedNodes.Count > 0 )
				{
					DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes = relatedNodes;
				}
			}
		}

		/// <summary>
		/// Takes the text after the last '[' and trims trailing ']' characters, e.g. "Menus[File]"
		/// gives "File"; with no '[' LastIndexOf returns -1, so the whole path is kept minus any
		/// trailing ']'.
		/// </summary>
		private string GetNameFromAccessPath( string accessPath )
		{
			int pos = accessPath.LastIndexOf( "[" );

			string name = accessPath.Substring( pos + 1 );

			return name.TrimEnd( new char[] { ']' } );
		}
	}
}
