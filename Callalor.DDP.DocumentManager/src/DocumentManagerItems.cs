/*
 * Fixed identifier strings, one for each document manager action: add new or existing item, create
 * or open non-project item, save, save all, close all, print, print preview and page setup.
 */
namespace Callalor.DDP.DocumentManager
{
	public class DocumentManagerItems
	{
		/// <summary>
		/// The fields are static readonly, so other assemblies read the current value at run time
		/// rather than a copy taken when they were compiled.
		/// </summary>
		public static readonly string CreateNonProjectItemGUID = "{4C4C1377-4B8C-4ae9-9735-4235765944F9}"; 
		public static readonly string OpenNonProjectItemGUID	= "{1558626A-0D0D-4398-B887-23BF59303500}";
		public static readonly string AddExistingItemGUID		= "{E4B4209D-4FE9-4c9e-ACD7-013491500ABE}";
		public static readonly string AddNewItemGUID			= "{592D44E2-AC0F-4cd7-8FC4-DCD3EAF78A62}";
		public static readonly string SaveItemGUID				= "{D3228A07-CFB1-4409-B551-AEF5353BEAAA}";
		public static readonly string SaveAllItemsGUID			= "{E23BBFEC-4AA4-40b4-B71C-751866CBA146}";
		public static readonly string CloseAllItemsGUID         = "{56897E46-A73F-4f26-9ED9-630F5667C8DE}";
		public static readonly string PrintGUID					= "{2433A3FB-B0B6-4bd7-8B22-BA2DA3434CE0}";
		public static readonly string PrintPreviewGUID			= "{BB28BB5C-8DB2-4652-BF60-C67650587330}";
		public static readonly string PageSetupGUID             = "{20E4E6C4-DAB4-4078-B981-92F7C68B58BA}";
	}
}
