/*
 * Shared registry, reached through GetInstance, of action wrappers and of those whose overrides
 * are invalid, plus the icon and text used to flag such errors. Wrappers register and unregister
 * themselves; HasInvalidOverride lets callers check a bare action against the invalid set.
 */
using System;
using System.Collections;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPActionErrorManager
	{
		private readonly ResourceString errorString;
		private readonly ResourceIcon errorIcon;
		/// <summary>
		/// Both tables are used as sets: wrappers are the keys and every value is null.
		/// </summary>
		private readonly Hashtable errorActions = new Hashtable();
		private readonly Hashtable actions = new Hashtable();
		private static DDPActionErrorManager theInstance;

		protected DDPActionErrorManager()
		{
			errorIcon = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateIcon("InvalidOverrideIcon");
			errorString = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("InvalidOverrideText");
		}

		public ResourceIcon ErrorIcon
		{
			get
			{
				return errorIcon;
			}
		}

		public ResourceString ErrorString
		{
			get
			{
				return errorString;
			}
		}

		public Hashtable ActionWrappers
		{
			get
			{
				return actions;
			}
		}

		public static DDPActionErrorManager GetInstance()
		{
			if(theInstance == null)
			{
				theInstance = new DDPActionErrorManager();
			}

			return theInstance;
		}

		public void RegisterInvalidAction(DDPActionWrapper invalidAction)
		{
			if(!errorActions.Contains(invalidAction))
			{
				// The Contains check makes repeated registration harmless.
				errorActions.Add(invalidAction, null);
			}
		}

		public void UnRegisterInvalidAction(DDPActionWrapper invalidAction)
		{
			errorActions.Remove(invalidAction);
		}

		public void RegisterActionWrapper(DDPActionWrapper action)
		{
			// Unlike RegisterInvalidAction there is no Contains check, so Hashtable.Add throws if
			// the same wrapper is registered twice.
			actions.Add(action, null);
		}

		public void UnRegisterActionWrapper(DDPActionWrapper action)
		{
			actions.Remove(action);
		}

		public bool HasInvalidOverride(Action action)
		{
			// Linear scan that compares each invalid wrapper's wrapped object to the action by
			// reference.
			foreach(object key in errorActions)
			{
				DictionaryEntry entry = (DictionaryEntry)key;
				DDPWrapper wrapper = entry.Key as DDPWrapper;
				if(wrapper.WrappedObject == action) return true;
			}

			return false;
		}
	}
}
