using DevComponents.DotNetBar;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Menu item whose popup collapses once no child is visible.
	/// </summary>
	internal class ContextMenuGUI : ButtonItem
	{
		internal ContextMenuGUI( string name )
			: base( name )
		{
		}

		/// <summary>
		/// In Menus PopupWindows will shown when they have at least one child.
		/// When a menu item is changed from visible to invisible we have to collapse him.
		/// At MouseLeave on Child in the Bar has no influence.
		/// </summary>
		public override void SubItemSizeChanged(BaseItem objChildItem)
		{
			base.SubItemSizeChanged (objChildItem);
			// A child may have just become invisible; an empty popup would otherwise stay open.
			if (Expanded && !HaveVisibleChildren())
			{
				Expanded = false;
			}
		}

		internal bool HaveVisibleChildren()
		{
			foreach ( BaseItem child in SubItems )
			{
				if ( child.Visible )
				{
					return true;
				}
			}
			return false;
		}
	}
}
