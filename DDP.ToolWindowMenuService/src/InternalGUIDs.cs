/*
 * Holds two GUID strings: the service application's fixed GUID and the slot that links the
 * OtherWindows sublist to its items group.
 */
namespace Callalor.DDP.ToolWindowMenuService
{
	/// <summary>
	/// Summary description for InternalGUIDs.
	/// </summary>
	public class InternalGUIDs
	{
		internal static string DesktopObjectPoolGUID = "{8AB80C5B-ADBA-4473-983E-9448CA75BFE8}";
        internal static string ActionSubListItemsSlotGUID = "{9ECA16B7-D5A2-4c72-8694-D0C985D9F49B}";


	}
}
