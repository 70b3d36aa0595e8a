/*
 * Tracks which desktop id each thread works for. The id sits in a named thread-local data slot.
 * Static tables guarded by one lock record the managed thread ids that registered each desktop,
 * the sorted list of started desktops, and the GUIDs issued for child threads. Until a thread
 * registers, the manager stays in single-desktop mode and falls back to a default id; the first
 * RegisterThreadId switches to multi-desktop mode and discards that state. A child thread takes on
 * its parent's desktop when it receives a GUID from GenerateIdForChildThread on the parent and
 * passes it to AttachChildThreadId.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Callalor.DDP.FoundationObjects.Misc;
using System.Reflection;


namespace Callalor.DDP.FoundationObjects
{
	public class MultiDesktopServiceInstancesManager
	{	
        /// <summary>
        /// Child GUIDs are listed per parent desktop id, and UnRegisterThreadId drops a desktop's
        /// whole list.
        /// </summary>
        private static readonly Dictionary<string,List<ChildrenThreadData >  > _childrenThreadsList = new Dictionary<string, List<ChildrenThreadData >>();

        private static readonly object _lockObject = new object();
		/// <summary>
		/// ReleaseManagers calls a public RemoveInstance method on each type found here.
		/// </summary>
		private static readonly Dictionary<Type, object>                _managersList = new Dictionary<Type, object>();
        /// <summary>
        /// Managed thread id to desktop id. Every thread that registers appears here, so several
        /// threads may map to the same desktop id.
        /// </summary>
        private static readonly Dictionary<int, string>                 _registeredInstances = new Dictionary<int, string>();
        /// <summary>
        /// Distinct started desktop ids, kept sorted by RegisterId.
        /// </summary>
        private static readonly List<string>                            _startedDesktops = new List<string>();
		private const           string                                  MAINWINDOWGUID      = "MainWindowGuid";
		/// <summary>
		/// RegisterThreadId switches this to MultiDesktop on its first call.
		/// </summary>
		private static          InstanceManagerStartingMode             ManagerStartingMode = InstanceManagerStartingMode.SingleDesktop;


		internal static Dictionary<Type, object>ManagersList
		{
			get
			{
				return _managersList;
			}
		}

        public static MultiDesktopInstancesDelegate DesktopClosed;
        public static MultiDesktopInstancesDelegate DesktopStarted;
        internal static Dictionary<int, string> RegisteredInstances
        {
            get
            {
                lock(_lockObject)
                {
                    return _registeredInstances;
                }
            }
        }


		/// <summary>
		/// Returns the greatest id in sort order, because the list is kept sorted: starting "b"
		/// then "a" gives "b". Returns null when no desktop is started.
		/// </summary>
		public static string GetLastStartedDesktop()
		{
            string result;
            lock (_lockObject)
            {
                result = null;
                if (_startedDesktops.Count > 0)
                {
                    result = _startedDesktops[_startedDesktops.Count - 1];
                }
            }
            return result;
		}


        /// <summary>
        /// Invokes RemoveInstance(desktopId) by reflection on each manager type, passing the stored
        /// object as the target.
        /// </summary>
        public static void ReleaseManagers(string desktopId)
        {
                    
            foreach(KeyValuePair<System.Type, object> instance in _managersList)
            {
                MethodInfo info = instance.Key.GetMethod("RemoveInstance");
                info.Invoke(instance.Value, new object[]{desktopId});
            }
        }

        /// <summary>
        /// Checks desktop ids, not thread ids, so the result stays true while any thread still maps
        /// to the id.
        /// </summary>
        public static bool IsIdRegistered(string id)
        {
            lock (_lockObject)
            {
                return _registeredInstances.ContainsValue(id);
            }
        }

        /// <summary>
        /// In single-desktop mode with nothing started, the calling thread is registered under the
        /// default id. With exactly one started desktop, that id is returned for any thread;
        /// otherwise the thread's slot decides, and an empty slot throws.
        /// </summary>
        public static string GetCurrentDesktopId()
        {
            lock (_lockObject)
            {
                if((ManagerStartingMode == InstanceManagerStartingMode.SingleDesktop
                    ) && (_startedDesktops.Count == 0))
                {
                    RegisterId(MultiDesktopConstants.DefaultDesktopId);
                }
                if (_startedDesktops.Count == 1)
                {
                    return _startedDesktops[0];
                }
                else
                {
                    // The slot is filled by RegisterThreadId or AttachChildThreadId on this
                    // thread.
                    object result = Thread.GetData(Thread.GetNamedDataSlot(MAINWINDOWGUID));
                    if (result != null)
                    {
                        return result as string;
                    }
                }
            }
            throw new Exception(
                "The thread is not registered.  The application has to register the thread");
        }

        /// <summary>
        /// The first call leaves single-desktop mode and clears both tables, dropping any default
        /// registration made by GetCurrentDesktopId. Each thread holds one id: a second call on the
        /// same thread throws until UnRegisterThreadId empties its slot.
        /// </summary>
        public static void RegisterThreadId(string id)
		{
			lock (_lockObject)
			{
                if(ManagerStartingMode == InstanceManagerStartingMode.SingleDesktop)
                {
                    ManagerStartingMode = InstanceManagerStartingMode.MultiDesktop;
                    _registeredInstances.Clear();
                    _startedDesktops.Clear();
                }

                object guiId = Thread.GetData( Thread.GetNamedDataSlot(MAINWINDOWGUID) );

				if(null != guiId)
				{
					throw new Exception("An Id is already defined for this thread. Thread name = "+Thread.CurrentThread.Name);
				}

                Thread.SetData( Thread.GetNamedDataSlot(MAINWINDOWGUID), id  );

                RegisterId(id);
			}
		}

        /// <summary>
        /// Callers hold _lockObject. Each id enters the started list once and the list is
        /// re-sorted. A thread is recorded only on its first registration, so it keeps its first
        /// id.
        /// </summary>
        private static void RegisterId(string id)
        {
            if (!_startedDesktops.Contains(id))
            {
                _startedDesktops.Add(id);
                _startedDesktops.Sort();
            }
            if(!_registeredInstances.ContainsKey(Thread.CurrentThread.ManagedThreadId))
            {
                _registeredInstances.Add(Thread.CurrentThread.ManagedThreadId, id);
            }            
        }



		/// <summary>
		/// Drops the child GUIDs under id, then removes the calling thread's entry by its managed
		/// thread id. The thread's own desktop leaves the started list only when no other thread
		/// maps to it. A thread that never registered makes the lookup throw KeyNotFoundException.
		/// </summary>
		public static void UnRegisterThreadId(string id)
		{
			lock (_lockObject)
			{
                _childrenThreadsList.Remove(id);
                
                string desktopId = _registeredInstances[Thread.CurrentThread.ManagedThreadId];
                _registeredInstances.Remove(Thread.CurrentThread.ManagedThreadId);
                Thread.SetData(Thread.GetNamedDataSlot(MAINWINDOWGUID), null);
                if(!_registeredInstances.ContainsValue(desktopId))
                {
                    _startedDesktops.Remove(desktopId);
                    if (_startedDesktops.Count > 0)
                    {
                        _startedDesktops.Sort();
                    }
                }
			}
		}


        // to have thread data children

        public static string GenerateIdForChildThread()
        {
            // Issues a new GUID string for a child thread to pass to AttachChildThreadId, recorded
            // under the calling thread's desktop id. Throws when the slot is empty or its id is no
            // longer registered. An attached child's slot holds the parent's desktop id, so a
            // child can issue GUIDs too.
            lock (_lockObject)
            {
                object data = Thread.GetData(Thread.GetNamedDataSlot(MAINWINDOWGUID));
                if (data != null)
                {
                    string parentThreadId = data.ToString();
                    if (_registeredInstances.ContainsValue(parentThreadId))
                    {
                        String childId = GuidHelper.NewGUID();
                        if (!_childrenThreadsList.ContainsKey(parentThreadId))
                        {
                            _childrenThreadsList.Add(parentThreadId, new List<ChildrenThreadData>());
                        }

                        _childrenThreadsList[parentThreadId].Add(new ChildrenThreadData(childId, parentThreadId));
                        
                        return childId;
                    }
                }
                throw new Exception(
                    "No parent thread registered. The application has first to register the parent thread");
            }
        }

        /// <summary>
        /// Finds the GUID among all recorded children and stores its parent desktop id in the
        /// calling thread's slot; an unknown GUID is ignored. CompareTo compares by the current
        /// culture.
        /// </summary>
        public static void AttachChildThreadId(string childThreadGuid)
        {
            lock (_lockObject)
            {
                foreach (List<ChildrenThreadData> childrenThreadDatas in _childrenThreadsList.Values)
                {
                    bool found = false;
                    foreach (ChildrenThreadData childrenThreadData in childrenThreadDatas)
                    {
                        if (childThreadGuid.CompareTo(childrenThreadData.ThreadId) == 0)
                        {
                            found = true;
                            Thread.SetData(Thread.GetNamedDataSlot(MAINWINDOWGUID), childrenThreadData.ParentDesktopId);
                            break;
                        }  
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the matching child entry. The calling thread's slot keeps the desktop id,
        /// and an emptied parent list stays in the table.
        /// </summary>
        public static void DetachChildThreadId(string childThreadGuid)
        {
            lock (_lockObject)
            {
                List<ChildrenThreadData> childrenThreadDatas = null;
                ChildrenThreadData childThreadData = null;

                bool found = false;
                foreach (List<ChildrenThreadData> threadDatas in _childrenThreadsList.Values)
                {
                    foreach (ChildrenThreadData threadData in threadDatas)
                    {
                        if (childThreadGuid.CompareTo(threadData.ThreadId) == 0)
                        {
                            found = true;
                            childrenThreadDatas = threadDatas;
                            childThreadData = threadData;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }

                if(childrenThreadDatas != null)
                {
                    childrenThreadDatas.Remove(childThreadData);
                }
            }
        }

        #region Internal classes
        /// <summary>
        /// Immutable pair of a child GUID and the desktop id it takes on.
        /// </summary>
        private class ChildrenThreadData
        {
            private readonly string _parentDesktopId;
            private readonly string _threadId;

            public ChildrenThreadData(string threadId, string parentDesktopId)
            {
                _threadId = threadId;
                _parentDesktopId = parentDesktopId;
            }

            public string ParentDesktopId
            {
                get { return _parentDesktopId; }
            }

            public string ThreadId
            {
                get { return _threadId; }
            }

        }
        #endregion
    }
}
