/*
 * Moves a structured item to a given position: after previous, or first when previous is null.
 */
namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredLayerInserter : ControllerBase
	{
		#region Constructors
		public StructuredLayerInserter(StructuredLayerRoot containers) : base(containers) { }
		#endregion

		#region Methods
		public void InsertItem(StructuredItem item, StructuredItemParent parent, StructuredItem previous, bool movedByEndUser)
		{
			// Detaching first removes the item from its old list and lookup table; the second
			// SetParent registers it under the new parent.
			item.SetParent(null);

			if (previous != null)
			{
				var node = parent.SubItems.Find(previous);
				parent.SubItems.AddAfter(node, item);
			}
			else
			{
				parent.SubItems.AddFirst(item);
			}

			item.SetParent(parent);

			if (movedByEndUser)
			{
				item.MovedByEndUser = true;
			}
		}
		#endregion
	}
}
