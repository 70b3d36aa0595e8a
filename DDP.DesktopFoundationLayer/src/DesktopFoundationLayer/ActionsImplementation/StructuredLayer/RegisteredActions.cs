/*
 * Keeps a central registry of live API-layer objects, keyed by ActionImplKeyGenerator, with one
 * dictionary each for action containers, action group items and actions. Every register and
 * unregister call holds the lock on ActionImplCreateHelper.SyncLock while it computes the key and
 * changes a dictionary. Repeat keys are handled differently by kind: a second container throws
 * DuplicateGUIObjectException, while a second group item or action is ignored. The properties hand
 * out the dictionaries themselves, so readers see later changes and are not covered by the lock.
 */
using System;
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.BarImplementation;
using Callalor.DDP.FoundationObjects;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class RegisteredActions
	{
        #region Fields and Constructor

        static readonly ServicesCreationManager<RegisteredActions> _serviceCreationManager = 
            new ServicesCreationManager<RegisteredActions>();
        private readonly Dictionary<string, ActionContainer> _actionContainers;
        private readonly Dictionary<string, ActionGroupItem> _actionGroupItems;
        private readonly Dictionary<string, Action> _actions;

        public RegisteredActions()
        {
            _actionContainers = new Dictionary<string, ActionContainer>();
            _actions = new Dictionary<string, Action>();
            _actionGroupItems = new Dictionary<string, ActionGroupItem>();
        }

        #endregion Fields and Constructor

        /// <summary>
        /// Returns the instance held by the static ServicesCreationManager instead of constructing
        /// one.
        /// </summary>
        public static RegisteredActions GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

        public void RegisterActionContainer(ActionContainer container)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                // The key is computed inside the lock, so the check and the Add form one step for
                // every caller that uses the same lock.
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);

                if (_actionContainers.ContainsKey(key) == true)
                {
                    // Throws before the Add, so the container already registered under the key
                    // stays in place.
                    ThrowDuplicateGUIObjectException(key, container);
                }

                _actionContainers.Add(key, container);
            }
        }



        public void RegisterActionGroupItem(ActionGroupItem item)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(item);

                if (_actionGroupItems.ContainsKey(key) == false)
                {
                    _actionGroupItems.Add(key, item);
                }
            }
        }

        public void UnregisterActionGroupItem(ActionGroupItem item)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(item);
                // Removes whatever is stored under the key, even if it is a different instance
                // that registered first.
                _actionGroupItems.Remove(key);
            }
        }

        private static void ThrowDuplicateGUIObjectException(string key, ActionContainer container)
        {
            string title = string.Empty;

            // Only menubars and toolbars add a title to the message; any other container type is
            // reported with an empty title.
            if (container is Menubar)
            {
                title = ((Menubar) container).Title.Text;
            }
            else if (container is Toolbar)
            {
                title = ((Toolbar)container).Title.Text;
            }

            string message = String.Format(
                "An action container with the same unique key has already been created. Key={0}, Title={1}", key, title);

            throw new DuplicateGUIObjectException(message);
        }

        public void UnregisterActionContainer(ActionContainer container)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);
                // As with group items, removal is by key only, whichever container instance is
                // stored.
                _actionContainers.Remove(key);
            }
        }

        /// <summary>
        /// An action with a key that is already registered (such as the menu editor's copy of a
        /// running application's action) is ignored, and the first registration is kept.
        /// </summary>
        public void RegisterAction(Action action)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(action);
                if (_actions.ContainsKey(key) == false)
                {
                    _actions.Add(key, action);
                }
            }
        }

        public void UnregisterAction(Action action)
        {
            lock (ActionImplCreateHelper.SyncLock)
            {
                string key = ActionImplKeyGenerator.GetKeyForDesktopObject(action);
                Action registered;
                // Example: action A registers key K, and action B with the same K is ignored. When
                // B unregisters, the stored entry is A, so K stays mapped to A.
                if (_actions.TryGetValue(key, out registered) && registered == action)
                {
                    _actions.Remove(key);
                }
            }
        }

        public Dictionary<string, ActionContainer> ActionContainers
        {
            get
            {
                return _actionContainers;
            }
        }

        public Dictionary<string, ActionGroupItem> ActionGroupItems
        {
            get
            {
                return _actionGroupItems;
            }
        }

        public Dictionary<string, Action> Actions
        {
            get
            {
                return _actions;
            }
        }

    }
}
