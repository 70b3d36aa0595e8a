/*
 * Result type returned by every AddNewItem and AddExistingItem overload of IItemManager.
 */
namespace Callalor.DDP.DocumentManager
{
	public enum AddItemResults
	{
		OK,
		Cancel,
		Failed
	}
}
