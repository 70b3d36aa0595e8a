/*
 * Ordered list of structured items with a linear key search that returns the first node whose key
 * compares equal, or null when none does.
 */
using System.Collections.Generic;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredItemList : LinkedList<StructuredItem>
	{
		public LinkedListNode<StructuredItem> FindByKey(string key)
		{
			LinkedListNode<StructuredItem> node = this.First;
			while (node != null)
			{
				if (string.Compare(node.Value.Key, key) == 0)
				{
					return node;
				}
				else
				{
					node = node.Next;
				}
			}

			return null;
		}
	}
}
