/*
 * Names the document manager service through IServiceInfo with one identifier string, and holds a
 * nested set of slot identifiers.
 */
namespace Callalor.DDP.DocumentManager
{
	using Callalor.DDP.DesktopObjects.Actions;

	using Callalor.DDP.FoundationObjects;
	using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Service for opening and closing documents in the Director.
	/// </summary>
	public class DocumentManagerService : IServiceInfo
	{
		/// <summary>
		/// Gets a GUID for this service.
		/// </summary>
		public static readonly string GUID = "{F7505C36-87A1-4ef8-B977-0DF2364E76CF}";

		/// <summary>
		/// Holds eight slot identifiers in four menu and toolbar pairs, one pair each for add new
		/// item, add existing item, create non-project item and open non-project item. The same
		/// four operations also have action identifiers in DocumentManagerItems.
		/// </summary>
		public class Guids
		{
			public static readonly string AddNewItemMenuSlotGUID		     = "{A9260A92-B40B-495a-BF1C-1779B181BB33}";
			public static readonly string AddExistingItemMenuSlotGUID	     = "{BD338A1A-CCED-4a8c-B10E-7A66DCC86014}";
			public static readonly string AddNewItemToolbarSlotGUID		     = "{A48CFA9E-845E-45a5-88B5-1BEB5D1B214B}";
			public static readonly string AddExistingItemToolbarSlotGUID     = "{5124DDB2-03BE-45c5-8F3D-AB1C5DD5509A}";
			public static readonly string CreateNonProjectItemMenuSlotGUID   = "{900B8094-1B53-47f7-9F44-C43F5878F49F}";
			public static readonly string OpenNonProjectItemMenuSlotGUID     = "{C52DE5A3-D59A-4b91-B599-409B731AE0ED}";
			public static readonly string CreateNonProjectItemToolbarSlotGUID = "{506B86D1-222B-47aa-BA51-7FB0FCED6999}";
			public static readonly string OpenNonProjectItemToolbarSlotGUID  = "{F290A12F-1B69-4dbe-A5E3-D19794172C1B}";
		}
	}
}
