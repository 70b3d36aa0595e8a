/*
 * Holds the GUID strings this service uses to identify desktop objects: ActionCategoryService sets
 * DesktopObjectPoolGUID as its fixed GUID. ActionCategoryManager passes the exit, full-screen,
 * show/hide menu and title bar, and customise GUIDs to observers, which attach a category once
 * each action reaches the global object manager.
 */
namespace Callalor.DDP.ActionCategoryService
{
    /// <summary>
	/// Internal GUIDs for desktop objects controlled by the action category service
	/// </summary>
	public class InternalGUIDS
	{
		/// <summary>
		/// The fields are internal, so only this assembly can read them, even though the class is
		/// public.
		/// </summary>
		internal static string DesktopObjectPoolGUID            = "{465416E9-3C35-41d3-AF2C-4A958120E842}";
		internal static string CustomiseActionGUID              = "{7685F03F-9925-4e94-80C3-08F455DC72D4}";
		internal static string ExitActionGUID                   = "{eddb63ea-5fd5-424d-8f70-cfa158738a42}";
		internal static string FullScreenActionGUID             = "{1D533671-A017-44fa-951B-B4B1E18B1B6C}";
		internal static string MDIActionGUID                    = "{93148F23-A830-4bdf-963A-9A5182AD6A2E}";
		internal static string TileHorizontallyActionGUID       = "{0AC1446F-3CDC-46a2-9797-FE53897F2233}";
		internal static string TileVerticallyActionGUID         = "{AE75F660-A69E-4594-A6A9-1F32C71878D7}";
		internal static string CascadeActionGUID                = "{A9AEAF6F-0061-46dd-955B-1BE1922BAA3C}";
		internal static string NextDocumentCommandGUID          = "{A74C9861-AA86-4476-9C7D-EA9E782C1E93}";
		internal static string ShowHideMenuTitleBarsGUID        = "{76939F1E-C3C7-41df-ABDD-E07BB7C4F35F}";
	}
}
