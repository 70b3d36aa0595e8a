/*
 * Supplies a fixed GUID string, braces included, that identifies the service.
 */
namespace Callalor.DDP.ActionCategoryService
{
	public class GUIDS
	{
		public GUIDS()
		{
		}
		public static string ServiceGUID = "{D9173988-48D1-4496-9297-FDA61146F5D9}";
	}
}
