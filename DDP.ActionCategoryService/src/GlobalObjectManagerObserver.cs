using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.FoundationObjects.GlobalObjects;

namespace Callalor.DDP.ActionCategoryService
{
    /// <summary>
	/// This class observes the existence of an action in the global object
	/// manager, connects the configured action category, when the action is added
	/// to the global object manager and removes the action from the global object
	/// manager again after action category connection.
	/// </summary>
	public class GlobalObjectManagerObserver
	{
		/// <summary>
		/// One observer per action GUID. The category is assigned once, when the action is first
		/// seen.
		/// </summary>
		private readonly string _actionGUID = string.Empty;
		private readonly string _actionCategoryID = string.Empty;			
		private Action _action = null;
		private readonly ActionCategoryManager _manager = null;

		/// <summary>
		/// Observes a global object manager action to arrive, starts the corresponding action category 
		/// applying, as soon as it arrives (from the service that hosts the action) and removes the action
		/// from the global object manager, afterwards
		/// </summary>
		/// <param name="actionGUID"></param>
		/// <param name="manager"></param>
		public GlobalObjectManagerObserver(string actionGUID, string categoryID, ActionCategoryManager manager)
		{
			_actionGUID = actionGUID;
			_actionCategoryID = categoryID;
			_manager = manager;
			// If the action is already registered, the category is applied at once and no observer
			// is added.
			_action = GlobalObjectManager.GetInstance().Get(actionGUID) as Action;
			if(_action == null)
			{
				// not yet available
				GlobalObjectManager.GetInstance().AddObserver(
					new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAdded),
					actionGUID);
				return;
			}
			SetActionCategory();
		}
		
		/// <summary>
		/// Event Handler of global object manager 
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="args"></param>
		private void ObjectAdded(object obj, ObjectAddedRemovedArgs args)
		{
			// Removal notifications are ignored; only an add triggers the assignment.
			if(args.Added == true)
			{
				_action = args.Object as Action;
				// The observer is done once the action has come: it stops watching, and the action
				// stays registered so that menus and lookups by GUID still find it.
				GlobalObjectManager.GetInstance().RemoveObserver(
					new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAdded), _actionGUID);
				SetActionCategory();
			}
		}

		/// <summary>
		/// Do the actual action category connection
		/// </summary>
		private void SetActionCategory()
		{
			ActionCategory actionCategory = _manager.GetActionCategory(_actionCategoryID);
			// An unknown category ID leaves the action's category unchanged, without an error.
			if(actionCategory != null)
			{
				_action.ActionCategory.SetByObject(actionCategory);
			}
		}
    }
}
