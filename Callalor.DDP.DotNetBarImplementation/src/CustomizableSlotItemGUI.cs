/*
 * Placeholder button for an action group slot; it stays hidden except while the bars are being
 * customized. Entering customize mode shows the slot's display text and hides the GUI items of all
 * of the slot's flattened children, recording their visibility. Leaving customize mode hides the
 * placeholder again and restores those children. HandleSlotItemMoved places the children the end
 * user did not move right after the placeholder in its current parent, in both the GUI and the
 * structured layer. OnEnterCustomize must run before OnExitCustomize or HandleSlotItemMoved,
 * because both read the list it builds.
 */
using System;
using System.Collections.Generic;

using DevComponents.DotNetBar;

using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	internal class CustomizableSlotItemGUI : ButtonItem, IGuiItem
	{
		/// <summary>
		/// A child's GUI item and its visibility from before customize mode hid it.
		/// </summary>
		private struct ReferencingItem
		{
			public BaseItem item;
			public bool wasVisible;
		}

		private BarGUIManager _barManager;
		private StructuredItem _structuredItem;
		private ActionGroupSlotItemImpl _apiObject;
		private List< ReferencingItem > referencingItems;

		public CustomizableSlotItemGUI( BarGUIManager barManager )
		{
			_barManager = barManager;
			// Starts hidden; OnEnterCustomize is where it is shown.
			this.Visible = false;
		}

		StructuredItem IGuiItem.GroupItem
		{
			get { return _structuredItem; }
		}

		IGuiParent IGuiItem.Parent
		{
			get
			{
				if( this.Parent == null )
				{
					return null;
				}
				if( IsOnBar )
				{
					return this.Parent.ContainerControl as IGuiParent;
				}
				else
				{
					return this.Parent as IGuiParent;
				}
			}
		}

		string IGuiItem.CustomizedItemForAction
		{
			get { return null; }
		}

		void IGuiItem.ConnectToStructuredLayer( StructuredItem item )
		{
			_structuredItem = item;
			_apiObject = item.GroupItem as ActionGroupSlotItemImpl;
			this.Name = item.Key;
			this._barManager.RegisterItem( this );
		}

		void IGuiItem.ReleaseRefs()
		{
			if( _barManager != null )
			{
				_barManager.UnregisterItem( this );
				_barManager = null;
			}
	
			this._structuredItem = null;
			this._apiObject = null;
		}

		void IGuiItem.OnEnterCustomize()
		{
			this.Text = _apiObject.DisplayText.Text;
			this.Visible = true;

			ActionGroupItem[] childItems = _apiObject.GetFlatChildList();
		
			referencingItems = new List< ReferencingItem >( childItems.Length );

			foreach( ActionGroupItem childItem in childItems )
			{
				// Children with no GUI item registered under their key are skipped.
				string guiKeyForChild = ActionImplKeyGenerator.GetKeyForDesktopObject( childItem );
				BaseItem guiItem = _barManager.FindItem< BaseItem >( guiKeyForChild );
				if ( guiItem != null )
				{
					ReferencingItem info;

					info.item = guiItem;
					info.wasVisible = guiItem.Visible;
					guiItem.Visible = false;

					referencingItems.Add( info );
				}
			}
		}

		void IGuiItem.OnExitCustomize()
		{
			this.Visible = false;

			// Restores each hidden child to its earlier visibility, then drops the list.
			foreach( ReferencingItem item in referencingItems )
			{
				item.item.Visible = item.wasVisible;
			}

			referencingItems.Clear();
			referencingItems = null;

			// On a bar, the layout is recalculated after the visibility changes.
			if ( this.IsOnBar )
			{
				(this.Parent.ContainerControl as Bar).RecalcLayout();
			}
		}

		void IGuiItem.ResetCustomData()
		{}

		protected override void OnExpandChange()
		{
			// Any expansion is undone at once, so the placeholder never stays expanded.
			if ( this.Expanded )
			{
				this.Expanded = false;
			}
			base.OnExpandChange();
		}

		internal void HandleSlotItemMoved()
		{
			IGuiParent parent;
			SubItemsCollection subItems;

			// Target list and parent: the bar's items when on a bar, otherwise the parent item's
			// sub-items.
			if( IsOnBar )
			{	
				parent = this.Parent.ContainerControl as IGuiParent;
				subItems = (this.Parent.ContainerControl as Bar).Items;
			}
			else
			{
				parent = this.Parent as IGuiParent;
				subItems = this.Parent.SubItems;
			}

			StructuredItemParent structuredItemParent = parent.GroupItemParent;
			StructuredItem structuredItem = this._structuredItem;
			StructuredLayerInserter inserter = new StructuredLayerInserter( StructuredLayerRoot.GetInstance() );
			int disposedItems = 0;
	
			// Children the end user did not move are placed right after the placeholder in list
			// order: with the placeholder at index 3, the first goes to 4 and the second to 5,
			// since the position is IndexOf plus the count moved so far. Each structured item is
			// inserted after the previous one, starting after the slot's own, so both layers keep
			// the same order.
			foreach( ReferencingItem item in referencingItems )
			{
				StructuredItem structuredItemOfItem = ( item.item as IGuiItem ).GroupItem;
				
				if( !structuredItemOfItem.MovedByEndUser )
				{
					item.item.Parent.SubItems.Remove( item.item );
					disposedItems++;

					int position = subItems.IndexOf( this ) + disposedItems;
					if ( position == subItems.Count )
					{
						subItems.Add( item.item );
					}
					else
					{
						subItems.Insert( position, item.item );
					}
							
					inserter.InsertItem( structuredItemOfItem, structuredItemParent, structuredItem, false );
					structuredItem = structuredItemOfItem;
				}
			}
		}
	}
}
