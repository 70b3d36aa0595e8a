using System;
using System.Collections;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.OptionDialogService;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.ActionCategoryService
{
    /// <summary>
    /// This manager is responsible for instantiating all configured action categories
    /// and providing access to them via their ID.
    /// </summary>
    public class ActionCategoryManager: IActionCategoryService
    {
		/// <summary>
		/// Set only by InitializeCategories; every other member that creates objects expects it to
		/// be non-null.
		/// </summary>
		private DesktopObjectPool _desktopObjectPool;
		/// <summary>
		/// Maps category ID to ActionCategory. Keys are unique, and the Hashtable returns them in
		/// no fixed order.
		/// </summary>
		private readonly Hashtable _actionCategories = new Hashtable();
		private readonly ArrayList _assemblyResourceDescriptions = new ArrayList();
		/// <summary>
		/// Holds every observer so each one stays referenced after the method that created it
		/// returns.
		/// </summary>
		private readonly ArrayList _globalObjectManagerObservers = new ArrayList();
		
		/// <summary>
		/// Register the service for querying
		/// </summary>
		public ActionCategoryManager()
		{
			ServiceManager.GetInstance().RegisterService(GUIDS.ServiceGUID,this);
		}

		/// <summary>
		/// Read the action categories from config, create objects and add them to the desktop object pool
		/// </summary>
		private void CreateConfiguredActionCategories()
		{
			ConfigHelper configHelper = new ConfigHelper();
			ActionCategoryDescription[] configuredDescriptions = configHelper.GetActionCategoryDescriptions();
			// A missing settings file gives null here. Startup then goes on with no categories,
			// and later lookups return null.
			if(configuredDescriptions == null)
			{
				// nothing configured
				return;
			}
			for(int index = 0; index < configuredDescriptions.Length; index++)
			{
				ActionCategoryDescription description  = configuredDescriptions[index];
				// Each category comes from the pool so that it belongs to it, and it is added to
				// the pool's list before being registered by name.
				ActionCategory actionCategory = _desktopObjectPool.NewActionCategory();
				actionCategory.Name = description.Name;
				actionCategory.GUID = description.GUID;
				// Description
				actionCategory.Description.Token = description.DescriptionToken;
				actionCategory.Description.ResourceDescription.SetByObject(
					GetAssemblyResourceDescription( description.DescriptionBaseName, description.DescriptionAssembly ) ); 
				// DisplayText
				actionCategory.DisplayText.Token = description.DisplayTextToken;
				actionCategory.DisplayText.ResourceDescription.SetByObject(
					GetAssemblyResourceDescription( description.DisplayTextBaseName, description.DisplayTextAssembly ) ); 
				// Finished -> add to desktop object pool
				_desktopObjectPool.ActionCategories.Add(actionCategory);
				// The category name is the lookup ID that the observers use, such as "File" or
				// "View". A duplicate name throws and stops the rest of the loop.
				RegisterActionCategory(actionCategory,description.Name);
			}
		}

		/// <summary>
		/// Find an assembly resource description by baseName and assembly. If there are no resource 
		/// descriptions in the internal array list yet or if no matching resource description
		/// is found there, create one.
		/// </summary>
		/// <param name="baseName"></param>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private AssemblyResourceDescription GetAssemblyResourceDescription(string baseName, string assembly)
		{
			// Linear search, so each distinct baseName/assembly pair gets one shared resource
			// description. Five categories from one resource file share a single entry instead of
			// five.
			for( int i = 0; i < _assemblyResourceDescriptions.Count; i++ )
			{
				AssemblyResourceDescription arDescr = 
					(AssemblyResourceDescription)_assemblyResourceDescriptions[i];
				if(	( arDescr.Assembly == assembly ) && 
					( arDescr.BaseName == baseName ) 
					)
				{
					return arDescr;
				}
			}
			// no corresponding resource description found -> create
			AssemblyResourceDescription newArDescr = _desktopObjectPool.NewAssemblyResourceDescription();
			newArDescr.BaseName = baseName;
			newArDescr.Assembly = assembly;
			_assemblyResourceDescriptions.Add(newArDescr);
			// add to descriptions of the desktop object pool
			_desktopObjectPool.ResourceDescriptions.Add(newArDescr);
			return newArDescr;
		}

		/// <summary>
		/// Assigns the created action categories to the referring actions.
		/// </summary>
		private void AssignActionCategoriesToDesktopActions()
		{
			// Exit application button of workbench is connected to category 'File'
			GlobalObjectManagerObserver observer = new GlobalObjectManagerObserver(
				InternalGUIDS.ExitActionGUID, "File", this );
			_globalObjectManagerObservers.Add( observer );
			observer = new GlobalObjectManagerObserver(
				InternalGUIDS.FullScreenActionGUID, "View", this);
			_globalObjectManagerObservers.Add( observer );
			// Registry actions: ToggleMenuFrameVisibility, ToggleTitleBarVisibility
			observer = new GlobalObjectManagerObserver(
				InternalGUIDS.ShowHideMenuTitleBarsGUID, "View", this );
			_globalObjectManagerObservers.Add( observer );
			observer = new GlobalObjectManagerObserver(InternalGUIDS.CustomiseActionGUID,
				"Tools",this );
			_globalObjectManagerObservers.Add( observer );
			// the OptionsDialog action should be moved to a Tools category
			observer = new GlobalObjectManagerObserver(OptionDialogManagerService.ActionGUID,
				"Tools",this );
			_globalObjectManagerObservers.Add( observer );

			// The Window command actions are controlled by the DocumentWindowManager
			GlobalObjectManager globalObjectManager = GlobalObjectManager.GetInstance();
			DesktopObjectPool windowDesktopObjectPool = 
				globalObjectManager.Get(DocumentWindowManagerService.DesktopObjectPoolGUID) as DesktopObjectPool;
			// Window actions are taken only if the document window manager's pool exists at this
			// point; otherwise only the list action below is covered.
			if( windowDesktopObjectPool != null )
			{
				// the document window manager's desktop object pool exists					
				for(int i = 0; i < windowDesktopObjectPool.Actions.Count; i++)
				{
					Action action = windowDesktopObjectPool.Actions[i];
					// Actions with an empty GUID cannot be found in the global object manager, so
					// they are skipped.
					if( action.GUID.Length > 0 )
					{
						observer = new GlobalObjectManagerObserver(action.GUID , 
							"Window", this );
						_globalObjectManagerObservers.Add( observer );
					}
				}						 
				// Subscribed after the loop, so actions already present are covered by the loop
				// and later ones by this handler.
				windowDesktopObjectPool.Actions.ObjectAdded += 
					new ObjectAddedEventHandler(HandleWindowActionAdded);
			}
			// the AssignedDocumentWindow Command action is also added manually
			observer = new GlobalObjectManagerObserver(DocumentWindowManagerGUIDs.DocumentWindowListActionGUID , "Window", this );
			_globalObjectManagerObservers.Add( observer );
		}

		/// <summary>
		/// Called from the document window managers desktop object pool whenever a 
		/// new window action is added
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void HandleWindowActionAdded(object sender,ObjectAddedEventArgs args)
		{
			GlobalObjectManagerObserver observer = new GlobalObjectManagerObserver( args.Object.GUID, 
				"Window", this );
			_globalObjectManagerObservers.Add( observer );
		}
			

		/// <summary>
		/// Called from the action category services application foundation to start 
		/// manager operation
		/// </summary>
		/// <param name="pool"></param>
		internal void InitializeCategories(DesktopObjectPool pool)
		{
			// Order matters: categories must exist and be registered before the observers look
			// them up by name. An action that is already present gets its category at once.
			_desktopObjectPool = pool;
			CreateConfiguredActionCategories();
			AssignActionCategoriesToDesktopActions();			
		}
		/// <summary>
		/// Returns all registered action categories
		/// </summary>
		public ActionCategory[] ActionCategories
		{
			get
			{
				ActionCategory[] actionCategories = new ActionCategory[_actionCategories.Count];
				int index = 0;
				// Hashtable enumeration gives DictionaryEntry values in hash order, so the array
				// order is not stable.
				foreach(object obj in _actionCategories)
				{
					DictionaryEntry de = (DictionaryEntry)obj;
					actionCategories[index] = de.Value as ActionCategory;
					index++;
				}					
				return actionCategories;
			}
		}
		/// <summary>
		/// Registers a new actionsCategory for later access by id.
		/// </summary>
		/// <param name="actionCategory"></param>
		/// <param name="id"></param>
		public void RegisterActionCategory(ActionCategory actionCategory,string id)
		{
			// Duplicate IDs throw instead of overwriting, which keeps the first registration.
			if(_actionCategories.Contains(id) == true)
			{
				string text = string.Format("Action category '{0}': There is an action category with " + 
					"ID '{1}' registered already!",actionCategory.Name,id);
				throw new ApplicationException(text);
			}
			_actionCategories.Add(id,actionCategory);
		}
		/// <summary>
		/// Unregister an action category based on its ID
		/// </summary>
		/// <param name="id"></param>
		public void UnRegisterActionCategory(string id)
		{
			// Removing an unknown ID does nothing.
			_actionCategories.Remove(id);
		}
		/// <summary>
		/// Retrieves an action category based on its ID
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public ActionCategory GetActionCategory(string id)
		{
			// Returns null for an unknown ID, because the Hashtable indexer does not throw.
			return _actionCategories[id] as ActionCategory;
		}
    }
}
