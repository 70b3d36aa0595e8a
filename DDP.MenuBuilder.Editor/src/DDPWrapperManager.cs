/*
 * Singleton, reached through GetInstance, that maps desktop action objects to matching editor
 * wrapper classes. It also keeps a registry of live wrappers. CreateWrapperForType chooses the
 * wrapper by testing the object's runtime type against a fixed sequence of types. Register and
 * UnRegister add and remove wrappers in a Hashtable used as a set.
 */
using System.Collections;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPWrapperManager
	{
		private static readonly ServicesCreationManager <DDPWrapperManager> _serviceCreationManager =
			new ServicesCreationManager <DDPWrapperManager>();

		public static DDPWrapperManager GetInstance()
		{
			// Returns whatever instance the static ServicesCreationManager holds for this type.
			return _serviceCreationManager.GetServiceInstance();
		}

		/// <summary>
		/// Keys are the wrappers and every value is null, so only key membership matters.
		/// </summary>
		private readonly Hashtable wrappers = new Hashtable();

		public Hashtable Wrappers
		{
			get { return wrappers; }
		}

		public DDPDesktopApplicationWrapper CreateDesktopApplicationWrapper()
		{
			// Application wrappers are created directly and are not added to the registry here.
			return new DDPDesktopApplicationWrapper();
		}

		/// <summary>
		/// A branch matches when the object's type is X or derives from X. The first matching
		/// branch wins, so the order of the tests decides the wrapper for
		/// a type that passes more than one. Unknown types return null, and a null obj throws at
		/// GetType.
		/// </summary>
		public DDPWrapper CreateWrapperForType(object obj, bool menuEditorCreated)
		{
			System.Type filterType = obj.GetType();

			if (filterType == typeof (ActionViewItem) || filterType.IsSubclassOf(typeof (ActionViewItem)))
			{
				return new DDPActionViewItemWrapper(obj as ActionViewItem);
			}
			else if(filterType == typeof(ActionGroupSlotItem) || filterType.IsSubclassOf(typeof(ActionGroupSlotItem)))
			{				
				// The menuEditorCreated flag only matters for slot items; it chooses between the
				// custom and the external wrapper.
				if(menuEditorCreated)
					return new DDPCustomActionGroupSlotItemWrapper(obj as ActionGroupSlotItem);
				else
					return new DDPExternalActionGroupSlotItemWrapper(obj as ActionGroupSlotItem);
			}

			else if (filterType == typeof (ActionGroup) || filterType.IsSubclassOf(typeof (ActionGroup)))
			{
				return new DDPActionGroupWrapper(obj as ActionGroup);
			}
			else if (filterType == typeof (ActionSubListItem) || filterType.IsSubclassOf(typeof (ActionSubListItem)))
			{
				return new DDPActionSubListItemWrapper(obj as ActionSubListItem);
			}
			else if (filterType == typeof (ActionCategory) || filterType.IsSubclassOf(typeof (ActionCategory)))
			{
				return new DDPActionCategoryWrapper(obj as ActionCategory);
			}
			else if (filterType == typeof (CommandAction) || filterType.IsSubclassOf(typeof (CommandAction)))
			{
				return new DDPCommandActionWrapper(obj as CommandAction);
			}
			else if (filterType == typeof (DesktopObjectPool) || filterType.IsSubclassOf(typeof (DesktopObjectPool)))
			{
				return new DDPDesktopObjectPoolWrapper(obj as DesktopObjectPool);
			}
			else if (filterType == typeof (EnterTextAction) || filterType.IsSubclassOf(typeof (EnterTextAction)))
			{
				return new DDPEnterTextActionWrapper(obj as EnterTextAction);
			}
			else if (filterType == typeof (HostControlAction) || filterType.IsSubclassOf(typeof (HostControlAction)))
			{
				return new DDPHostControlActionWrapper(obj as HostControlAction);
			}
			else if (filterType == typeof (SelectFromListAction) || filterType.IsSubclassOf(typeof (SelectFromListAction)))
			{
				return new DDPSelectFromListActionWrapper(obj as SelectFromListAction);
			}
			else if (filterType == typeof (ToggleStateAction) || filterType.IsSubclassOf(typeof (ToggleStateAction)))
			{
				return new DDPToggleStateActionWrapper(obj as ToggleStateAction);
			}
			// Types that match none of the branches, such as a plain string, end here.
			return null;
		}

		public void Register(DDPWrapper wrapper)
		{
			// Hashtable.Add throws ArgumentException when the same wrapper is registered twice,
			// and ArgumentNullException for null.
			wrappers.Add(wrapper, null);
		}

		public void UnRegister(DDPWrapper wrapper)
		{
			// Removing a wrapper that is not registered does nothing.
			wrappers.Remove(wrapper);
		}
	}
}
