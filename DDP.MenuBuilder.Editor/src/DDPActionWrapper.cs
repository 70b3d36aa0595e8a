/*
 * Presents a desktop Action as a node in the menu editor's tree and as a set of editor-visible
 * properties. Create builds the tree node and subscribes to the action's Text and Icon change
 * events, so the node label and icon follow later edits. It also wraps seven resource items in
 * ResourceItemWrapper objects, whose override events mark this wrapper dirty, and registers the
 * action, node and wrapper with the GUID, node and error managers. GetOverrideInfo and
 * GetInvalidOverrideInfo gather the overridden resource items into a tagged fragment.
 * CreateContextMenu adds one related-nodes command, and Destroy removes what Create and
 * CreateContextMenu added.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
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
	/// <summary>
	/// Identity and flag properties read straight from wrappedObject on every get, while the
	/// resource-backed properties return wrapper fields that stay null until Create assigns them.
	/// </summary>
	public class DDPActionWrapper : DDPWrapper
	{
		[DDPMenuEditorCategory("Misc")]
		[DDPMenuEditorDescription("A Description of the ActionCategory to which the Action belongs.")]
		public string ActionCategory
		{
			get
			{
				// When the action has no ActionCategory reference set, the property shows an empty
				// string instead of a description.
				Callalor.DDP.DesktopObjects.Actions.Action action = wrappedObject as Callalor.DDP.DesktopObjects.Actions.Action;
				if ( action.ActionCategory.Reference != null )
				{
					return action.ActionCategory.Reference.Description.Text;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Assigned in Create together with six other resource wrappers; GetOverrideInfo,
		/// GetInvalidOverrideInfo and Destroy read all seven, so each must be set before those are
		/// called.
		/// </summary>
		protected ResourceItemWrapper description;

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The Description of the Action.")]
		public ResourceItemWrapper Description { set { description = value; } get { return description; } }
		protected ResourceItemWrapper disabledIcon;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Icon used to represent the Action when it is disabled.")]
		public ResourceItemWrapper DisabledIcon { set { disabledIcon = value; } get { return disabledIcon; } }

		/// <summary>
		/// Getter only: the value comes from the wrapped Action each time, so it cannot be changed
		/// through this wrapper.
		/// </summary>
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("The Enabled State of the Action.")]
		public bool Enabled { get { return ( ( Callalor.DDP.DesktopObjects.Actions.Action ) wrappedObject ).Enabled; } }

		/// <summary>
		/// May be empty; Create and selectRelatedNodes_Click then fall back to the pool GUID
		/// followed by the access path as the node key.
		/// </summary>
		[DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string GUID { get { return wrappedObject.GUID; } }

		protected ResourceItemWrapper icon;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Icon used to represent the Action.")]
		public ResourceItemWrapper Icon { set { icon = value; } get { return icon; } }

		protected ResourceItemWrapper image;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Image used to represent the Action.")]
		public ResourceItemWrapper Image { set { image = value; } get { return image; } }

		[DDPMenuEditorDescription("Controls whether the Action can be customised or not.")]
		[DDPMenuEditorCategory("Behavior")]
		public bool IsCustomizable { get { return ( ( Callalor.DDP.DesktopObjects.Actions.Action ) wrappedObject ).IsCustomizable; } }

		protected ResourceItemWrapper multiLineText;

		[DDPMenuEditorDescription("The Multiline Text of the Action.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper MultiLineText { set { multiLineText = value; } get { return multiLineText; } }


		[DDPMenuEditorDescription("The Name of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string Name { get { return wrappedObject.Name; } }

		protected ResourceItemWrapper text;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Text that is displayed when the Action is added to a Parent Container.")]
		public ResourceItemWrapper Text { set { text = value; } get { return text; } }

		protected ResourceItemWrapper toolTipText;

		[DDPMenuEditorDescription("The ToolTipText that is displayed when the mouse pointer hovers over an Action representation.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper ToolTipText { set { toolTipText = value; } get { return toolTipText; } }

		/// <summary>
		/// Reflects the flag that Activate sets to true and Deactivate sets to false.
		/// </summary>
		[DDPMenuEditorDescription("Specifies whether the Action is visible or not.")]
		[DDPMenuEditorCategory("Behavior")]
		public bool Visible { get { return ( ( Callalor.DDP.DesktopObjects.Actions.Action ) wrappedObject ).Visible; } }

		/// <summary>
		/// Cleared at the end of Create and by ClearDirty, set whenever any of the seven resource
		/// wrappers raises PropertyOverridden; IsDirty reports it.
		/// </summary>
		protected bool isDirty;

		/// <summary>
		/// Only hands the action to the base constructor; the tree node, resource wrappers and
		/// registrations wait for Create.
		/// </summary>
		public  DDPActionWrapper( Callalor.DDP.DesktopObjects.Actions.Action action  )
			: base( action )
		{

		}

		/// <summary>
		/// Must run before Destroy, GetOverrideInfo or the resource properties are used, since it
		/// creates the node and the wrappers they rely on.
		/// </summary>
		public override void Create( TreeNode parentNode )
		{
			node = new DDPMenuEditorTreeNode();

			Callalor.DDP.DesktopObjects.Actions.Action action = wrappedObject as Callalor.DDP.DesktopObjects.Actions.Action;

			// These handlers relabel and re-icon the node when the action's text or icon changes
			// later; Destroy detaches both.
			action.Text.ResourceItemChanged += new ResourceItemChangedEventHandler( Text_ResourceItemChanged );
			action.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler( Icon_ResourceItemChanged );

			node.Text = action.Text.Text;
			// A null icon leaves the node's default icon in place.
			if ( action.Icon.Icon != null )
			{
				node.Icon = action.Icon.Icon;
			}
			// Tag points back to this wrapper, so code holding only the tree node can reach it.
			node.Tag = this;

			parentNode.Nodes.Add( node );

			// Each wrapper gets the action's resource item plus this wrapper as its owner
			// argument.
			disabledIcon = new ResourceItemWrapper( action.DisabledIcon, this );
			icon = new ResourceItemWrapper( action.Icon, this );
			image = new ResourceItemWrapper( action.Image, this );
			multiLineText = new ResourceItemWrapper( action.MultilineText, this );
			text = new ResourceItemWrapper( action.Text, this );
			toolTipText = new ResourceItemWrapper( action.ToolTipText, this );
			description = new ResourceItemWrapper( action.Description, this );

			// All seven share one handler, so an override on any of them marks the action dirty.
			disabledIcon.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			icon.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			image.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			multiLineText.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			text.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			toolTipText.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );
			description.PropertyOverridden += new EventHandler( ResourceItemOverriddenEventHandler );

			DDPActionGUIDManager.GetInstance().RegisterAction( action );

			// Actions without their own GUID get a key built by plain concatenation, e.g. pool
			// GUID "P1" and access path "/A" give "P1/A".
			string guid = action.GUID;
			if ( guid == string.Empty )
			{
				guid = action.AttachedDesktopObjectPool.GUID + action.AccessPath;
			}

			// selectRelatedNodes_Click rebuilds this key the same way to look up related nodes, so
			// both places must stay in step.
			DDPMenuEditorNodeManager.GetInstance().RegisterNode( node, guid );

			DDPActionErrorManager.GetInstance().RegisterActionWrapper( this );
			// Cleared last so a newly created wrapper starts clean, whatever was raised during the
			// steps above.
			isDirty = false;
		}

		/// <summary>
		/// Writes an opening tag with the base type name and GUID, then the info of each overridden
		/// item in a fixed order (icon, disabled icon, image, multiline text, text, tooltip,
		/// description), then a closing tag; e.g. base type named Action, GUID g and only text
		/// overridden gives &lt;Action guid='g'&gt;, then text's info, then &lt;/Action&gt;.
		/// </summary>
		public override string GetOverrideInfo()
		{
			StringBuilder info = new StringBuilder();

			info.Append( "<" + wrappedObject.GetType().BaseType.Name + " guid=" + "\'" + GUID + "\'" + ">" );

			if ( icon.Overridden )
			{
				info.Append( icon.GetOverrideInfo() );
			}
			if ( disabledIcon.Overridden )
			{
				info.Append( disabledIcon.GetOverrideInfo() );
			}
			if ( image.Overridden )
			{
				info.Append( image.GetOverrideInfo() );
			}
			if ( multiLineText.Overridden )
			{
				info.Append( multiLineText.GetOverrideInfo() );
			}
			if ( text.Overridden )
			{
				info.Append( text.GetOverrideInfo() );
			}
			if ( toolTipText.Overridden )
			{
				info.Append( toolTipText.GetOverrideInfo() );
			}
			if ( description.Overridden )
			{
				info.Append( description.GetOverrideInfo() );
			}

			// Nothing followed the opening tag, so an empty string is returned with no closing
			// tag; this also happens if every overridden item gave empty info.
			if ( info.ToString() == "<" + wrappedObject.GetType().BaseType.Name + " guid=" + "\'" + GUID + "\'" + ">" )
			{
				return string.Empty;
			}
			else
			{
				info.Append( "</" + wrappedObject.GetType().BaseType.Name + ">" );
			}

			return info.ToString();
		}

		/// <summary>
		/// Same layout as GetOverrideInfo, limited to items that are both overridden and report
		/// HasOverrideError; each such item still contributes its GetOverrideInfo text.
		/// </summary>
		public override string GetInvalidOverrideInfo()
		{
			StringBuilder info = new StringBuilder();

			info.Append( "<" + wrappedObject.GetType().BaseType.Name + " guid=" + "\'" + GUID + "\'" + ">" );

			if ( icon.Overridden && icon.HasOverrideError )
			{
				info.Append( icon.GetOverrideInfo() );
			}
			if ( disabledIcon.Overridden && disabledIcon.HasOverrideError )
			{
				info.Append( disabledIcon.GetOverrideInfo() );
			}
			if ( image.Overridden && image.HasOverrideError )
			{
				info.Append( image.GetOverrideInfo() );
			}
			if ( multiLineText.Overridden && multiLineText.HasOverrideError )
			{
				info.Append( multiLineText.GetOverrideInfo() );
			}
			if ( text.Overridden && text.HasOverrideError )
			{
				info.Append( text.GetOverrideInfo() );
			}
			if ( toolTipText.Overridden && toolTipText.HasOverrideError )
			{
				info.Append( toolTipText.GetOverrideInfo() );
			}
			if ( description.Overridden && description.HasOverrideError )
			{
				info.Append( description.GetOverrideInfo() );
			}

			if ( info.ToString() == "<" + wrappedObject.GetType().BaseType.Name + " guid=" + "\'" + GUID + "\'" + ">" )
			{
				return string.Empty;
			}
			else
			{
				info.Append( "</" + wrappedObject.GetType().BaseType.Name + ">" );
			}

			return info.ToString();
		}

		/// <summary>
		/// Returns false for any node list, so nothing is accepted onto an action node.
		/// </summary>
		public override bool CanAccept( ArrayList nodes )
		{
			return false;
		}

		/// <summary>
		/// Undoes Create and CreateContextMenu. It removes the menu's actions and the menu from the
		/// pool, detaches the change handlers, unregisters from the three managers and destroys the
		/// resource wrappers, with base cleanup last.
		/// </summary>
		public override void Destroy()
		{
			DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

			if ( contextMenu != null )
			{
				// Walks backwards because each pass removes the current entry from SubItems, which
				// would shift later indices in a forward loop.
				for ( int i = contextMenu.SubItems.Count - 1; i >= 0; i-- )
				{
					ActionViewItem view = contextMenu.SubItems[ i ] as ActionViewItem;
					Callalor.DDP.DesktopObjects.Actions.Action action = view.ActionReference.Reference;

					contextMenu.SubItems.Remove( view );
					// The command action made in CreateContextMenu is removed from the pool by
					// name.
					pool.Actions.Remove( action.Name );
				}

				pool.ContextMenus.Remove( contextMenu.Name );
			}

			Callalor.DDP.DesktopObjects.Actions.Action act = wrappedObject as Callalor.DDP.DesktopObjects.Actions.Action;

			if ( act != null )
			{
				// Unsubscribing with new delegate instances works because delegates compare equal
				// by target and method.
				act.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler( Text_ResourceItemChanged );
				act.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler( Icon_ResourceItemChanged );
			}

			DDPActionGUIDManager.GetInstance().UnRegisterAction( act );
			DDPMenuEditorNodeManager.GetInstance().UnRegisterNode( node );


			DDPActionErrorManager.GetInstance().UnRegisterActionWrapper( this );

			disabledIcon.Destroy();
			icon.Destroy();
			image.Destroy();
			multiLineText.Destroy();
			text.Destroy();
			toolTipText.Destroy();
			description.Destroy();

			base.Destroy();
		}

		/// <summary>
		/// Shows the action by setting Visible; Deactivate reverses it.
		/// </summary>
		public override void Activate()
		{
			( ( Callalor.DDP.DesktopObjects.Actions.Action ) wrappedObject ).Visible = true;
		}

		public override void Deactivate()
		{
			( ( Callalor.DDP.DesktopObjects.Actions.Action ) wrappedObject ).Visible = false;
		}

		/// <summary>
		/// Builds a context menu holding one non-customizable command whose text is the resource
		/// token SelectRelatedNodes from the editor assembly's resources; the menu and action go
		/// into the pool so Destroy can remove them by name.
		/// </summary>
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

		public override bool IsDirty()
		{
			return isDirty;
		}

		public override void ClearDirty()
		{
			isDirty = false;
		}

		/// <summary>
		/// Attached in Create to all seven resource wrappers; the sender is ignored and any
		/// override sets the flag.
		/// </summary>
		protected void ResourceItemOverriddenEventHandler( object sender, EventArgs args )
		{
			isDirty = true;
		}

		/// <summary>
		/// Uses the same key rule as Create, so the lookup finds the nodes registered under this
		/// action's GUID or pool-plus-path key.
		/// </summary>
		private void selectRelatedNodes_Click( object sender, EventArgs args )
		{
			string guid = string.Empty;

			guid = wrappedObject.GUID;

			if ( guid == string.Empty )
			{
				guid = wrappedObject.AttachedDesktopObjectPool.GUID + wrappedObject.AccessPath;
			}

			// Still empty only when both the GUID and the pool-plus-path key are empty.
			if ( guid != string.Empty )
			{
				ArrayList relatedNodes = DDPMenuEditorNodeManager.GetInstance().GetRelatedNodes( node, guid );

				// An empty result leaves the current selection untouched.
				if ( relatedNodes.Count > 0 )
				{
					DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes = relatedNodes;
				}
			}
		}

		/// <summary>
		/// Casts the sender to ResourceString because this handler is attached only to the action's
		/// Text item; the null check covers node not yet being assigned by Create.
		/// </summary>
		private void Text_ResourceItemChanged( ResourceItem sender, EventArgs args )
		{
			if ( node != null )
			{
				node.Text = ( ( ResourceString ) sender ).Text;
			}
		}

		/// <summary>
		/// Unlike Create, a null icon from the sender is copied onto the node as is.
		/// </summary>
		private void Icon_ResourceItemChanged( ResourceItem sender, EventArgs args )
		{
			if ( node != null )
			{
				node.Icon = ( ( ResourceIcon ) sender ).Icon;
			}
		}
	}
}
