/*
 * Holds one static readonly GUID string for the toolbars slot.
 */
namespace Callalor.DDP.DesktopServices.ToolbarManager
{
	public class ToolbarManagerGUIDs
	{
		public static readonly string ToolbarsSlotGUID	= "{1EE8DA8A-2470-41e6-AB0B-531E89DF84BC}";
	}
}
