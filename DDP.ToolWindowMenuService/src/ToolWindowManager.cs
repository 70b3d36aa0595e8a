/*
 * Keeps the menu entries for tool windows: each registered window gets a ToolWindowObserver and an
 * ActionViewItem, placed according to its slot GUID and the config file. Windows listed in the
 * config go into the top-level group at their configured rank. Other menu windows go, sorted, into
 * the sub-level group, with separators between ID groups. Windows with any other slot get an
 * action group of their own. Calls to RegisterToolWindow before Initialize are queued and replayed
 * by Initialize, while unregistering before then throws. The two ordered lists and four hashtables
 * must stay in step across register and unregister, and Destroy empties them all.
 */
using System;
using System.Collections;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ToolWindowMenuService
{
    internal class ToolWindowManager : IToolWindowMenuService
    {

        #region private member

        private ResourceString _resStringForDescription;
        private ActionGroup _topLevelGroup;
        private ActionGroup _subLevelGroup;
        private DesktopObjectPool _desktopObjectPool;
        private bool _isInitialized;
        /// <summary>
        /// Registrations received before Initialize, replayed in arrival order.
        /// </summary>
        private readonly ArrayList _earlyRegisteredWindows;

        /// <summary>
        /// Top-level observers in configured rank order; a position in this list is the position of
        /// the matching item in the top-level group.
        /// </summary>
        private readonly ArrayList _observers = new ArrayList();
        /// <summary>
        /// Sub-level observers, re-sorted by their own comparison after every addition.
        /// </summary>
        private readonly ArrayList _subMenuObservers = new ArrayList();
        /// <summary>
        /// View item of every registered window, whichever group or slot it belongs to.
        /// </summary>
        private readonly Hashtable _actionViewItems = new Hashtable();
        private readonly Hashtable _topLeveltoolWindowObservers = new Hashtable();
        private readonly Hashtable _subLeveltoolWindowObservers = new Hashtable();
        /// <summary>
        /// Observers of windows registered for a slot other than the two menu slots; these are kept
        /// in no ordered list.
        /// </summary>
        private readonly IDictionary _nonViewToolWindowObservers = new Hashtable();
        /// <summary>
        /// Created by a field initializer, so it reads the config file before the constructor body
        /// runs; any exception it throws stops construction before the service is registered.
        /// </summary>
        private readonly ConfigHelper _configHelper = new ConfigHelper();
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindowManager"/> class.
        /// </summary>
        public ToolWindowManager()
        {
            _earlyRegisteredWindows = new ArrayList();
            // Registering in the constructor lets other code find the service and register windows
            // before Initialize; those calls are queued.
            ServiceManager.GetInstance().RegisterService(GUIDs.ToolWindowServiceGUID, this);

        }
        #endregion

        #region public member
        /// <summary>
        /// Initializes the specified top level group.
        /// </summary>
        /// <param name="topLevelGroup">The top level group.</param>
        /// <param name="subLevelGroup">The sub level group.</param>
        /// <param name="mydesktopObjectPool">My desktop object pool.</param>
        /// <param name="resStringForDescription">The res string for description.</param>
        public void Initialize(ActionGroup topLevelGroup, ActionGroup subLevelGroup, DesktopObjectPool mydesktopObjectPool, ResourceString resStringForDescription)
        {
            _topLevelGroup = topLevelGroup;
            _subLevelGroup = subLevelGroup;
            _desktopObjectPool = mydesktopObjectPool;
            _resStringForDescription = resStringForDescription;

            // Culture changes refresh descriptions through CultureHasChanged; Destroy unsubscribes
            // this handler.
            mydesktopObjectPool.CultureChanged += CultureHasChanged;
            // Set before the replay so the replayed RegisterToolWindow calls take the normal path
            // instead of being queued again.
            _isInitialized = true;

            for (int index = 0; index < _earlyRegisteredWindows.Count; index++)
            {

                RegisterToolWindow(((EarlyRegisteredWindow)_earlyRegisteredWindows[index]).ToolWindow,
                    ((EarlyRegisteredWindow)_earlyRegisteredWindows[index]).Id,
                    ((EarlyRegisteredWindow)_earlyRegisteredWindows[index]).SlotGUID,
                    ((EarlyRegisteredWindow)_earlyRegisteredWindows[index]).Category);

            }
            _earlyRegisteredWindows.Clear();
        }

        #region private
        /// <summary>
        /// Holds the arguments of one RegisterToolWindow call made before Initialize.
        /// </summary>
        private class EarlyRegisteredWindow
        {
            private readonly ToolWindow _toolWindow;
            private readonly string _id;
            private readonly string _slotGUID = string.Empty;
            private readonly string _category = string.Empty;

            public ToolWindow ToolWindow => _toolWindow;

            public string Id => _id;

            public string SlotGUID => _slotGUID;

            public string Category => _category;


            public EarlyRegisteredWindow(ToolWindow toolWindow, string id, string slotGUID, string category)
            {
                _toolWindow = toolWindow;
                _id = id;
                _slotGUID = slotGUID;
                _category = category;
            }
        }
        #endregion

        /// <summary>
        /// Registers the tool window.
        /// </summary>
        /// <param name="toolWindow">The tool window.</param>
        /// <param name="id">The id.</param>
        public void RegisterToolWindow(ToolWindow toolWindow, string id)
        {
            // An empty slot selects the menu path, and the category defaults to View.
            RegisterToolWindow(toolWindow, id, "", "View");
        }
        /// <summary>
        /// Registers the tool window.
        /// </summary>
        /// <param name="toolWindow">The tool window.</param>
        /// <param name="id">The id.</param>
        /// <param name="slotGUID">The slot GUID.</param>
        /// <param name="category">The category of the command. Defaultvalue is "View".</param>
        public void RegisterToolWindow(ToolWindow toolWindow, string id, string slotGUID, string category)
        {
            // Queued arguments are not checked here; duplicate IDs are only detected when
            // Initialize replays them.
            if (!_isInitialized)
            {
                EarlyRegisteredWindow newEarlyRegisteredWindow = new EarlyRegisteredWindow(toolWindow, id, slotGUID, category);
                _earlyRegisteredWindows.Add(newEarlyRegisteredWindow);
                return;
            }

            // The ID is compared with the names of the items in both groups and with the IDs of
            // slot-bound observers.
            if (IsDuplicateID(id))
            {
                throw new DuplicateNameException("ToolWindow ID: " + id);
            }
            // An empty slot or either of the two menu slot GUIDs means the window gets a menu
            // entry in one of the two groups; any other slot takes the else branch. The first GUID
            // is compared ignoring case, the second with case.
            if (string.IsNullOrEmpty(slotGUID) ||
                string.Compare(slotGUID, GUIDs.TopLevelMenuSlotGUID, true) == 0 ||
                string.Compare(slotGUID, GUIDs.ActionSubListMenuSlotGUID) == 0)
            {
                bool isValidID = IDHelper.IsValidID(id);
                // Being listed in the config file under the window's GUID is what puts a window in
                // the top-level group.
                bool hasEntry = _configHelper.HasEntry(toolWindow.GUID);
                int index = -1;

                if (hasEntry)
                {
                    // Indexof gives the rank in the file; GetIndex turns it into a position among
                    // the top-level windows registered so far.
                    index = GetIndex(_configHelper.Indexof(toolWindow.GUID));
                }
        
                ArrayList observerList;
                ActionGroup targetLevelGroup;
                if (hasEntry)
                {
                    targetLevelGroup = _topLevelGroup;         
                    observerList = _observers;
                }
                else
                {
                    targetLevelGroup = _subLevelGroup;                    
                    observerList = _subMenuObservers;
                    if (!isValidID)
                    {
                        // An ID without a dot gets a leading space, which places it in the " "
                        // group used by UpdateSeparators; unregistering by ID adds the same space
                        // before searching.
                        id = " " + id;
                    }
                }     
                ToolWindowObserver newToolWindowObserver = new ToolWindowObserver(toolWindow, _desktopObjectPool, id, category, _resStringForDescription);
                ActionViewItem viewItem = newToolWindowObserver.CreateActionViewItem();                

                if (hasEntry)
                {
                    // Inserting at the computed index keeps the list in configured rank order.
                    observerList.Insert(index, newToolWindowObserver);
                }
                else
                {
                    observerList.Add(newToolWindowObserver);
                }
                
                
                if(!hasEntry)
                {
                    // ArrayList.Sort with a null comparer uses the observers' IComparable
                    // implementation.
                    observerList.Sort(null);
                }
                
                
                if (!hasEntry)
                {
                    // After sorting, the new observer's place in the list is its place in the
                    // group.
                    index = observerList.IndexOf(newToolWindowObserver);
                }

                if (index != -1)
                {
                    // When the new observer is last in its list the item is appended; otherwise it
                    // is inserted at the same index. Example: top-level observers ranked 3 and 8
                    // plus a new one ranked 1 give index 0 in a list of 3, so InsertAt(0) puts the
                    // item first.
                    if (index == observerList.Count - 1)
                    {
                        targetLevelGroup.SubItems.Add(viewItem);
                    }
                    else
                    {
                        targetLevelGroup.SubItems.InsertAt(index, viewItem);

                    }
                }
                // Hashtable.Add throws ArgumentException when the same ToolWindow object is
                // registered again, so each window can be registered only once until it is
                // unregistered.
                _actionViewItems.Add(toolWindow, viewItem);
                
                if (hasEntry)
                {
                    _topLeveltoolWindowObservers.Add(toolWindow, newToolWindowObserver);
                }
                else
                {
                    _subLeveltoolWindowObservers.Add(toolWindow, newToolWindowObserver);
                }

                // Only the sub-level group shows separators, so only additions there recompute
                // them.
                if(!hasEntry)
                    UpdateSeparators();
              
            }
            else
            {
                // A window bound to another slot still gets a view item, plus an action group that
                // the observer creates for that slot. It is not added to either ordered list, so
                // culture changes do not reach it here.
                ToolWindowObserver newToolWindowObserver = new ToolWindowObserver(toolWindow, _desktopObjectPool, id, category, _resStringForDescription);
                ActionViewItem viewItem = newToolWindowObserver.CreateActionViewItem();
                _actionViewItems.Add(toolWindow, viewItem);
                newToolWindowObserver.CreateActionGroup(slotGUID);
                _nonViewToolWindowObservers.Add(toolWindow, newToolWindowObserver);
            }
        }
        /// <summary>
        /// Uns the register tool window.
        /// </summary>
        /// <param name="toolWindow">The tool window.</param>
        public void UnRegisterToolWindow(ToolWindow toolWindow)
        {
            if (!_isInitialized)
            {
                throw new DDPApplicationException(
                    "The Tool Window Menu Manager is not initizlized yet. Do not call UnRegisterToolWindow during the Create process of your application. (Register can be called).");
            }

            ActionViewItem viewItem = _actionViewItems[toolWindow] as ActionViewItem;
            bool isTopLevel = false;
            bool isSubLevel = false;
            
            // The table in which the window is found tells which kind of registration it had. A
            // window found in none of them passes through with a null observer, and every later
            // removal does nothing.
            ToolWindowObserver observer = _topLeveltoolWindowObservers[toolWindow] as ToolWindowObserver;                   
            if( observer != null)
            {
                isTopLevel = true;
            }
            else
            {
                observer = _subLeveltoolWindowObservers[toolWindow] as ToolWindowObserver;
                if( observer != null)
                {
                    isSubLevel = true;
                }
                else
                {
                    observer = _nonViewToolWindowObservers[toolWindow] as ToolWindowObserver;
                }
            }
            // The group two parents above the item is the one whose SubItems list it is removed
            // from, whichever level it was in.
            if (viewItem != null && viewItem.Parent != null && viewItem.Parent.Parent != null
                && viewItem.Parent.Parent is ActionGroup)
            {
               ( viewItem.Parent.Parent as ActionGroup).SubItems.Remove(viewItem);
            }

            // Destroy is called before the observer leaves its list; slot-bound observers are in
            // no list.
            if (observer != null)
            {
                observer.Destroy();
                if (isTopLevel)
                {
                    _observers.Remove(observer);
                }
                
                else if (isSubLevel)
                {
                    _subMenuObservers.Remove(observer);
                }
            }
            _actionViewItems.Remove(toolWindow);
            if (isTopLevel)
            {

                _topLeveltoolWindowObservers.Remove(toolWindow);
            }
            else if (isSubLevel)
            {

                _subLeveltoolWindowObservers.Remove(toolWindow);
            }
            else
            {
                _nonViewToolWindowObservers.Remove(toolWindow);
            }
           
            // Separators only need recomputing when a sub-level item was removed.
            if (isSubLevel)
            {
                UpdateSeparators();
            }
        }

        /// <summary>
        /// Uns the register tool window.
        /// </summary>
        /// <param name="id">The id.</param>
        void IToolWindowMenuService.UnRegisterToolWindow(string id)
        {
            if (!_isInitialized)
            {
                throw new DDPApplicationException(
                    "The Tool Window Menu Manager is not initizlized yet. Do not call UnRegisterToolWindow during the Create process of your application. (Register can be called).");
            }

            // The window is searched by ID in three steps: top-level list, then sub-level list,
            // then slot-bound observers; the first match wins.
            ToolWindow toolWindow = null;
            ToolWindowObserver observer = null;
            ArrayList observerList = null;
            bool isSubLevel = false;
        
            //First  TopLevelObservers
            for (int index = 0; index < _observers.Count; index++)
            {
                ToolWindowObserver tmpObserver = _observers[index] as ToolWindowObserver;
                if (tmpObserver != null && tmpObserver.ID ==  id)
                {
                    toolWindow  = tmpObserver.ToolWindow;
                    observer    = tmpObserver;
                    observerList = _observers;
                    break;
                }
            }
            if (toolWindow == null)
            {
                bool isValidID = IDHelper.IsValidID(id);
                string fullID = id;
                if (!isValidID)
                {
                    // Sub-level observers store IDs that have no dot with a leading space, so the
                    // same prefix is needed to match them.
                    fullID = " " + id;
                }
                //else  Second SubLevelObservers
                for (int index = 0; index < _subMenuObservers.Count; index++)
                {
                    ToolWindowObserver tmpObserver = _subMenuObservers[index] as ToolWindowObserver;
                    if (tmpObserver != null && tmpObserver.ID == fullID)
                    {
                        toolWindow  = tmpObserver.ToolWindow;
                        observer    = tmpObserver;
                        observerList = _subMenuObservers;
                        isSubLevel = true;
                        break;
                    }
                }
            }
            //else Third NonVisible Observers
            if (toolWindow == null)
            {
                // Slot-bound observers are found by the ID they were given, without any prefix.
                IDictionaryEnumerator dicEnum = _nonViewToolWindowObservers.GetEnumerator();
                while (dicEnum.MoveNext())
                {
                    ToolWindowObserver tmpObserver = dicEnum.Value as ToolWindowObserver;
                    if (tmpObserver != null && tmpObserver.ID == id)
                    {
                        toolWindow  = tmpObserver.ToolWindow;
                        observer    = tmpObserver;
                        break;
                    }
                }
            }

            if (toolWindow == null)
            {
                // An unknown ID is ignored silently, unlike unregistering before Initialize.
                return;
            }
            ActionViewItem viewItem = _actionViewItems[toolWindow] as ActionViewItem;
            if (viewItem != null && viewItem.Parent != null && viewItem.Parent.Parent != null
                             && viewItem.Parent.Parent is ActionGroup)
            {
                (viewItem.Parent.Parent as ActionGroup).SubItems.Remove(viewItem);
            }

            observer.Destroy();
            // observerList stays null for a slot-bound observer, which is in no list.
            if (observerList != null)
            {
                observerList.Remove(observer);
            }
            _actionViewItems.Remove(toolWindow);
            // The window is removed from all three tables; Hashtable.Remove does nothing for an
            // absent key, so no branch is needed.
            _topLeveltoolWindowObservers.Remove(toolWindow);
            _subLeveltoolWindowObservers.Remove(toolWindow);
            _nonViewToolWindowObservers.Remove(toolWindow);
            if (isSubLevel)
            {
                UpdateSeparators();
            }
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public void Destroy()
        {
            // _desktopObjectPool is null when Initialize never ran, and then no handler was
            // attached.
            if (_desktopObjectPool != null)
            {
                _desktopObjectPool.CultureChanged -= CultureHasChanged;
            }
            // The top- and sub-level tables hold the same observers as the two lists, so clearing
            // them first loses nothing; the lists are then used to destroy each observer.
            _actionViewItems.Clear();            
            _subLeveltoolWindowObservers.Clear();
            _topLeveltoolWindowObservers.Clear();
            
            for (int i = 0; i < _observers.Count; i++)
            {
                ((ToolWindowObserver)_observers[i]).Destroy();
            }
            for (int i = 0; i < _subMenuObservers.Count; i++)
            {
                ((ToolWindowObserver)_subMenuObservers[i]).Destroy();
            }
           
            _observers.Clear();
            _subMenuObservers.Clear();
            // Slot-bound observers exist only in this table, so they are destroyed by enumerating
            // it before it is cleared.
            IDictionaryEnumerator dicEnum = _nonViewToolWindowObservers.GetEnumerator();
            while (dicEnum.MoveNext())
            {
                ToolWindowObserver tmpObserver = dicEnum.Value as ToolWindowObserver;
                if (tmpObserver != null)
                {
                    tmpObserver.Destroy();

                }
            }

            _nonViewToolWindowObservers.Clear();
        }
        #endregion

        #region private

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <param name="configuredPosition">The configured position.</param>
        private int GetIndex(int configuredPosition)
        {
            // Walks the top-level observers in list order and returns the first one configured
            // after the new window.
            for (int i = 0; i < _observers.Count; i++)
            {
                ToolWindowObserver observer = _observers[i] as ToolWindowObserver;
                if (observer != null)
                {
                    int observerPosition = _configHelper.Indexof(observer.ToolWindow.GUID);
                    if (observerPosition > configuredPosition)
                    {
                        // The found position is used, not the configured one, because earlier
                        // configured windows need not be registered. With two observers ranked 5
                        // and 7 and a new one ranked 6, the result is 1.
                        return i;                        
                    }
                }
            }
            // No registered window ranks later, so the new one goes to the end: ranks 2 and 4 plus
            // a new rank 9 give 2.
            return _observers.Count;
        }
        /// <summary>
        /// Determines whether [is duplicate ID] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        /// 	<c>true</c> if [is duplicate ID] [the specified id]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDuplicateID(string id)
        {

            // Items in the two groups are matched by Name, and slot-bound windows by observer ID,
            // since their items are in neither group.
            for (int i = 0; i < _topLevelGroup.SubItems.Count; i++)
            {
                if (_topLevelGroup.SubItems[i].Name == id)
                {
                    return true;
                }
            }
            for (int i = 0; i < _subLevelGroup.SubItems.Count; i++)
            {
                if (_subLevelGroup.SubItems[i].Name == id)
                {
                    return true;
                }
            }
            IDictionaryEnumerator dicEnum = _nonViewToolWindowObservers.GetEnumerator();
            while (dicEnum.MoveNext())
            {
                ToolWindowObserver tmpObserver = dicEnum.Value as ToolWindowObserver;
                if (tmpObserver != null)
                {
                    if (tmpObserver.ID == id)
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Updates the separators.
        /// </summary>
        private void UpdateSeparators()
        {
            // An empty sub-level group has no item to flag, so nothing is changed.
            if (_subLevelGroup.SubItems.Count == 0)
            {
                return;
            }

            ActionViewItem firstItem = _subLevelGroup.SubItems[0] as ActionViewItem;
            string group = String.Empty;
            if (firstItem != null)
            {
                // The first item never starts a group, since nothing precedes it.
                firstItem.BeginGroup = false;
                group = firstItem.Name;
            }

            // A name without a dot counts as group " ", the same value GetGroup returns for it in
            // the loop, so such items stay together.
            group = IDHelper.IsValidID(group) ? IDHelper.GetGroup(group) : " ";
            for (int i = 1; i < _subLevelGroup.SubItems.Count; i++)
            {
                string newGroup = IDHelper.GetGroup(_subLevelGroup.SubItems[i].Name);
                // A separator is set only where the group part changes. Example: names
                // Debug.Output, Debug.Watch, Edit.Find and " Log" give BeginGroup false, false,
                // true, true.
                if (group != newGroup)
                {
                    ((ActionViewItem)_subLevelGroup.SubItems[i]).BeginGroup = true;
                    group = newGroup;
                }
                else
                {
                    ((ActionViewItem)_subLevelGroup.SubItems[i]).BeginGroup = false;
                }
            }





        }
        #endregion

        #region event handling
        /// <summary>
        /// Handle DesktopObjectPoolEvents.
        /// </summary>
        /// <param name="sender">The Object sending this Event</param>
        /// <param name="args">Event specific data</param>
        private void CultureHasChanged(object sender, object args)
        {
            // Only top-level observers refresh their description here; sub-level and slot-bound
            // observers are not visited.
            for (int index = 0; index < _observers.Count; index++)
            {
                ToolWindowObserver observer = _observers[index] as ToolWindowObserver;
                if (observer != null)
                {
                    observer.UpdateActionDescription();
                }
            }
        }

        #endregion

    }
}
