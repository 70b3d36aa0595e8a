/*
 * Declares the contract to register, remove, look up and list action categories, each keyed by a
 * string id.
 */
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.ActionCategoryService
{	
	public interface IActionCategoryService
	{
	
		void RegisterActionCategory(ActionCategory actionCategory, string id);
		void UnRegisterActionCategory(string id);
		ActionCategory GetActionCategory(string id);
		ActionCategory[] ActionCategories { get; }
	}
}
